// An enemy of a wave, at its level: its values grow from the monster's level-1 values by the monster's increments,
// and the floor's extras may set them.
public class Enemy
{
	public enum Characteristic
	{
		NONE = 0,
		Tidal = 1
	}

	public int monsterId;

	public int level;

	public Characteristic characteristic;

	public float HP;

	public float attack;

	public float defense;

	public int attackDuration;

	public bool steadyAttackDuration;

	public int killCoin;

	public Enemy child;

	public Loot lootItem;

	public Enemy(int monsterId, int level)
	{
		Monster monster = Monster.Find(monsterId);
		this.monsterId = monsterId;
		this.level = level;
		// Each value grows by a fixed step per level from the monster's level-1 value; for
		// example, minEnemyHP 100 with incEnemyHP 20 at level 5 gives 100 + 20 × 4 = 180. A
		// monster id missing from the game data makes every value 0.
		HP = monster.minEnemyHP + monster.incEnemyHP * (level - 1);
		attack = monster.minEnemyAttack + monster.incEnemyAttack * (level - 1);
		defense = monster.minEnemyDefense + monster.incEnemyDefense * (level - 1);
		attackDuration = monster.attackDuration;
		killCoin = monster.baseKillCoin + monster.incKillCoin * (level - 1);
	}

	/// <summary>
	/// This constructor chains to the level-based one first, so the extras below only replace
	/// values already worked out from the level.
	/// </summary>
	public Enemy(GameJSON.Enemy enemy) : this(enemy.monsterId, enemy.level)
	{
		characteristic = (Characteristic)enemy.characteristic;
		// The child and the loot are built recursively from the server's nested objects.
		child = enemy.child == null ? null : new Enemy(enemy.child);
		lootItem = enemy.lootItem == null ? null : new Loot(enemy.lootItem);
		// A negative extra keeps the level-derived value. With no extras, steadyAttackDuration
		// stays false.
		if (enemy.extras == null) return;
		if (enemy.extras.HP >= 0) HP = enemy.extras.HP;
		if (enemy.extras.attack >= 0) attack = enemy.extras.attack;
		if (enemy.extras.defense >= 0) defense = enemy.extras.defense;
		if (enemy.extras.attackDuration >= 0) attackDuration = enemy.extras.attackDuration;
		steadyAttackDuration = enemy.extras.cdLock;
	}

	/// <summary>
	/// The monster is looked up on each use, so the display values below follow the current game
	/// data.
	/// </summary>
	private Monster monster
	{
		get { return Monster.Find(monsterId); }
	}

	public string name
	{
		get { return Locale.t("MONSTER_" + monsterId); }
	}

	public int attribute
	{
		get { return monster.attribute; }
	}

	public float width
	{
		get { return monster.width; }
	}

	public float height
	{
		get { return monster.height; }
	}

	public int shadowType
	{
		get { return monster.shadowType; }
	}

	public float shadowOffsetX
	{
		get { return monster.shadowOffsetX; }
	}

	public float shadowOffsetY
	{
		get { return monster.shadowOffsetY; }
	}
}
