/*
 * Holds the battle-side state of enemies and of the player's party, and adjusts the camera and
 * boss alert on screen. EnemyData copies an Enemy record into values that change during the fight,
 * counts down to each attack every round, and turns size ratios into texture rectangles and screen
 * x positions. PlayerData keeps team-wide HP and heal as static values summed from its
 * PlayerMonsterData members. PlayerMonsterData also picks which combined skill a member can start
 * with the current party. AndroidBorder adds border sprites when the screen's height-to-width
 * ratio is not 1.5, and BossBattleAlert scrolls two banners, then fades out and destroys its
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One enemy in the current fight, pairing the Enemy record it was built from with the
/// EnemyInstance that shows it. HP, element, attack, defence and round counters are read and
/// written through the Value of OBDEZA wrapper objects.
/// </summary>
public class EnemyData{
	/// <summary>
	/// Equals 0.1171875. Multiplying a size ratio by it gives the width or height used for layout,
	/// so a ratio of 2 gives 0.234375.
	/// </summary>
	public const float ONE_PORTION_SIZE = 117.1875f / 1000.0f;
	public Enemy mData;
	public EnemyInstance mExists;
	public int monsterIndex;
	
	OBDEZA.MFloatParam _mMaxHP = new OBDEZA.MFloatParam();
	public float mMaxHP {
		get { return _mMaxHP.Value; }
		set { _mMaxHP.Value = value; }
	}
	
	OBDEZA.MFloatParam _mCurrentHP = new OBDEZA.MFloatParam();
	public float mCurrentHP {
		get { return _mCurrentHP.Value; }
		set { _mCurrentHP.Value = value; }
	}
	
	public int mLevel;
	/// <summary>
	/// Starts at 10, but the public constructor sets it to 0.
	/// </summary>
	public int mExp = 10;
	
	public int lootType;
	public Card mItem;
	public int itemId;
	public int mMoney;
	public int mTreasureMoney;
	
	OBDEZA.MIntParam _mElement = new OBDEZA.MIntParam();
	public int mElement {
		get { return _mElement.Value; }
		set { _mElement.Value = value; }
	}
	
	OBDEZA.MIntParam _mOriElement = new OBDEZA.MIntParam();
	public int mOriElement {
		get { return _mOriElement.Value; }
		set { _mOriElement.Value = value; }
	}
	
	public int secondaryElement = -1;
	public int primaryElement = -1;

	OBDEZA.MFloatParam _mAttack = new OBDEZA.MFloatParam();
	public float mAttack {
		get { return _mAttack.Value; }
		set { _mAttack.Value = value; }
	}
	OBDEZA.MFloatParam _mDefence = new OBDEZA.MFloatParam();
	public float mDefence {
		get { return _mDefence.Value; }
		set { _mDefence.Value = value; }
	}
	
	/// <summary>
	/// mReadyRound counts down to the next attack and is refilled from mTotalReadyRound. The
	/// wrapper objects are public as well as reachable through the int properties below.
	/// </summary>
	public OBDEZA.MIntParam _mTotalReadyRound = new OBDEZA.MIntParam();
	public OBDEZA.MIntParam _mReadyRound = new OBDEZA.MIntParam();
	
	public int mTotalReadyRound {
		get { return _mTotalReadyRound.Value; }
		set { _mTotalReadyRound.Value = value; }
	}
	public int mReadyRound {
		get { return _mReadyRound.Value; }
		set { _mReadyRound.Value = value; }
	}
	
	public float widthPortion;//Graphics Width Ratio
	public float heightPortion;//Graphics Height Ratio
	public bool haveEvolution;

	//graphics
	public float width=0.35f;
	/// <summary>
	/// These defaults are replaced by the constructor, which scales widthPortion and heightPortion
	/// by ONE_PORTION_SIZE.
	/// </summary>
	public float height=0.35f;
	
	//abilities
	public EnemyAttribute enemyAttribute;

	EnemyData(int index){}

	/// <summary>
	/// Copies the enemy's stats, so later damage and changes affect only this object. Current HP
	/// starts equal to max HP, and the original element is kept beside the current one.
	/// </summary>
	public EnemyData(int index, Enemy theEnemy, EnemyInstance theExists){
		monsterIndex = index;
		mData = theEnemy;
		mExists = theExists;
		
		float tmpF = theEnemy.HP;
		mMaxHP = tmpF;
		mCurrentHP = tmpF;

		mLevel = theEnemy.level;
		
		//Element
		mOriElement = mElement = theEnemy.attribute;		

		//Attack & Defence
		mAttack = theEnemy.attack;
		mDefence = theEnemy.defense;

		//Round
		mTotalReadyRound = theEnemy.attackDuration;
		
		//first round
		if(theEnemy.steadyAttackDuration) {
			// With a steady duration, the first attack comes after the full countdown.
			mReadyRound = mTotalReadyRound;
		}else {
			// Otherwise the first countdown comes from RandLib.Range with bounds near half the
			// duration and two above it; for an attackDuration of 5 the bounds passed are
			// Ceil(2.5) = 3 and 7.
			mReadyRound = RandLib.Range((int)Mathf.Ceil((float)theEnemy.attackDuration/2), theEnemy.attackDuration+2, 3);
		}

		//Exp & Money
		mExp = 0;
		mMoney = theEnemy.killCoin;
		
		//Loot
		if(theEnemy.lootItem != null){
			lootType = (int)theEnemy.lootItem.type;
			mItem = theEnemy.lootItem.card;
			itemId = theEnemy.lootItem.itemId;
			// Adds to mTreasureMoney instead of replacing it, so a later CalculateLoot call adds
			// its amount on top.
			mTreasureMoney += theEnemy.lootItem.amount;
		}
		
		//Widths
		widthPortion = theEnemy.width;
		heightPortion = theEnemy.height;
		
		//Evolutions
		if(theEnemy.child != null)
			haveEvolution = true;
		
		//for devil girl's body
		if(theEnemy.monsterId == 129){
			// Overrides the height ratio before the sizes below are computed, so height picks it
			// up.
			heightPortion = 3.6f;
		}
		width = ONE_PORTION_SIZE * widthPortion;
		height = ONE_PORTION_SIZE * heightPortion;
	}

	/// <summary>
	/// Applies a loot entry the same way the constructor does. A null loot leaves every loot field
	/// unchanged; a non-null one replaces type, card and item id but adds its amount to
	/// mTreasureMoney.
	/// </summary>
	public void CalculateLoot(Loot lootItem){
		if(lootItem != null){
			lootType = (int)lootItem.type;
			mItem = lootItem.card;
			itemId = lootItem.itemId;
			mTreasureMoney += lootItem.amount;
		}
	}

	/// <summary>
	/// Advances a living enemy by one round. At zero or below, UpdateRoundDisplay runs while the
	/// counter holds 0, then the counter is refilled and Attack is called. For example, total 3 and
	/// ready 1 drops to 0, is shown as 0, resets to 3 and attacks.
	/// </summary>
	public void UpdateRound() {
		if(!mExists.isDead){
			mReadyRound--;
			//round==0 , reset readyRound, do attack
			if(mReadyRound <= 0){

				// Clamps a negative count to 0 before the display call.
				mReadyRound = 0;
				
				mExists.UpdateRoundDisplay();
				
				mReadyRound = mTotalReadyRound;
				
				mExists.Attack();
			}
			//round != 0 , display round number
			else if(mReadyRound > 0) {
				mExists.UpdateRoundDisplay();				
			}
		}
	}
	
	/// <summary>
	/// Any HP at or below zero gives 0, so the ratio is never negative; 250 of 1000 gives 0.25.
	/// </summary>
	public float GetHPRatio(){
		if(mCurrentHP <= 0.0f)
			return 0;
		else
			return mCurrentHP/mMaxHP;
	}

	/// <summary>
	/// Builds a rectangle centred horizontally on the texture, taking each unit of ratio as 85
	/// pixels. The third and fourth values are the size as fractions of the texture, and the first
	/// is 0.5 minus half the width fraction. For widthPortion 2 on a 340-pixel-wide texture the
	/// width fraction is 170/340 = 0.5 and the first value is 0.25.
	/// </summary>
	public Float4 GetUVGamePlay(Texture tex){
		int width = tex.width;
		int height = tex.height;
		return new Float4(0.5f - widthPortion * 85 / width/2, 0, widthPortion * 85 / width, heightPortion * 85 / height);
	}
	/// <summary>
	/// Same calculation as GetUVGamePlay, with the ratios passed in.
	/// </summary>
	public static Float4 GetUV(Texture tex, float widthPortion, float heightPortion) {
		int width = tex.width;
		int height = tex.height;
		return new Float4(0.5f - widthPortion * 85 / width/2, 0, widthPortion * 85 / width, heightPortion * 85 / height);
	}
	/// <summary>
	/// Lines up the current wave's enemies centred across the screen and returns each one's left
	/// edge, scaled by GUILibObject.width. The summed scaled widths set the start at 0.5 minus half
	/// the total, and each enemy starts where the previous ones end. Widths 2 and 4 give 0.234375
	/// and 0.46875, total 0.703125, so the edges are 0.1484375 and 0.3828125. An empty wave returns
	/// an empty array.
	/// </summary>
	public static float[] GetEnemyXPosS(){
		float[] result = new float[Game.runtimeData.currentWave.enemies.Count];
		float enemiesWidth = 0;
		float tmpWidth = 0;
		for(int i = 0; i < result.Length; i++){
			enemiesWidth += Game.runtimeData.currentWave.enemies[i].width*ONE_PORTION_SIZE;
		}
		for(int i = 0; i < result.Length; i++){
			result[i] = (0.5f - enemiesWidth/2 + tmpWidth) * GUILibObject.width;
			tmpWidth += Game.runtimeData.currentWave.enemies[i].width*ONE_PORTION_SIZE;
		}
		return result;
	}
	
}
/// <summary>
/// Plain stat record read through getters. Every constructor starts the level at 1.
/// </summary>
public class MonsterData{
	int mID;
	int mElement;
	int mHP;
	int mAttack;
	int mDefence;	
	int mLv;
	int maxLv;
	int mSize;
	int mActiveSkill;
	int mPassiveSkill;	
	int mRegen;
	string mName;
	Texture2D mFace;
	
	public MonsterData(int id, int element, int HP, int attack, int defence, int maxLevel, int size, int ACID, int PSID) {
		mID = id;
		mElement = element;
		mHP = HP;
		mAttack = attack;
		mDefence = defence;
		mLv = 1;
		maxLv = maxLevel;
		mSize = size;		
		mActiveSkill = ACID;
		mPassiveSkill = PSID;
	}

	/// <summary>
	/// Also sets regen and name, which the shorter constructor leaves at 0 and null.
	/// </summary>
	public MonsterData(int id, int element, int HP, int attack, int defence, int maxLevel, int size, int ACID, int PSID, int regen, string in_Name) {
		mID = id;
		mElement = element;
		mHP = HP;
		mAttack = attack;
		mDefence = defence;
		mLv = 1;
		maxLv = maxLevel;
		mSize = size;		
		mActiveSkill = ACID;
		mPassiveSkill = PSID;
		mRegen = regen;
		mName = in_Name;
	}

	/// <summary>
	/// Copies every field through the getters except level, which restarts at 1.
	/// </summary>
	public MonsterData(MonsterData md){
		mID = md.GetID();
		mElement = md.GetElement();
		mHP = md.GetHP();
		mAttack = md.GetAttack();
		mDefence = md.GetDefence();
		mLv = 1;
		maxLv = md.GetMaxLevel();
		mSize = md.GetSize();		
		mActiveSkill = md.GetActiveSkill();
		mPassiveSkill = md.GetPassiveSkill();
		mRegen = md.GetRegen();
		mName = md.GetName();
	}
	
	public int GetElement(){
		return mElement;
	}
	
	public int GetHP(){
		return mHP;
	}
	
	public int GetAttack(){
		return mAttack;
	}
	
	public int GetDefence(){
		return mDefence;
	}
	
	public int GetLevel(){
		return mLv;
	}	
	
	public int GetMaxLevel(){
		return maxLv;
	}	
	
	public int GetActiveSkill(){
		return mActiveSkill;
	}
	
	public int GetPassiveSkill(){
		return mPassiveSkill;
	}		

	public int GetID(){
		return mID;
	}		
	public int GetSize(){
		return mSize;
	}
	public string GetName(){
		return mName;
	}
	public int GetRegen(){
		return mRegen;
	}
}

/// <summary>
/// HP, heal, element flags and parryRate are static, so every PlayerData shares them and the latest
/// constructor's values replace earlier ones. Team members are kept per instance.
/// </summary>
public class PlayerData{
	public static PartySkill[] partySkills;
	static OBDEZA.MFloatParam _mOriMaxHP = new OBDEZA.MFloatParam();
	public static float mOriMaxHP {
		get { return _mOriMaxHP.Value; }
		set { _mOriMaxHP.Value = value; }
	}
	
	static OBDEZA.MFloatParam _mMaxHP = new OBDEZA.MFloatParam();
	public static float mMaxHP {
		get { return _mMaxHP.Value; }
		set { _mMaxHP.Value = value; }
	}
	
	static OBDEZA.MFloatParam _mCurrentHP = new OBDEZA.MFloatParam();
	public static float mCurrentHP {
		get { return _mCurrentHP.Value; }
		set { _mCurrentHP.Value = value; }
	}
	
	static OBDEZA.MFloatParam _mOriHeal = new OBDEZA.MFloatParam();
	public static float mOriHeal {
		get { return _mOriHeal.Value; }
		set { _mOriHeal.Value = value; }
	}
	
	static OBDEZA.MFloatParam _mHeal = new OBDEZA.MFloatParam();
	public static float mHeal {
		get { return _mHeal.Value; }
		set { _mHeal.Value = value; }
	}
	/// <summary>
	/// Recomputed on each read by summing recover times recover multiplier over
	/// Labyrinth.LevelPlayerMonster. The one-element array only serves as the running total.
	/// </summary>
	public static float mFinalHeal {
		get{
			float[] result = new float[1];
			for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++){
				result[0] += Labyrinth.LevelPlayerMonster[i].mData.mRecover * Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier;
			}
			return result[0];
		}
	}
	
	/// <summary>
	/// Flags which element values appear in the team, indexed by element, so a member element above
	/// 5 would be out of range.
	/// </summary>
	public static bool[] HaveElementMonsters = new bool[6];
	
	Card _mHelperCard;
		
	public PlayerMonsterData[] mTeamMember;
	public PlayerMonsterData mTeamHelper;
	
	public static float parryRate = 0;
	
	/// <summary>
	/// Sums the level's monsters with their HP multipliers applied and refills current HP to the
	/// result, unlike CountPlayerHP, which ignores multipliers.
	/// </summary>
	public static void InitMaxHP(){
		float result = 0;
		for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++){
			result += Labyrinth.LevelPlayerMonster[i].mData.mHP * Labyrinth.LevelPlayerMonster[i].mData.mHPMultiplier;
		}
		mCurrentHP = mMaxHP = result;
	}

	/// <summary>
	/// Keeps current HP at the lower of its old value and the new max: with 800 HP, a new max of
	/// 1200 leaves 800 and a new max of 600 gives 600. While HP is above 0 the bar never drops
	/// below 0.01, and only zero or less shows it empty.
	/// </summary>
	public static void ReInitMaxHP(){
		float tmpHP = mCurrentHP;
		
		InitMaxHP();
		
		if(tmpHP < mCurrentHP)
			mCurrentHP = tmpHP;
		Labyrinth.playerHP_JText.text = (int)mCurrentHP+"/"+(int)mMaxHP;
		
		if(mCurrentHP > 0f)
			Labyrinth.newHPBar.ChangeTo(mCurrentHP/mMaxHP < 0.01f ? 0.01f : mCurrentHP/mMaxHP, 0.4f);
		else
			Labyrinth.newHPBar.ChangeTo(0f, 0.4f);
		
		Labyrinth.CalculateDisplayKiller();
	}

	/// <summary>
	/// _mHelperCard must be set before ReadyTeam, which reads it. HP and heal are summed only after
	/// the team is built.
	/// </summary>
	public PlayerData(Card[] card, Card helperCard, int[] overridePic = null) {
		
		parryRate = 0;
		
		_mHelperCard = helperCard;
		ReadyTeam(card, overridePic);
		
		float tmpF = CountPlayerHP();
		mCurrentHP = tmpF;
		mMaxHP = tmpF;
		mOriMaxHP = tmpF;
		
		tmpF = CountHeal();
		mHeal = tmpF;
		mOriHeal = tmpF;
	}
	
	/// <summary>
	/// Clears the element flags for 1 to 5, then rebuilds the five member slots and the helper.
	/// cards may hold at most five entries, and a null card leaves its slot null. The helper uses
	/// index 5, so a non-null overridePic needs six entries.
	/// </summary>
	public void ReadyTeam(Card[] cards, int[] overridePic = null) {

		for(int i = 1; i < 6; i++)
			HaveElementMonsters[i] = false;
		
		mTeamMember = new PlayerMonsterData[5];

		for(int i = 0; i < cards.Length; i++){
			if(cards[i] != null) {
				mTeamMember[i] = new PlayerMonsterData(i,cards[i], overridePic);
				HaveElementMonsters[mTeamMember[i].mElement] = true;
			}
			else {
				mTeamMember[i] = null;
			}
		}
		
		if(_mHelperCard != null) {
			mTeamHelper = new PlayerMonsterData(5, _mHelperCard, overridePic);
			HaveElementMonsters[mTeamHelper.mElement] = true;
		}
		else {
			mTeamHelper = null;
		}
	}
	
	public PlayerMonsterData GetTeamMember (int index ) {
		
		return mTeamMember[index];
		
	}
	
	public PlayerMonsterData GetTeamHelper() {
		return mTeamHelper;
	}
		
	/// <summary>
	/// Adds the raw HP of non-null slots and the helper. It relies on ReadyTeam having made five
	/// slots.
	/// </summary>
	public float CountPlayerHP() {
		float hP = 0;
		
		for(int i = 0; i < 5; i++){
			if(mTeamMember[i] != null)
				hP += mTeamMember[i].mHP;
		}
		
		if(mTeamHelper != null)
			hP += mTeamHelper.mHP;
		return hP;
	}
	
	public float CountHeal() {
		float heal = 0;
		
		for(int i = 0; i < 5; i++) {
			if(mTeamMember[i] != null)
				heal += mTeamMember[i].mRecover;
		}
		
		if(mTeamHelper != null)
			heal += mTeamHelper.mRecover;
		return heal;
	}
	
	/// <summary>
	/// Checks only the first statusCounter entries of Labyrinth.status.
	/// </summary>
	public static bool HaveStatus(int id){
		for(int i = 0; i < Labyrinth.statusCounter; i++){
			if(Labyrinth.status[i].id == id){
				return true;
			}
		}
		return false;
	}
	public static bool HaveBadStatus(int id){
		for(int i = 0; i < Labyrinth.statusBadCounter; i++){
			if(Labyrinth.statusBad[i].id == id){
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Returns the first active bad status with this id, or null if there is none.
	/// </summary>
	public static PlayerStatus GetBadStatus(int id){
		for(int i = 0; i < Labyrinth.statusBadCounter; i++){
			if(Labyrinth.statusBad[i].id == id){
				return Labyrinth.statusBad[i];
			}
		}
		return null;
	}
}

/// <summary>
/// Battle values for one team slot, built from a Card. Current values start equal to their
/// originals, and the multipliers start at 1.
/// </summary>
public class PlayerMonsterData{
	public int overridePic;
	public Card mData;
	public PlayerMonsterInstance playerMonsterInstance;
	
	public int race;
	public string mName;
	public int id;
	public NormalSkill mActiveSkill;
	public LeaderSkill mPassiveSkill;
	
	public bool skillState;

	//depreciated
	public float mAimPower;
	public float mCurrentPower;

	OBDEZA.MIntParam _mElement = new OBDEZA.MIntParam();
	public int mElement {
		get { return _mElement.Value; }
		set { _mElement.Value = value; }
	}
	
	/// <summary>
	/// Shared by every member and filled by InitActiveSkill2Lv.
	/// </summary>
	public static NormalSkill2Condition[] normalSkill2Condition;
	public NormalSkill secondNormalSkill;
	public ActiveSkill secondActiveSkill;
	public PlayerMonsterInstance[] currentSkillPlayers;
	
	public class NormalSkill2Condition{
		public CombineNormalSkill combineNormalSkill;
		public int minLevel;
		public int[] monsterID;
		public NormalSkill normalSkill;
		public ActiveSkill activeSkill;
		public PlayerMonsterInstance[] currentSkillPlayers;
		public NormalSkill2Condition(CombineNormalSkill combineNormalSkill){
			this.combineNormalSkill = combineNormalSkill;
			// Zero ids are dropped. For a SPECIFIC skill the base monster id is then appended, so
			// that monster must take part too.
			monsterID = combineNormalSkill.typeValue.ToArray();
			monsterID = ArrayLib.removeSpecificElements<int>(monsterID, 0);
			switch(combineNormalSkill.type){
			case CombineNormalSkill.Type.ALL:
				break;
			case CombineNormalSkill.Type.SPECIFIC:
				monsterID = ArrayLib.AddExtraElement<int>(monsterID, combineNormalSkill.baseMonsterId);
				break;
			}			
			
			minLevel = combineNormalSkill.minLevel;
			
			normalSkill = combineNormalSkill.normalSkill;
			// An out-of-range id becomes 0 on the NormalSkill itself and sets bit 128 in
			// RestoreGameplay.errorCode, so the factory lookup below stays inside initActiveSkill.
			if(normalSkill.skillId < 0 || normalSkill.skillId >= ActiveSkill.initActiveSkill.Length){
				normalSkill.skillId = 0;
				RestoreGameplay.errorCode |= 128;
			}			
			activeSkill = ActiveSkill.initActiveSkill[normalSkill.skillId]();
		}
		/// <summary>
		/// Checks presence only, not level or cooldown, matching each required id to a different
		/// party member. Ids {10, 10, 20} against a party with one 10 and one 20 match 2 of 3 and
		/// give false.
		/// </summary>
		public bool MayActivateThisSkill(){
			int result = 0;
			bool[] isEquiped = new bool[Labyrinth.LevelPlayerMonster.Count];
			for(int i = 0 ; i < monsterID.Length; i++){
				for(int j = 0 ; j < Labyrinth.LevelPlayerMonster.Count; j++){
					if(monsterID[i] == Labyrinth.LevelPlayerMonster[j].mData.mData.monsterId && !isEquiped[j]){
						isEquiped[j] = true;
						result++;	
						break;
					}
				}
			}
			if(result >= monsterID.Length)
				return true;
			return false;
		}
		/// <summary>
		/// The given member must match a required id at minLevel or above. Each other id needs a
		/// different member at minLevel or above whose countdown is at or below 0. Each member used
		/// adds (6 - slot)^10 to priority: slot 0 adds 60466176, more than slots 1 to 5 together
		/// (10874275), so a set with slot 0 outranks any set without it.
		/// </summary>
		public bool CanActivateThisSkill(PlayerMonsterInstance playerMonsterInstance, ref int priority){
			bool[] isEquiped = new bool[Labyrinth.LevelPlayerMonster.Count];
			int result = 0;
			
			int baseID = 0;
			
			for(int i = 0 ; i < monsterID.Length; i++){
				if(monsterID[i] == playerMonsterInstance.mData.mData.monsterId && playerMonsterInstance.mData.mData.level >= minLevel){
					int index = Labyrinth.LevelPlayerMonster.IndexOf(playerMonsterInstance);
					isEquiped[index] = true;
					baseID = i;
					
					priority += (int) Mathf.Pow(6-index, 10);
					
					result++;	
					break;
				}
			}
			if(result == 0)
				return false;
			
			// Skips the id the given member already filled.
			for(int i = 0 ; i < monsterID.Length; i++){
				if(i == baseID){
					continue;
				}
				for(int j = 0 ; j < Labyrinth.LevelPlayerMonster.Count; j++){
					if(monsterID[i] == Labyrinth.LevelPlayerMonster[j].mData.mData.monsterId 
						&& Labyrinth.LevelPlayerMonster[j].mData.currentActiveSkillRound <= 0
						&& !isEquiped[j]
						&& Labyrinth.LevelPlayerMonster[j].mData.mData.level >= minLevel){
						
						isEquiped[j] = true;

						priority += (int) Mathf.Pow(6-j, 10);
							
						result++;	
						break;
					}
				}
			}
			
			// The count of true flags equals result, so currentSkillPlayers is filled exactly, in
			// party order.
			if(result >= monsterID.Length){
				
				currentSkillPlayers = new PlayerMonsterInstance[result];
				int i2 = 0;
				for(int i = 0; i < isEquiped.Length;i++){
					if(isEquiped[i]){
						currentSkillPlayers[i2++] = Labyrinth.LevelPlayerMonster[i];
					}
				}
				
				return true;
			}
			return false;
		}
	}

	OBDEZA.MFloatParam _mOriAttack = new OBDEZA.MFloatParam();
	public float mOriAttack {
		get { return _mOriAttack.Value; }
		set { _mOriAttack.Value = value; }
	}
	OBDEZA.MFloatParam _mOriRecover = new OBDEZA.MFloatParam();
	public float mOriRecover {
		get { return _mOriRecover.Value; }
		set { _mOriRecover.Value = value; }
	}
	OBDEZA.MFloatParam _mOriHP = new OBDEZA.MFloatParam();
	public float mOriHP {
		get { return _mOriHP.Value; }
		set { _mOriHP.Value = value; }
	}
	
	OBDEZA.MFloatParam _mHP = new OBDEZA.MFloatParam();
	public float mHP { 
		get { return _mHP.Value; }
		set { _mHP.Value = value; }
	}
	
	OBDEZA.MFloatParam _mAttack = new OBDEZA.MFloatParam();
	public float mAttack { 
		get { return _mAttack.Value; }
		// When a handler is attached, it receives the value by reference and may change it before
		// it is stored. None is attached during the constructor, so mAttack and mOriAttack start
		// equal.
		set { 
			if(alterPlayerAttackEvent != null)
				alterPlayerAttackEvent(ref value, playerMonsterInstance);
			_mAttack.Value = value; 
		}
	}
	
	OBDEZA.MFloatParam _mRecover = new OBDEZA.MFloatParam();
	public float mRecover { 
		get { return _mRecover.Value; }
		set { _mRecover.Value = value; }
	}
	
	OBDEZA.MFloatParam _mRecoverMultiplier = new OBDEZA.MFloatParam();
	public float mRecoverMultiplier { 
		get { return _mRecoverMultiplier.Value; }
		set { _mRecoverMultiplier.Value = value; }
	}
	
	OBDEZA.MFloatParam _mHPMultiplier = new OBDEZA.MFloatParam();
	public float mHPMultiplier { 
		get { return _mHPMultiplier.Value; }
		set { _mHPMultiplier.Value = value; }
	}
	
	public VoidDelegateRefFloatPI alterPlayerAttackEvent;
	
	OBDEZA.MIntParam _totalActiveSkillRound = new OBDEZA.MIntParam();
	public int totalActiveSkillRound{
		get { return _totalActiveSkillRound.Value; }
		set { _totalActiveSkillRound.Value = value; }
	}
	
	OBDEZA.MIntParam _currentActiveSkillRound = new OBDEZA.MIntParam();
	public int currentActiveSkillRound{
		get { return _currentActiveSkillRound.Value; }
		set { _currentActiveSkillRound.Value = value; }
	}
	
	/// <summary>
	/// Keeps the combined skill with the highest priority. On a tie the earlier one stays, since
	/// only a strictly larger value replaces it. pri restarts at 0 for each skill because
	/// CanActivateThisSkill adds to it, and InitActiveSkill2Lv must have run first.
	/// </summary>
	public bool HaveSecondNormalSkillAndSetTheSkill(){
		int index = -1;
		int priority = -1;
		for(int i = 0; i < normalSkill2Condition.Length; i++){
			int pri = 0;
			if(normalSkill2Condition[i].CanActivateThisSkill(playerMonsterInstance, ref pri)){
				if(pri > priority){
					priority = pri;
					index = i;
				}
			}
		}
		if(index != -1){
			secondNormalSkill = normalSkill2Condition[index].normalSkill;
			secondActiveSkill = normalSkill2Condition[index].activeSkill;
			currentSkillPlayers = normalSkill2Condition[index].currentSkillPlayers;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Keeps only database skills that have a normal skill and whose monsters are all in
	/// Labyrinth.LevelPlayerMonster, so the party must be loaded first. Matches are then copied
	/// into an array of exactly count entries.
	/// </summary>
	public static void InitActiveSkill2Lv(){
		CombineNormalSkill[] arr = System.Linq.Enumerable.ToArray(Game.database.combineNormalSkills.Values);
		NormalSkill2Condition[] result = new NormalSkill2Condition[arr.Length];
		
		int count = 0;
		
		for(int i = 0; i < arr.Length;i++){
			if(arr[i].normalSkill == null)
				continue;
			NormalSkill2Condition tmp = new NormalSkill2Condition(arr[i]);
			if(tmp.MayActivateThisSkill())
				result[count++] = tmp;
		}
		
		normalSkill2Condition = new NormalSkill2Condition[count];
		
		System.Array.Copy(result, normalSkill2Condition, count);
	}
	
	/// <summary>
	/// A non-null overridePic must cover index. The skill countdown starts at the full cooldown
	/// rather than 0.
	/// </summary>
	public PlayerMonsterData(int index, Card theCard, int[] overridePic){
		if(overridePic != null){
			this.overridePic = overridePic[index];
		}else
			this.overridePic = 0;
		mData = theCard;
		mName = theCard.name;
		id = theCard.monsterId;
		
		float currentValue = theCard.HP;	
		mHP = currentValue;
		mOriHP = currentValue;
		
		currentValue = mData.attack;
		mAttack = currentValue;
		mOriAttack = currentValue;
		currentValue = mData.recover;
		mRecover = currentValue;
		mOriRecover = currentValue;
		
		currentValue = 1;
		mRecoverMultiplier = currentValue;
		mHPMultiplier = currentValue;
		
		mActiveSkill = mData.normalSkill;
		mPassiveSkill = mData.leaderSkill;
		
		mElement = theCard.attribute;

		currentActiveSkillRound = (totalActiveSkillRound = mData.normalSkill.cooldown);
		
		race = (int)theCard.type;
	}
}

public class SkillLib : MonoBehaviour {
	/// <summary>
	/// Returns 3 for skill id 1 and -1 for any other id.
	/// </summary>
	public static int GetSkillTotalRound (int sID) {
		int rID = -1;
		
		switch(sID) {
			case 1:
			rID = 3;
			break;
			default:
			break;
		}
		return rID;
	}
	
	public static void TakeActiveSkillAction(int sID) {
		switch(sID) {
			case 1:
			break;
		}
	}
	
	public static void TakeLeaderSkillAction(int sID) {
		switch(sID) {
			case 1:
			break;
		}
	}
}

public class AndroidBorder : MonoBehaviour{
	public enum BorderType{
		None,
		Vertical,
		Horizontal,
	}
	
	/// <summary>
	/// Set in Start, so Reset needs Start to have run.
	/// </summary>
	static AndroidBorder _instance;
	public static void Reset(){
		_instance._Reset();
	} 
	Transform borderT;
	Vector3 borderOriPos;
	float oriScreenHeight;
	/// <summary>
	/// After a height change, keeps one world unit per pixel and moves the border up by half the
	/// height gained: from 1280 to 1400 pixels it moves 60. Only the copy held in borderT moves,
	/// and nothing happens when there is no border.
	/// </summary>
	public void _Reset () {
		if(borderT != null){
			camera.orthographicSize = Screen.height / 2f;
			
			borderT.localPosition = new Vector3(borderOriPos.x, borderOriPos.y + (Screen.height - oriScreenHeight)/2f, borderOriPos.z);
		}
	}
	
	public BorderType borderType;
	
	public Transform GetAndroidBorder(){ return borderT; }
	public float GetHeight(){
		return borderT.GetComponent<tk2dBaseSprite>().renderer.bounds.size.y;
	}
	
	void Start(){
		_instance = this;
		//android need to display bigger
		oriScreenHeight = Screen.height;
		// A screen 640 wide and 960 high gives 1.5 and keeps the camera as it is; 720 by 1280
		// gives about 1.78.
		float screenRatio = oriScreenHeight / Screen.width;
		
		if(Mathf.Approximately(screenRatio, 1.5f)){
			return;
		}
		else{
			// Ratios between 1.43 and 1.63, other than 1.5, get the camera change but no border,
			// so borderT stays null.
			Camera cam = camera;
			cam.orthographicSize = Screen.height/2f;
			
			//tk2dSprite
			if(screenRatio < 1.43f){
				// A screen 768 wide and 1024 high gives about 1.33.
				borderType = BorderType.Horizontal;
				
				Object androidBorder = Resources.Load("AndroidBorderV3_Width");
				borderT = ((GameObject)Instantiate(androidBorder)).transform;
				// The 960 factors cancel, giving Screen.height / (2 × sprite height), so each copy
				// is half the screen tall.
				float scale = 960f/borderT.renderer.bounds.size.y * ((float)Screen.height/960f)/2;
				borderT.localScale *= scale;
				borderT.position = transform.position + new Vector3(0, 0, 1);
				borderT.parent = transform;
				
				// Only the first copy's local position is saved; every copy is placed at the same
				// offset of 1 on z.
				borderOriPos = borderT.localPosition;
				
				// The copies are flipped on X, on Y and on both. The two single-axis flips also
				// have their mesh triangles reversed by ModifyMesh.ReverseTriangleFace.
				borderT = ((GameObject)Instantiate(androidBorder)).transform;
				borderT.GetComponent<tk2dSprite>().FlipX = true;
				borderT.localScale *= scale;
				borderT.position = transform.position + new Vector3(0, 0, 1);
				borderT.parent = transform;
				Mesh m = borderT.GetComponent<MeshFilter>().sharedMesh;
				m.triangles = ModifyMesh.ReverseTriangleFace(m.triangles);
				
				borderT = ((GameObject)Instantiate(androidBorder)).transform;
				borderT.GetComponent<tk2dSprite>().FlipY = true;
				borderT.localScale *= scale;
				borderT.position = transform.position + new Vector3(0, 0, 1);
				borderT.parent = transform;
				m = borderT.GetComponent<MeshFilter>().sharedMesh;
				m.triangles = ModifyMesh.ReverseTriangleFace(m.triangles);
				
				borderT = ((GameObject)Instantiate(androidBorder)).transform;
				borderT.GetComponent<tk2dSprite>().FlipY = true;
				borderT.GetComponent<tk2dSprite>().FlipX = true;
				borderT.localScale *= scale;
				borderT.position = transform.position + new Vector3(0, 0, 1);
				borderT.parent = transform;
			}
			else if(screenRatio > 1.63f){
				// Uses the height asset, scaled to Screen.width / (2 × sprite width), as two
				// copies, the second flipped on X.
				borderType = BorderType.Vertical;
				
				Object androidBorder = Resources.Load("AndroidBorderV3_Height");
				borderT = ((GameObject)Instantiate(androidBorder)).transform;
				float scale = 640f/borderT.renderer.bounds.size.x * ((float)Screen.width/640f)/2;
				borderT.localScale *= scale;
				borderT.position = transform.position + new Vector3(0, 0, 1);
				borderT.parent = transform;
				
				borderOriPos = borderT.localPosition;
				
				borderT = ((GameObject)Instantiate(androidBorder)).transform;
				borderT.GetComponent<tk2dSprite>().FlipX = true;
				borderT.localScale *= scale;
				borderT.position = transform.position + new Vector3(0, 0, 1);
				borderT.parent = transform;
				Mesh m = borderT.GetComponent<MeshFilter>().sharedMesh;
				m.triangles = ModifyMesh.ReverseTriangleFace(m.triangles);
			}
		}
	}
}

/// <summary>
/// Fades the background in, scrolls two banners in opposite directions every frame, and after 2.5
/// seconds fades everything to 0 and destroys its own object.
/// </summary>
public class BossBattleAlert : MonoBehaviour {
	public Renderer upperBanner_R;
	public Renderer lowerBanner_R;
	public GameObject backGround_GO;
	public Vector3 bannerTex_Sca = new Vector3(10, 1, 1);
	public float bannerTex_Vel;
	float upperBannerTex_Pos;
	float lowerBannerTex_Pos;
		
	// Use this for initialization
	void Start () {
		float[] values = new float[]{0f, 0.3f};
		backGround_GO.AddComponent<Animate_Alpha>().init(values, 0.5f, CurveMode.linear, 2.5f, AniEndAction.destroyScript, null);
		UpdateBanner();
		
		// Starts the fade-out 2.5 seconds after Start.
		StartCoroutine( WaitForDie(2.5f) );
	}
	
	// Update is called once per frame
	void Update () {
		UpdateBanner();
	}
	
	IEnumerator WaitForDie(float time){
		yield return new WaitForSeconds(time);
		CloseMySelf();
	}
	
	void UpdateBanner(){
		// The upper offset grows and the lower shrinks by bannerTex_Vel per second, whatever the
		// frame rate.
		float vel = bannerTex_Vel * Time.deltaTime;
		upperBannerTex_Pos += vel;
		lowerBannerTex_Pos -= vel;
		
		// Reading material gives each renderer its own material instance, so each matrix affects
		// only its own banner.
		upperBanner_R.material.SetMatrix("_theMatrix", MathLib.GetSTMatrix(bannerTex_Sca, new Vector3(upperBannerTex_Pos, 0, 0)));
		lowerBanner_R.material.SetMatrix("_theMatrix", MathLib.GetSTMatrix(bannerTex_Sca, new Vector3(lowerBannerTex_Pos, 0, 0)));
	}
	
	void CloseMySelf(){
		// Sets alpha to 0.3 first, so the fade-out starts from the alert's full value wherever the
		// fade-in had reached.
		Color c = backGround_GO.renderer.material.color;
		c.a = 0.3f;
		backGround_GO.renderer.material.color = c;
		
		upperBanner_R.gameObject.AddComponent<AnimateOnce_Alpha>().init(0, 0.5f, AniEndAction.destroyScript, null);
		lowerBanner_R.gameObject.AddComponent<AnimateOnce_Alpha>().init(0, 0.5f, AniEndAction.destroyScript, null);
		// Only the background's fade has a callback; when it ends, EndAlert destroys this
		// GameObject.
		backGround_GO.AddComponent<AnimateOnce_Alpha>().init(0, 0.5f, AniEndAction.destroyScript, EndAlert);
	}
	
	void EndAlert(Transform t){
		Destroy(gameObject);
	}
}
