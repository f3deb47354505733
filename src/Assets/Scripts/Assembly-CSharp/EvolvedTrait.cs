/// <summary>
/// Links an enemy to the wave enemy it evolved from, giving it that parent's kill coin and loot.
/// Init sets this for a new enemy, while Save and Load carry the parent ID through the save array.
/// </summary>
public class EvolvedTrait : EnemyTrait
{
	private int parentID;

	public EvolvedTrait()
	{
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes three ints and advances the shared counter past them, so the next trait's record
		// follows.
		saveArray[saveArrayCounter++] = 2;
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = this.parentID;
	}

	public override void Load(int[] saveArray, EnemyInstance enemyInstance)
	{
		this.parentID = saveArray[1];
		// Only Load sets the evolved flag; Init leaves it unchanged.
		enemyInstance.evolved = 1;
		// When several wave entries share the parent ID, the last one wins; with no match, money
		// and loot stay as they were.
		for (int i = 0; i < Game.runtimeData.currentWave.enemies.Count; i++)
		{
			if (Game.runtimeData.currentWave.enemies[i].monsterId == this.parentID)
			{
				enemyInstance.mData.mMoney = Game.runtimeData.currentWave.enemies[i].killCoin;
				enemyInstance.mData.CalculateLoot(Game.runtimeData.currentWave.enemies[i].lootItem);
			}
		}
	}

	public void Init(int parentID, EnemyInstance enemyInstance)
	{
		this.parentID = parentID;
		for (int i = 0; i < Game.runtimeData.currentWave.enemies.Count; i++)
		{
			if (Game.runtimeData.currentWave.enemies[i].monsterId == this.parentID)
			{
				enemyInstance.mData.mMoney = Game.runtimeData.currentWave.enemies[i].killCoin;
				enemyInstance.mData.CalculateLoot(Game.runtimeData.currentWave.enemies[i].lootItem);
			}
		}
	}
}
