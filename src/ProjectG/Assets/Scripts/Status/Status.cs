/// <summary>
/// Base type for timed battle statuses, holding a name, a remaining-turn count, an icon, an id and
/// a grouping number that decides which statuses exclude each other. restoreStatus rebuilds
/// statuses from a saved int array: the delegate picked by index passes the array and a shared
/// counter by ref to one subclass constructor, and slots 11 and 30 return null instead of an
/// instance. Save is the matching virtual hook that subclasses override to write their data. The
/// static checks compare a grouping number against the statuses held by enemies in
/// Labyrinth.BattleZoneEnemy or by the player in Labyrinth.status to decide whether a new status
/// may be added.
/// </summary>
public abstract class Status
{
	/// <summary>
	/// Assigned in Init and shared by every status. It stays null until Init has run, so any status
	/// code that reads it must run after Init.
	/// </summary>
	public static SkillEffect skillEffect;

	public string name;
	public int turnLeft;
	public int uv;
	public IconIndex iconIndex;
	public int id;
	public PlayerMonsterInstance _playerMonsterInstance;
	
	public int grouping;//this is to determin which buff name can coexist在status1和status2的关系下能否相互共存
	//这个变量是用来区分一个buff是否需要将之前的buff擦除的功能，
	//1. 如果是相同数字将会将旧的buff擦除
	
	public static StatusDelegate[] restoreStatus = {delegate(int[] saveArray, ref int saveArrayCounter) { return new ReducePlayerDamageTakenStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new ReduceEnemyDefenceStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new FreezeEnemyAndChangeElementStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new PoisonStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new SuckBloodEachTurnEnemyStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new HealEachTurnStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new IncreaseAttackIfContinueDamageWithSameElementStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new BurningStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new TurnEnemyStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new RippleStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new BubbleBurstStatus(saveArray, ref saveArrayCounter);}//10
		,delegate(int[] saveArray, ref int saveArrayCounter) { return null;}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new PoisonEAStatus(saveArray, ref saveArrayCounter);}//12
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new RecoverWhenAttackStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new RemoveAllCDAndDamageStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new IncreaseAttackIfContinueComboStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new ChangeEnemyElementStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new AllElementAlsoActAsMonsterElementStatus(saveArray, ref saveArrayCounter);}//17
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new HypnosisStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new ChangeEnemyElementAndIncreaseOppositeDamageStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new LessBloodMoreAttackStatus(saveArray, ref saveArrayCounter);}//20
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new AttackAllPlayerStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new AddEnemyCDStatus(saveArray, ref saveArrayCounter);}//22
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new AddEatGemAttackStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new DropHeartToDropOtherASStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new NotDropElementASStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new GoodLuckDropASStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new DragonAttackUpAndReduceDamageStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new SaverPowerStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new ReturnAttackAndHpOverPercentNoDieState(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return null;}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new comboEmblemASStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new MaxAttackForRacePlayerStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new ChangeAttackElementAndSingleAttackUpStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new AccumulateAttackToNextRoundASStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new heartEmblemASStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new DragonAttackUpAndReduceDamageStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new CannotRecoverStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new SaverPowerStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new AddEnemyCDbyElementStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new SaveComboStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new ReduceDragonDamage_PlayerStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new ChangeAttackDefence_ASStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new CombineDragonDamage_ASStatus(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new ReturnAttackAndHpOverPercentNoDieState(saveArray, ref saveArrayCounter);}
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new NewPlayerStatus(saveArray, ref saveArrayCounter);}// Don't comment this for loading
		,delegate(int[] saveArray, ref int saveArrayCounter) { return new heartEmblemV2ASStatus(saveArray, ref saveArrayCounter);}
	};

	/// <summary>
	/// Turn text shown with the status. Only values from 1 to 98 are printed, so a turnLeft of 3
	/// gives "3", while 0, negative values, or 99 and above give an empty string.
	/// </summary>
	public string turnLeftDisplay
	{
		get
		{
			return this.turnLeft < 99 && this.turnLeft > 0 ?  this.turnLeft.ToString() : string.Empty;
		}
	}

	protected Status()
	{
	}

	//For example, the poison because you have equipped it you get it and don't need to deactivate
	public virtual void DeActivate()
	{

	}

	/// <summary>
	/// Call this once GamePlay's instance exists and its skillEffect is set. The static field keeps
	/// whatever reference GamePlay held at the moment of this call.
	/// </summary>
	public static void Init()
	{
		skillEffect = GamePlay.getInstance().skillEffect;
	}
	/// <summary>
	/// The base version writes nothing and leaves saveArrayCounter unchanged, so a status that does
	/// not override it adds no data to the save array.
	/// </summary>
	public virtual void Save(int[] saveArray, ref int saveArrayCounter)
	{

	}
	/// <summary>
	/// Two statuses clash only when their grouping numbers are equal: groupings 3 and 3 give false,
	/// while 3 and 5 give true. Both arguments must be non-null, since their fields are read
	/// directly.
	/// </summary>
	public static bool CheckCanCoexist(Status status1, Status status2)
	{
		if (status1.grouping == status2.grouping)
		{
			return false;
		}
		return true;
	}
	//for enemy	(enemy have sth to strenghen themselves)
	public static bool CanUseThisEnemyStatus(int grouping)
	{
		// Walks every enemy in the battle zone and each of its first myStatusCounter status slots.
		// An empty enemy list, or enemies that hold no statuses, give true.
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			for (int j = 0; j < Labyrinth.BattleZoneEnemy[i].myStatusCounter; j++)
			{
				// Only a living, visible enemy that is not waiting to die blocks the grouping, so
				// a matching status left on a dead or hidden enemy is ignored. The first blocking
				// match ends the search with false.
				if (!Labyrinth.BattleZoneEnemy[i].isDead &&
					!Labyrinth.BattleZoneEnemy[i].hided &&
					!Labyrinth.BattleZoneEnemy[i].waitingToDie &&
					 Labyrinth.BattleZoneEnemy[i].myStatus[j].grouping == grouping)
				{
					return false;
				}
			}
		}
		return true;
	}
	//for player (player have sth to weaken the enemy only)
	public static bool CanUseThisPlayerStatus(int grouping)
	{
		// With no player statuses there is nothing to clash with, so any grouping is allowed.
		if (Labyrinth.statusCounter == 0)
		{
			return true;
		}
		// Returns false at the first index whose grouping matches; otherwise the check at the last
		// index returns true. Example: with statusCounter 2 and groupings 4 and 7, a query of 5
		// passes index 0 and returns true at index 1, while a query of 7 returns false at index 1.
		for (int i = 0;i<Labyrinth.statusCounter;i++)
		{
			if (Labyrinth.status[i].grouping == grouping)
			{
				return false;
			}
			else if (i == Labyrinth.statusCounter - 1)
			{
				return true;
			}
		}
		// Reached only when the loop body never runs, which after the zero check means
		// statusCounter is negative.
		return false;
	}
}
