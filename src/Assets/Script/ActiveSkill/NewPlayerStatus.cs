/*
 * Timed player status that pairs a skill condition with a skill outcome. It is either built
 * directly or restored from a save array, and Activate feeds the condition's result into the
 * outcome.
 */
using UnityEngine;

public class NewPlayerStatus : PlayerStatus
{
	private SkillCondition _skillCondition;
	private SkillOutcome _skillOutcome;

	public NewPlayerStatus(int groupingIn, IconIndex iconIndexIn, SkillCondition skillCondition, SkillOutcome skillOutcome, int numOfTurn, int id)
	{
		turnLeft = numOfTurn;
		this.id = id;
		_skillCondition = skillCondition;
		_skillOutcome = skillOutcome;
		grouping = groupingIn;
		iconIndex = iconIndexIn;
	}
	
	public NewPlayerStatus(int[] saveArray, ref int saveArrayCounter)
	{
		this.turnLeft = saveArray[saveArrayCounter++];
		this.id = saveArray[saveArrayCounter++];
		// Condition, outcome, grouping and icon are not saved; they are rebuilt from the skill
		// registered under the saved id, which must be a NewPlayerStatusAS.
		NewPlayerStatusAS createThis =  ((NewPlayerStatusAS)ActiveSkill.initActiveSkill[id]());
		grouping = createThis._grouping;
		iconIndex = createThis._iconIndex;
		_skillCondition = createThis._skillCondition;
		_skillOutcome = createThis._skillOutcome;
	}
	
	public override void Activate()
	{
		_skillOutcome.Activate(_skillCondition.Activate(), null);
	}
	
	public override void DeActivate()
	{
		_skillCondition.DeActivate();
		_skillOutcome.DeActivate();
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = (int)PlayerStatus.PlayerStatusSavingCode.NewPlayerStatusAS;
		// After the type code, writes turnLeft and then id, the order in which the loading
		// constructor reads them.
		saveArray[saveArrayCounter++] = this.turnLeft;
		saveArray[saveArrayCounter++] = this.id;
	}
}
