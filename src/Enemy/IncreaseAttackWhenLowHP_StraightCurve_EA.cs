using UnityEngine;

// The enemy's attack grows in a straight line as its HP falls, from normal at full HP to the given
// multiplier at the given share of HP and below.
public class IncreaseAttackWhenLowHP_StraightCurve_EA : IncreaseAttackWhenLowHPEA
{
	float _maxMultiplier;
	float _minHpPercent;

	public IncreaseAttackWhenLowHP_StraightCurve_EA(float maxMultiplier, float minHpPercent) : base(false, minHpPercent)
	{
		_maxMultiplier = maxMultiplier;
		_minHpPercent = minHpPercent;
	}

	protected override float AttackMultiplier(float hpRatio)
	{
		return 1 + (_maxMultiplier - 1) * Mathf.Clamp01((1 - hpRatio) / (1 - _minHpPercent));
	}
}
