/*
 * Boss attributes that each hook static gameplay events when activated and unhook them when the
 * owning enemy dies or gameplay exits. If mData.haveEvolution is set, the hooks are kept instead.
 * One attribute chains random party members so their active skills stay locked for a rolled number
 * of enemy attacks. Another outlines a board shape and cuts hits to 1 damage unless a combo
 * matches that shape. The rest heal the enemy on attack, reset the move timer, suppress enemy
 * status skills, or cap damage until the enemy's first attack round ends. Two of them save and
 * restore their state as int arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every third enemy attack it tries to lock two party slots with a chain, and each lock counts
/// down once per enemy attack.
/// </summary>
public class BlockSomeActiveSkillEA : EnemyAttribute
{

	EnemyInstance _enemyInstance;
	/// <summary>
	/// Both prefabs load when the attribute is constructed. The group holds one Chain link per
	/// remaining locked round.
	/// </summary>
	GameObject chainEffect_GO = Resources.Load("ChainBigGroup") as GameObject;
	GameObject chainObject_GO = Resources.Load("Chain") as GameObject;

	ChainEffect2[] chainEffect;
	

	/// <summary>
	/// Counts enemy attacks while lockSkill is set. New locks are tried whenever the count is a
	/// multiple of 3, for example on counts 0, 3 and 6.
	/// </summary>
	int bossUseSkillCount;
	/// <summary>
	/// Rounds of lock left for each party slot; 0 means the slot is free.
	/// </summary>
	int[] blockedSkillRoundCounter;
	/// <summary>
	/// Cleared once a non-test hit would kill this enemy. That stops new locks and freezes the
	/// countdowns.
	/// </summary>
	bool lockSkill;

	/// <summary>
	/// Set once the opening pair of locks has been applied, so a restored battle does not apply
	/// them again.
	/// </summary>
	bool isNotFirstTime;

	int	miniRound;
	int maxRound;

	/// <summary>
	/// Static, so every instance shares it and a slot locked by one boss is skipped by the others.
	/// thisEnemyLock records which slots this instance locked, so UnBlock only restores skills this
	/// instance took away.
	/// </summary>
	static bool[] hadLock;
	bool[] thisEnemyLock;

	public BlockSomeActiveSkillEA(int miniRound, int maxRound)
	{
		this.miniRound = miniRound;
		this.maxRound = maxRound;
	}

	public override void Activate (EnemyInstance enemyInstance)
	{
		lockSkill = true;
		_enemyInstance = enemyInstance;
		
		isNotFirstTime = false;
		
		_enemyInstance.DisplayBossIcon(IconIndex.ICON030);
		
		
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent +=CheckDie;

		// Every per-slot array is sized by the current party count, and Save and Load walk the
		// same count.
		chainEffect = new ChainEffect2[Labyrinth.LevelPlayerMonster.Count];
		blockedSkillRoundCounter =new int[Labyrinth.LevelPlayerMonster.Count];
		hadLock = new bool[Labyrinth.LevelPlayerMonster.Count];
		thisEnemyLock = new bool[Labyrinth.LevelPlayerMonster.Count];
		
		SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunc;
		
		// For a new enemy on a restored game the opening pair is applied at once. The modulo check
		// passes while bossUseSkillCount is still 0.
		if(RestoreGameplay.useNewEnemy && bossUseSkillCount%3==0){
			EnterBattleZoneFunc();
			isNotFirstTime = true;
		}
	}

	/// <summary>
	/// Runs for damage against any enemy but acts only for this one. damage &gt;= current HP marks
	/// a lethal hit, for example 500 damage on 400 HP. Testing passes are ignored.
	/// </summary>
	void CheckDie(PlayerMonsterInstance attacker, ref float damage,ref float oldDamage ,int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1 )
	{
		if(_enemyInstance == enemyInstance && damage>=_enemyInstance.mData.mCurrentHP && !isTesting)
			lockSkill = false;
	}
	
	/// <summary>
	/// Applies the opening locks to the two slots returned by Rand2Num. Block skips any slot that
	/// is already locked.
	/// </summary>
	void EnterBattleZoneFunc()
	{
		int[] chain = RandLib.Rand2Num(0, Labyrinth.LevelPlayerMonster.Count, 1);
		Block(chain[0]);
		Block(chain[1]);
		SkillInstance.enterBattleZoneEvent-= EnterBattleZoneFunc;
	}

	/// <summary>
	/// An evolving enemy keeps its hooks and switches locking back on. Otherwise every slot this
	/// instance locked is released and its chain is hidden.
	/// </summary>
	public void DeActivate()
	{
		if(_enemyInstance.mData.haveEvolution){
			lockSkill = true;
			return;
		}
		SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -=CheckDie;
		SkillInstance.exitGameplayEvent -= DeActivate;
		for(int i=0; i<chainEffect.Length; i++){
			UnBlock(i);
		}
	}

	/// <summary>
	/// New locks are placed before the countdown runs, so a fresh lock is decremented on the same
	/// attack. Example with a roll of 3: it is set to 3 and drops to 2 at once, then 1, then 0,
	/// which unblocks.
	/// </summary>
	void PerformEnemyAttackFunc ()
	{
		if(bossUseSkillCount%3 == 0)
		{
			int[] chain = RandLib.Rand2Num(0, Labyrinth.LevelPlayerMonster.Count, 1);
			// Slots whose skill is already disabled are left alone.
			if(Labyrinth.LevelPlayerMonster[chain[0]].canUseSkill){
				Block(chain[0]);
			}
			if(Labyrinth.LevelPlayerMonster[chain[1]].canUseSkill){
				Block(chain[1]);
			}
		}
		
		if(lockSkill)
		{
			for(int i=0; i<blockedSkillRoundCounter.Length;i++ )
			if(blockedSkillRoundCounter[i]>0)
			{
				blockedSkillRoundCounter[i]--;
				// A non-zero count refreshes the chain display to the rounds left; zero releases
				// the slot.
				if(blockedSkillRoundCounter[i] != 0)
					chainEffect[i].UnLockChain(blockedSkillRoundCounter[i]);
				if(blockedSkillRoundCounter[i] <= 0){
					UnBlock(i);
				}
			}
			// Counts only while locking is on, so after a lethal hit the three-attack cycle stops
			// advancing.
			bossUseSkillCount++;
		}
		
	}
	
	/// <summary>
	/// Rolls the lock length with RandLib.Range between miniRound and maxRound, draws the chain and
	/// disables the skill. Does nothing if any instance already holds the slot or locking is off.
	/// </summary>
	void Block(int index){
		if(!hadLock[index] && lockSkill){
			blockedSkillRoundCounter[index] = RandLib.Range(miniRound, maxRound, 1);
			DelayEffect(index, blockedSkillRoundCounter[index]);
			hadLock[index] = true;
			thisEnemyLock[index] = true;
			Labyrinth.LevelPlayerMonster[index].canUseSkill = false;
		}
	}
	
	/// <summary>
	/// Used after Load: keeps the saved counter and lock flags and only rebuilds the chain and
	/// disables the skill.
	/// </summary>
	void BlockFromLoad(int index){
		DelayEffect(index, blockedSkillRoundCounter[index]);
		Labyrinth.LevelPlayerMonster[index].canUseSkill = false;
	}
	
	/// <summary>
	/// Hides this instance's chain for the slot if there is one. Only slots this instance locked
	/// get their skill back and their shared flag cleared.
	/// </summary>
	void UnBlock(int index){
		if(chainEffect[index] != null)
			chainEffect[index].UnLockEffect();
		if(thisEnemyLock[index]){
			hadLock[index] = false;
			thisEnemyLock[index] = false;
			Labyrinth.LevelPlayerMonster[index].canUseSkill = true;
		}
	}
	
	/// <summary>
	/// Builds a chain only if the slot has none yet. There is one Chain link per round, each 0.1
	/// further along negative z; a round of 3 puts links at z offsets 0, -0.1 and -0.2 under one
	/// ChainBigGroup.
	/// </summary>
	void DelayEffect(int i , int round){
		if(chainEffect[i] == null)
		{
			GameObject chain = Object.Instantiate(chainEffect_GO, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.Euler(0f, 180f, 0f)) as GameObject;
			
			
			for(int z=0; z<round; z++)
			{
				GameObject chx2 = Object.Instantiate(chainObject_GO, Labyrinth.LevelPlayerMonster[i].myT.position- new Vector3(0, 0, 0.1f*z), Quaternion.Euler(0f, 180f, 0f)) as GameObject;
				chx2.transform.parent = chain.transform;
				chain.GetComponent<ChainEffect2>().SetEffectGroup(chx2.transform);
			}
			
			chain.GetComponent<ChainEffect2>().LockEffect();
			
			chainEffect[i] = chain.GetComponent<ChainEffect2>();
			
			// Moves 8 units along the group's own z axis, which is turned 180 degrees about y. The
			// group is then parented to the monster so it follows it.
			chain.transform.Translate(0f, 0f, 8f);
		
			chain.transform.parent = Labyrinth.LevelPlayerMonster[i].myT;
			
		}
		
	}
	
	/// <summary>
	/// Layout: a length header of Count*3 + 4, then miniRound and maxRound, then a counter,
	/// hadLock, thisEnemyLock triple per slot, then bossUseSkillCount and the first-time flag. With
	/// 4 party members the header is 16 and 16 values follow.
	/// </summary>
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = Labyrinth.LevelPlayerMonster.Count*3 + 4;

		saveArray[saveArrayCounter++] = miniRound;
		saveArray[saveArrayCounter++] = maxRound;
		
		for(int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++)
		{
			saveArray[saveArrayCounter++] = blockedSkillRoundCounter[i];
			saveArray[saveArrayCounter++] = hadLock[i]?1:0;
			saveArray[saveArrayCounter++] = thisEnemyLock[i]?1:0;
		}
		saveArray[saveArrayCounter++] = bossUseSkillCount;
		
		saveArray[saveArrayCounter++] = isNotFirstTime?1:0;
		
	}
	
	/// <summary>
	/// Reads the values without the header. Indices 0 and 1 are the round limits, and slot i's
	/// triple sits at i*3+2 to i*3+4. The last two entries are the attack count and the flag, at
	/// indices 14 and 15 with 4 slots. Needs Activate to have sized the arrays for the same party
	/// count.
	/// </summary>
	public override void Load (int[] saveArray)
	{
		if(saveArray == null)
			return;
		
		miniRound = saveArray[0];
		maxRound = saveArray[1];
		
		for(int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++)
		{
			blockedSkillRoundCounter[i] = saveArray[i*3+2];
			hadLock[i] = (saveArray[i*3+3]==1)?true:false;
			thisEnemyLock[i] = (saveArray[i*3+4]==1)?true:false;
		}
		
		// Rebuilds chains for slots that are still counting down.
		for(int i=0; i<blockedSkillRoundCounter.Length; i++ )
			if(blockedSkillRoundCounter[i]>0){
				BlockFromLoad(i);
			}
		
		bossUseSkillCount = saveArray[saveArray.Length-2];
		
		isNotFirstTime = (saveArray[saveArray.Length-1] ==1)?true:false;
		
		// If the saved flag shows the opening locks were not applied, apply them now.
		if(!isNotFirstTime){
			EnterBattleZoneFunc();
			isNotFirstTime = true;
		}
	}
}





/// <summary>
/// Heals this enemy whenever it performs a separate attack.
/// </summary>
public class SuckBloodHPPercent : EnemyAttribute
{

	EnemyInstance _enemyInstance;

	public SuckBloodHPPercent()
	{
	}


	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;

		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	
		SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;

	}
	
	
	public void DeActivate()
	{
		if(_enemyInstance.mData.haveEvolution)
			return;
		SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}
	
	/// <summary>
	/// Heals by a fifth of PlayerData.mMaxHP, the player's maximum HP and not the enemy's; 3000 max
	/// HP heals 600.
	/// </summary>
	void SeparateEnemyAttackFunc(EnemyInstance enemyInstance , ref bool enemyStillPerformAttack, ref float additionalSeparateTime)
	{
		if(enemyInstance == _enemyInstance)
			enemyInstance.Heal(PlayerData.mMaxHP*0.2f);
	}
}






/// <summary>
/// Outlines a set of board cells. Each hit on this enemy deals at most 1 damage unless a combo
/// matched the shape this round during a puzzle round; a match also scatters the outline.
/// </summary>
public class FixedShapeEA : EnemyAttribute
{
	/// <summary>
	/// Difficulties 1 and 3 use the simple shape set. Above 2, a combo also fails if any eaten gem
	/// lies outside the shape.
	/// </summary>
	int _difficulty;
	EnemyInstance _enemyInstance;

	/// <summary>
	/// Board cell indices, computed as row*6 + column on a six-wide board.
	/// </summary>
	int[] currentShape;

	bool canAttackThisRound;
	
	/// <summary>
	/// Outline pieces and the empty parent each one is wrapped in. Both lists are index-aligned
	/// with Force.
	/// </summary>
	List<Transform> periphery_T = new List<Transform>();
	List<Transform> parentList_T = new List<Transform>();
	
	GameObject effectGO;
	
	Texture effectTex;
	
	Vector2[] effectSquareUV;
	Vector2[] effectRectUV;
	Vector2[] effectRectRotatedUV;
	
	Material effectSquareMat;
	
	Transform effectT;
	
	float timeCount;
	
	/// <summary>
	/// Velocity of each piece, used by the scatter animation.
	/// </summary>
	List<Vector3> Force = new List<Vector3>();
	
	
	public FixedShapeEA(int difficulty)
	{
		_difficulty = difficulty;
	}


	public override void Activate (EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		
		_enemyInstance.DisplayBossIcon(IconIndex.ICON051);
		
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent +=AlterToEnemyDamageAfterDefenceFunc;
		SkillInstance.eatComboEvent += EatComboFunc;
		
		
		effectTex =  Resources.Load("combo_blog_T128_RGBA4") as Texture;
		
		effectSquareMat = new Material(ShaderLib.normalShader);
		effectSquareMat.mainTexture = effectTex;
		
		// Below difficulty 3 the corner squares use a different region of the texture.
		if( _difficulty < 3)
			effectSquareUV = MaterialLib.GetUV(20.5f, 20f, 33f, 33f, 128f);
		else
			effectSquareUV = MaterialLib.GetUV(20.5f, 64f, 33f, 33f, 128f);
		
		effectRectUV = MaterialLib.GetUV(110.5f, 64.5f, 40f, 128f+1, 128f);
		
		// The same UVs cycled by one corner, used for horizontal edges in DrawArrow.
		effectRectRotatedUV = new Vector2[]{effectRectUV[1], effectRectUV[2], effectRectUV[3], effectRectUV[0]};
		
		
		
		
		Puzzle.InitGetBorderObject();
		canAttackThisRound = false;
		
		// The first shape is drawn on activation; later shapes come from EndWholeRoundFunc.
		NewCurrentShape();
	}
	
	/// <summary>
	/// Stops both per-frame animations and removes the outline along with the hooks.
	/// </summary>
	public void DeActivate()
	{
		if(_enemyInstance.mData.haveEvolution)
			return;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
		SkillInstance.eatComboEvent -=EatComboFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		
		UpdateControl.myEvent-= PhysicUpdate;
		UpdateControl.myEvent-= DisPLayUpdate;
		
		Object.Destroy(effectGO);
		
	}
	
	/// <summary>
	/// Hits on this enemy are cut to 1 unless the shape was matched this round and a puzzle round
	/// is in progress. Damage of 1 or less passes unchanged.
	/// </summary>
	void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage , ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
	{
		if(enemyInstance == _enemyInstance)
			if(!canAttackThisRound || !Puzzle.duringPuzzleRound)
				if(damage > 1)
					damage = 1;
			
	}
	
	void StartProcessPlayerRoundFunc()
	{
		Object.Destroy(effectGO);
	}
	
	
	/// <summary>
	/// Clears the old outline and the scatter state before picking a shape and drawing its border.
	/// </summary>
	void NewCurrentShape()
	{
		EndEffect();
		
		Object.Destroy(effectGO);
		
		
		currentShape = GetCurrentShape();
		
		Vector3[] borderPosList = Puzzle.GetborderPoint(currentShape);
		DrawArrow(borderPosList);
		
		borderPosList[0] = new Vector3( borderPosList[0].x, borderPosList[0].y, GUILib.getLayerZPos(GUIDepthLayer.projectile) );
	}
	
	/// <summary>
	/// A combo with fewer gems than the shape can never match it, so it returns early. Once the
	/// shape is matched, later combos in the same round are ignored.
	/// </summary>
	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		
		
		if(currentShape.Length > numEaten)
			return;

		if(!canAttackThisRound)
		{
			int numEatenInShape=0;
			for(int i=0; i<numEaten; i++)
			{
				// Converts a world position to a cell: rows count downward from the top of the
				// board, each cell is puzzleWorldWidth wide, and the index is row*6 + column.
				int eatenY= (int) -( ( eatenGem[i].myT.position.y +  Puzzle.puzzleUpperPartWorldHeight)/Puzzle.puzzleWorldWidth );
				int eatenX= (int) ( ( eatenGem[i].myT.position.x)/Puzzle.puzzleWorldWidth );
				int eatenGemIndex = eatenY*6+eatenX;
				for(int j=0; j<currentShape.Length; j++)
				{
					if(eatenGemIndex == currentShape[j])
					{
						numEatenInShape++;
						break;
					}
				}
			}
			
			// At difficulty 2 or below, the combo must include every shape cell, so a 7-gem combo
			// covering a 5-cell shape passes. Above that, every eaten gem must be a shape cell, so
			// a 6-gem combo against a 5-cell shape fails.
			if(_difficulty <= 2)
			{
				if(numEatenInShape==currentShape.Length)
				{
					canAttackThisRound = true;
					PhysicDown(pos);
				}
			}
			else
			{
				if(numEatenInShape==numEaten)
				{
					canAttackThisRound = true;
					PhysicDown(pos);
				}
			}

		}
	}
	
	/// <summary>
	/// Gives each outline piece an outward push away from the combo centre, jittered and divided by
	/// 10. PhysicUpdate then runs for one second.
	/// </summary>
	void PhysicDown(Vector3 centerPos)
	{
		Force = new List<Vector3>();
		for(int i=0; i<periphery_T.Count; i++)
		{
			float x =  periphery_T[i].position.x-centerPos.x + Random.Range(-1f, 1f);
			float y =  periphery_T[i].position.y-centerPos.y + Random.Range(0f,  1f);
			Force.Add( new Vector3(x/10, y/10 , 0) );
		}
		UpdateControl.myEvent += PhysicUpdate;
		
		CoroutineControl.instance.StartCoroutine( StopPhysicUpdate() );
	}
	
	/// <summary>
	/// Gravity lowers each vertical velocity by deltaTime every frame. Parents move with the
	/// velocity, and pieces spin in proportion to horizontal speed.
	/// </summary>
	void PhysicUpdate()
	{
		for(int i=0; i<periphery_T.Count; i++)
		{
			Force[i] -= new Vector3(0, Time.deltaTime, 0);
			
			parentList_T[i].Translate(Force[i].x*Time.deltaTime*30, Force[i].y*Time.deltaTime*30, 0);
			periphery_T[i].Rotate(0, 0, Force[i].x*Time.deltaTime*-6000);
		}
	}
	
	
	IEnumerator StopPhysicUpdate()
	{
		yield return new WaitForSeconds(1);
		UpdateControl.myEvent -= PhysicUpdate;
	}
	
	
	
	/// <summary>
	/// Resets the scatter and match state for the next shape.
	/// </summary>
	void EndEffect()
	{
		UpdateControl.myEvent -= PhysicUpdate;
		
		if(periphery_T.Count > 0)
			periphery_T.Clear();

		if(Force.Count > 0)
			Force.Clear();
		
		
		if(parentList_T.Count > 0)
			parentList_T.Clear();
		
		canAttackThisRound = false;
		
		Object.Destroy(effectGO);
	}
	
	/// <summary>
	/// Picks by RandLib.Range(0, 10, 1): 0 gives a full six-cell row, 1 a five-cell column, and any
	/// other value a cross in a 3x3 box.
	/// </summary>
	int[] GetCurrentShapeSimple()
	{
		int i = RandLib.Range(0, 10, 1);
		switch(i)
		{

		case 0: //橫著的直線
			// startX is a row offset here, and the six cells are that whole row.
			int startX = RandLib.Range(0, 5, 1)*6;
			return new int[]{	startX,
				startX+1,
				startX+2,
				startX+3,
				startX+4,
				startX+5};

		case 1://直直的的直線
			startX = RandLib.Range(0, 6, 1);
			return new int[]{	startX,
				startX+0+6,
				startX+0+12,
				startX+0+18,
				startX+0+24};

		default://無兩個大區塊全部都有左上角剛好相差一個
			
			// One column and one row of the 3x3 box are set, giving five cells because they share
			// one. Example: column 1 and row 0 at x=2, y=1 set box cells 0, 1, 2, 4 and 7, which
			// become board indices 8, 9, 10, 15 and 21.
			bool[] shapeBoolArray = new bool[9];
		
			int x = RandLib.Range(0, 4, 1);
		
			int y = RandLib.Range(0, 3, 1);
		
			bool[] xBoolArray = new bool[3];
		
			bool[] yBoolArray = new bool[3];
		
			int boolI = RandLib.Range(0, 3, 1);
			xBoolArray[boolI] = true;
		
			boolI = RandLib.Range(0, 3, 1);
			yBoolArray[boolI] = true;
		
			for(int i2=0; i2<3; i2++)
			{
				if(xBoolArray[i2] == true)
				{
					shapeBoolArray[0+i2] = true;
					shapeBoolArray[3+i2] = true;
					shapeBoolArray[6+i2] = true;
				}
			}
		
			for(int i2=0; i2<3; i2++)
			{
				if(yBoolArray[i2] == true)
				{

					shapeBoolArray[i2*3+0] = true;
					shapeBoolArray[i2*3+1] = true;
					shapeBoolArray[i2*3+2] = true;
				}
			}
		
			int arraySize = 0;
			for(int i2=0; i2<9; i2++)
				if(shapeBoolArray[i2] == true)
					arraySize++;
		
			int[] shapeArray = new int[arraySize];
			arraySize = 0;
		
			for(int i2=0; i2<9; i2++)
				if(shapeBoolArray[i2] == true)
				{
					int tempX = i2%3;
					int tempY = i2/3;
					// Box cell i2 maps to column x + i2%3 and row y + i2/3.
					shapeArray[arraySize++] = (y+tempY)*6+x+tempX;
				}
			return shapeArray;
			
			
			
		}
	}
	
	
	/// <summary>
	/// Difficulties 1 and 3 use the simple set. The others add paired lines, a bar-and-L
	/// combination, and crosses that may gain a second column or row.
	/// </summary>
	int[] GetCurrentShape()
	{
		if(_difficulty == 1 || _difficulty == 3)
			return GetCurrentShapeSimple();
		
		
		int i = RandLib.Range(0, 10, 1);
		switch(i)
		{
		case 0: //橫著的直線
			int startX = RandLib.Range(0, 5, 1)*6;
			return new int[]{	startX,
				startX+1,
				startX+2,
				startX+3,
				startX+4,
				startX+5};

		case 1://直直的的直線
			startX = RandLib.Range(0, 6, 1);
			return new int[]{	startX,
				startX+0+6,
				startX+0+12,
				startX+0+18,
				startX+0+24};
			
		// Two three-cell vertical segments in adjacent columns startX and startX+1, starting on
		// different rows. rand2 is bumped when it equals rand1.
		case 2: //兩條直線
			startX = RandLib.Range(0, 5, 1);
			int rand1 = RandLib.Range(0, 3, 1);
			int rand2 = RandLib.Range(0, 2, 1);
		
			if(rand1 ==rand2)
				rand2 ++;
			return new int[]{	startX+rand1*6,
				startX+6+rand1*6,
				startX+12+rand1*6,
				startX+1+rand2*6,
				startX+1+6+rand2*6,
				startX+1+12+rand2*6
				};
			
		// Two three-cell horizontal segments on consecutive rows, shifted by rand1+rand3 and
		// rand2+rand3 columns. startX is a row offset here.
		case 3://直著的兩條線
			startX = RandLib.Range(0, 4, 1)*6;
			rand1 = RandLib.Range(0, 3, 1);
			rand2 = RandLib.Range(0, 2, 1);
			if(rand1 ==rand2)
				rand2 ++;
		
			int rand3 = RandLib.Range(0, 2, 1);
			return new int[]{	startX+rand1+rand3,
				startX+1+rand1+rand3,
				startX+2+rand1+rand3,
				startX+6+rand2+rand3,
				startX+6+1+rand2+rand3,
				startX+6+2+rand2+rand3
				};
		
			
		// Inside a 4x4 box, column a and row l are drawn; equal decides which one has four cells
		// and which has three. Box cell i2 maps to column x + i2%4 and row y + i2/4.
		case 4: //一個上面講的牛角和一個直著角的[ [ L組合 缺口在最兩邊
			bool[] shapeBoolArray = new bool[16];
			int x = RandLib.Range(0, 3, 1);
			int y = RandLib.Range(0, 2, 1);
			bool equal = RandLib.Bool(1);
		
		
			int a = RandLib.Range(0, 4, 1);
			int l = RandLib.Range(0, 4, 1);
			
			shapeBoolArray[a]=true;
			shapeBoolArray[a+4]=true;
			shapeBoolArray[a+8]=true;
			if(equal)
				shapeBoolArray[a+12]=true;
			
			shapeBoolArray[l*4]=true;
			shapeBoolArray[l*4+1]=true;
			shapeBoolArray[l*4+2]=true;
			if(!equal)
				shapeBoolArray[l*4+3]=true;
			
			int arraySize = 0;
			for(int i2=0; i2<16; i2++)
			if(shapeBoolArray[i2] == true)
				arraySize++;
			
			int[] shapeArray = new int[arraySize];
			arraySize = 0;
			
			for(int i2=0; i2<16; i2++)
				if(shapeBoolArray[i2] == true)
				{
					int tempX = i2%4;
					int tempY = i2/4;
					shapeArray[arraySize++] = (y+tempY)*6+x+tempX;
				}
			return shapeArray;
			
		
		default://無兩個大區塊全部都有左上角剛好相差一個
			
			bool[] shapeBoolArray4 = new bool[9];
		
			int x4 = RandLib.Range(0, 4, 1);
		
			int y4 = RandLib.Range(0, 3, 1);
		
			bool[] xBoolArray = new bool[3];
		
			bool[] yBoolArray = new bool[3];

			// If a second column is added (boolI 0 to 2), no second row is tried. A repeat of the
			// first column or row adds no cells.
			bool handSum = false;
		
			int boolI = RandLib.Range(0, 3, 1);
			xBoolArray[boolI] = true;
			
			boolI = RandLib.Range(0, 7, 1);
			if(boolI <= 2)
			{
				handSum = true;
				xBoolArray[boolI] = true;
			}
		
			boolI = RandLib.Range(0, 3, 1);
			yBoolArray[boolI] = true;

			if(!handSum)
			{
	
				
				boolI = RandLib.Range(0, 5, 1);
				
				if(boolI <= 2)
				{
					yBoolArray[boolI] = true;
				}
			}
		
			for(int i2=0; i2<3; i2++)
			{
				if(xBoolArray[i2] == true)
				{
					shapeBoolArray4[0+i2] = true;
					shapeBoolArray4[3+i2] = true;
					shapeBoolArray4[6+i2] = true;
				}
			}
		
			for(int i2=0; i2<3; i2++)
			{
				if(yBoolArray[i2] == true)
				{	
					shapeBoolArray4[i2*3+0] = true;
					shapeBoolArray4[i2*3+1] = true;
					shapeBoolArray4[i2*3+2] = true;
				}
			}
		
			int arraySize4 = 0;
			for(int i2=0; i2<9; i2++)
				if(shapeBoolArray4[i2] == true)
					arraySize4++;
		
			int[] shapeArray4 = new int[arraySize4];
			arraySize4 = 0;
		
			for(int i2=0; i2<9; i2++)
				if(shapeBoolArray4[i2] == true)
				{
					int tempX = i2%3;
					int tempY = i2/3;
					shapeArray4[arraySize4++] = (y4+tempY)*6+x4+tempX;
				}
			return shapeArray4;
			
		}
	}
	
	/// <summary>
	/// Only rounds where gems were moved, or where reduceEnemyRound is set, replace the shape;
	/// otherwise the shape carries over.
	/// </summary>
	void EndWholeRoundFunc()
	{
		if(Puzzle.haveMoved || RestoreGameplay.reduceEnemyRound ){
			NewCurrentShape();
			canAttackThisRound = false;
		}
	}

	/// <summary>
	/// pos lists border corners in order. Each consecutive pair yields a corner square at the first
	/// point and an edge strip at their midpoint, vertical when the x values match, so n points
	/// give 2*(n-1) pieces.
	/// </summary>
	public void DrawArrow(Vector3[] pos)
	{

		
		effectGO = new GameObject();
		effectT = effectGO.transform;
		
		
		float offsetX=0;
		float offsetY=0;
		
		timeCount = 0;
		
		UpdateControl.myEvent -= DisPLayUpdate;
		
		effectSquareMat.color = new Color(1,1,1,0);
		
		periphery_T = new List<Transform>();
		for(int i=0; i<pos.Length-1; i++)
		{
			GameObject square = CreateRect.Create(0.08f, effectSquareMat, effectSquareUV);
			square.layer = 8;
			Transform squareT = square.transform;
			squareT.position= pos[i];
			periphery_T.Add(squareT);
			
			squareT.Translate(0, 0, -0.1f);


			
			offsetX += squareT.position.x;
			offsetY += squareT.position.y;
			GameObject rect;
			if(Mathf.Approximately(pos[i].x, pos[i+1].x))
			{
				// Strip length is half the gap between corners minus a small margin.
				rect = CreateRect.Create(0.08f, Mathf.Abs(pos[i].y-pos[i+1].y)/2f-0.06666666f, effectSquareMat, effectRectUV, 64);
			}
			else
			{

				rect = CreateRect.Create(Mathf.Abs(pos[i].x-pos[i+1].x)/2f-0.06666666f, 0.08f, effectSquareMat, effectRectRotatedUV, 64);
			}
			
			rect.layer = 8;
			Transform rectT = rect.transform;
			rectT.position = (pos[i]+pos[i+1])/2f;
			periphery_T.Add(rectT);
			
			offsetX+=rectT.position.x;
			offsetY+=rectT.position.y;
		}
		
		// effectT is placed at the average of the piece positions, so scaling shrinks toward the
		// centre of the outline.
		effectT.position += new Vector3(offsetX/periphery_T.Count, offsetY/periphery_T.Count, periphery_T[0].position.z);

		for(int i=0; i<periphery_T.Count; i++)
		{
			// Each piece gets its own parent, pushed 10 along z. The scatter moves the parent
			// while the piece rotates inside it.
			Transform parentT = (new GameObject()).transform;
			parentT.position = periphery_T[i].position;
			periphery_T[i].parent = parentT;
			parentT.Translate(0, 0, 10);
			parentT.parent = effectT;
			parentList_T.Add(parentT);
		}
		
		// The outline starts enlarged and fully transparent; DisPLayUpdate shrinks it and fades it
		// in.
		effectT.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		effectT.position = new Vector3(effectT.position.x, effectT.position.y, -14.3f);

		UpdateControl.myEvent += DisPLayUpdate;
		
		
	}

	/// <summary>
	/// Scale drops from 1.3 by timeCount, which is clamped at 0.3; after 0.1 seconds the scale is
	/// 1.2. Alpha is timeCount*3, capped at 1.
	/// </summary>
	void DisPLayUpdate()
	{
		timeCount += Time.deltaTime ;
		
		if(timeCount<0.3){
			effectT.localScale = new Vector3(1.3f, 1.3f, 1.3f) - new Vector3(timeCount, timeCount, timeCount);
		}
		else if(timeCount > 0.3f){
			timeCount = 0.3f;
			effectT.localScale = new Vector3(1.3f, 1.3f, 1.3f) - new Vector3(timeCount, timeCount, timeCount);
		}
		
		
		if(timeCount*3 < 1)
			effectSquareMat.color = new Color( 1,1,1, timeCount*3);
		else
			effectSquareMat.color = new Color( 1,1,1, 1);
		
		if(timeCount >0.31f)
		{
			UpdateControl.myEvent -= DisPLayUpdate;
			timeCount = 0;
		}
	}
}





/// <summary>
/// Sets the puzzle countdown to 2 seconds on activation and again at the end of every whole round
/// while the hook is in place.
/// </summary>
public class LimitedMoveGemTime : EnemyAttribute
{
	EnemyInstance _enemyInstance;

	public LimitedMoveGemTime()
	{
	}


	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		
		_enemyInstance.DisplayBossIcon(IconIndex.ICON013);
		
		Puzzle.timeBarCountDownTime = 2f;
		
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}
	
	
	public void DeActivate()
	{
		if(_enemyInstance.mData.haveEvolution)
			return;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}
	
	void EndWholeRoundFunc()
	{
		Puzzle.timeBarCountDownTime = 2f;
	}	
} 



/// <summary>
/// Raises EnemyStatusActiveSkill.blockedEnemyStatusActiveSkill while this enemy is active and
/// clears it on deactivation unless mData.haveEvolution is set.
/// </summary>
public class BlockEnemyStatusEA : EnemyAttribute
{
	EnemyInstance _enemyInstance;

	public BlockEnemyStatusEA()
	{
	}


	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		
		_enemyInstance.DisplayBossIcon(IconIndex.ICON031);
		
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
		
		EnemyStatusActiveSkill.blockedEnemyStatusActiveSkill = true;
	}
	
	
	public void DeActivate()
	{
		if(_enemyInstance.mData.haveEvolution)
			return;
		EnemyStatusActiveSkill.blockedEnemyStatusActiveSkill = false;
	}
}








/// <summary>
/// Caps each hit on this enemy at 1 damage until it has attacked and the following whole round
/// ends.
/// </summary>
public class BlockDamageUntilAttack : EnemyAttribute
{
    EnemyInstance _enemyInstance;
    int _canTakeDamage;
    bool addedEventToEndWholeRound;
    public BlockDamageUntilAttack()
	{
	}
	public override void Activate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON028);
        _enemyInstance = enemyInstance;
        _enemyInstance.dieEvent += DeActivate;
        SkillInstance.exitGameplayEvent += DeActivate;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
    }
	
	public void DeActivate()
	{
		if(_enemyInstance.mData.haveEvolution)
			return;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}


    void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
    {
        if(enemyInstance == _enemyInstance)
        {
			if(damage > 1)
				damage = 1;
        }
    }

    void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime)
    {
        if (enemyInstance == _enemyInstance)
        {
			// Subscribes to the end-of-round event only once, on this enemy's first attack.
			if(!addedEventToEndWholeRound){
				addedEventToEndWholeRound = true;
				SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
			}
        }
    }
	
	
	
    /// <summary>
    /// Lifts the cap for good by removing the damage and attack hooks, hiding the boss icon and
    /// unhooking itself. _canTakeDamage records this for saves.
    /// </summary>
    void EndWholeRoundFunc()
	{
		_canTakeDamage = 1;
		
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;

        _enemyInstance.UnDisplayBossIcon();
        
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    /// <summary>
    /// Writes a count of 1, followed by the flag.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = _canTakeDamage;
    }
    
    /// <summary>
    /// No saved data means the cap is still active. A saved 1 removes the hooks and the icon the
    /// same way EndWholeRoundFunc does.
    /// </summary>
    public override void Load(int[] saveArray)
    {
        if(saveArray == null)
            _canTakeDamage = 0;
        else
            _canTakeDamage = saveArray[0];

        if (_canTakeDamage == 1)
        {
            SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
            SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;

            _enemyInstance.UnDisplayBossIcon();
        }
    }
}
