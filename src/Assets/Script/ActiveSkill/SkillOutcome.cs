// What a skill brings about: with a condition, each time it is met; without one, on the skill's use by caster.
public abstract class SkillOutcome
{
	public abstract void Activate(SkillCondition condition, PlayerMonsterInstance caster);

	/// <summary>
	/// SO_ChanceToResetCDImmediately unsubscribes here from the condition it joined in Activate.
	/// </summary>
	public abstract void DeActivate();
}
