/// <summary>
/// Active skill that plays a sound and at once gives each eligible enemy its own
/// ReduceEnemyDefenceStatus with the skill's turns, percent and id, with grouping 10.
/// </summary>
public class ReduceEnemyDefenceActiveSkill : EnemyStatusActiveSkill {
	float _reducePercent;
	
	public ReduceEnemyDefenceActiveSkill(int numOfTurn, float reducePercent, int id) {
		_numOfTurn = numOfTurn;
		_reducePercent = reducePercent;
		_id = id;
		_grouping = 10;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster) {
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		EnemyStatus.AddToAll(new ReduceEnemyDefenceStatus(_numOfTurn, _reducePercent, _id));
	}
}
