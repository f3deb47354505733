/*
 * Raises the shared combo damage multiplier by a fixed amount while active. DeActivate subtracts
 * the same amount, so stacked copies add up and must be undone in pairs.
 */
using UnityEngine;

public class AugmentComboEffect : PassiveSkill2
{
	private float _oneSkillIncreasePercent;
	
	public AugmentComboEffect(float oneSkillIncreasePercent)
	{
		_oneSkillIncreasePercent = oneSkillIncreasePercent;
	}
	
	public override void Activate(PlayerMonsterInstance caster)
	{
		Puzzle.comboDamageMultiplier += _oneSkillIncreasePercent;

	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		Puzzle.comboDamageMultiplier -= _oneSkillIncreasePercent;
	}
}
