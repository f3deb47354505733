// With the given chance, a use of the skill (or a meeting of its condition) has the caster's skill charged
// again as soon as the use ends, and calls eventCalledWhenConditionMet. The next draw is made ahead and
// saved with the battle, so a restored battle gets the same result.
public class SO_ChanceToResetCDImmediately : SkillOutcome
{
	public VoidDelegate eventCalledWhenConditionMet;

	float _chance;
	bool _nextMet;
	bool _met;
	PlayerMonsterInstance _caster;
	SkillCondition _condition;

	public SO_ChanceToResetCDImmediately(float chance)
	{
		_chance = chance;
		// The first draw is made at construction, so Save has a value before any use.
		_nextMet = Draw();
	}

	bool Draw()
	{
		return RandLib.Range(0f, 1f, 4) < _chance;
	}

	public override void Activate(SkillCondition condition, PlayerMonsterInstance caster)
	{
		_caster = caster;
		_condition = condition;
		if (condition != null)
			condition.conditionMetEvent += Roll;
		else
			Roll();
	}

	void Roll()
	{
		// With |=, several meetings during one use still give a single reset. Each meeting draws
		// the next result ahead.
		_met |= _nextMet;
		_nextMet = Draw();
	}

	/// <summary>
	/// The reset and the event happen here, at the end of the use. _met is then cleared for the
	/// next one.
	/// </summary>
	public override void DeActivate()
	{
		if (_condition != null)
			_condition.conditionMetEvent -= Roll;
		if (_met)
		{
			if (_caster != null)
				_caster.MakeCDZeroWithEffect();
			if (eventCalledWhenConditionMet != null)
				eventCalledWhenConditionMet();
		}
		_met = false;
	}

	/// <summary>
	/// Writes one slot; Load must read it at the same position.
	/// </summary>
	public void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _nextMet ? 1 : 0;
	}

	public void Load(int[] saveArray, ref int saveArrayCounter)
	{
		_nextMet = saveArray[saveArrayCounter++] == 1;
	}
}
