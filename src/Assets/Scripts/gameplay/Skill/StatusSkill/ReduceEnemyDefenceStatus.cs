/// <summary>
/// Enemy status that lowers an enemy's defence while active. Activate keeps the enemy data and
/// subtracts the truncated product of defence and percent, remembering that amount: 250 times 0.3
/// removes 75, leaving 175. DeActivate adds back exactly that amount, so changes made in between
/// are kept, and it needs Activate to have run. Save writes code 1, percent in ten-thousandths,
/// turns and id, and the loader reads them in that order.
/// </summary>
public class ReduceEnemyDefenceStatus : EnemyStatus {
	int _reducedDefence;
	EnemyData _enemyData;
	float _reducePercent;
	
	public ReduceEnemyDefenceStatus(int numOfTurn, float reducePercent, int id) {
		turnLeft = numOfTurn;
		_reducePercent = reducePercent;
		this.id = id;
	}
	
	public ReduceEnemyDefenceStatus(int[] saveArray, ref int saveArrayCounter) {
		_reducePercent = saveArray[saveArrayCounter++] / 10000f;
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}
	
	public override void Activate(EnemyInstance enemyInstance) {
		iconIndex = IconIndex.ICON004;
		
		_enemyData = enemyInstance.mData;
		_reducedDefence = (int)(_enemyData.mDefence * _reducePercent);
		
		_enemyData.mDefence -= _reducedDefence;
		
		grouping = 10;
	}
	
	public override void DeActivate() {
		_enemyData.mDefence += _reducedDefence;
	}
	
	public override EnemyStatus New() {
		ReduceEnemyDefenceStatus result = new ReduceEnemyDefenceStatus(turnLeft, _reducePercent, id);
		return result;
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = (int)(_reducePercent * 10000);
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
