/*
 * Active skill that plays a sound and adds a NewPlayerStatus to SkillInstance.lab, built from its
 * grouping, icon, condition, outcome, turn count and id. Its fields are public so a saved
 * NewPlayerStatus can copy them back when it loads.
 */
using UnityEngine;

public class NewPlayerStatusAS : PlayerStatusActiveSkill
{
	public IconIndex _iconIndex;
	public SkillCondition _skillCondition;
	public SkillOutcome _skillOutcome;

	public NewPlayerStatusAS(int grouping, IconIndex iconIndex, SkillCondition skillCondition, 
		SkillOutcome skillOutCome, int numOfTurn, int id)
	{
		_numOfTurn = numOfTurn;
		_id = id;
		_grouping = grouping;
		_iconIndex = iconIndex;
		_skillCondition = skillCondition;
		_skillOutcome = skillOutCome;
	}

	public override void Activate (PlayerMonsterInstance playerMonsterInstance)
	{
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		SkillInstance.lab.AddStatus(new NewPlayerStatus(_grouping, _iconIndex, _skillCondition, _skillOutcome,  _numOfTurn, _id), true);
	}
}
