/// <summary>
/// Active skill that plays a sound and adds to the labyrinth a ReducePlayerDamageTakenStatus with
/// the skill's turn count, reduction percentage and id, with grouping 1.
/// </summary>
public class ReducePlayerDamageTaken : PlayerStatusActiveSkill {
	float _reducePercentage;
	
	public ReducePlayerDamageTaken(int numOfTurn, float reducePercentage, int id) {
		_id = id;
		_grouping = 1;
		_numOfTurn = numOfTurn;
		_reducePercentage = reducePercentage;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonsterInstance) {
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		SkillInstance.lab.AddStatus(new ReducePlayerDamageTakenStatus(_numOfTurn, _reducePercentage, _id));
	}
}
