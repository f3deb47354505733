// A condition a skill status watches for; the status hands it to its SkillOutcome, which hears
// conditionMetEvent each time the condition is met.
public class SkillCondition
{
	public VoidDelegate conditionMetEvent;

	public virtual SkillCondition Activate()
	{
		return this;
	}

	public virtual void DeActivate()
	{
		// Drops every subscriber, not only the outcome's.
		conditionMetEvent = null;
	}
}
