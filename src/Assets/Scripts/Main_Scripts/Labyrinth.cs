/*
 * Runs one floor of a gem-matching battle: it builds the player's team and HP display, spawns each
 * wave of enemies and drives the round loop until the floor is won or lost. Matched gems reach
 * EatGem, which sends magic balls that charge team members. ProcessPlayerRound then fires attacks,
 * waits until AttackingBall is empty, ticks statuses, drains the queued enemy attacks and returns
 * control to Puzzle through EndEnemyRound. Nearly all state is static and shared with enemies,
 * skills and RestoreGameplay, and counters such as blockEndWholeRoundCounter act as cross-object
 * holds that pause this flow. Targeting subtracts predicted damage from each enemy's predictHP, so
 * later attackers in the same round skip enemies already predicted dead. Waves advance through
 * EndBattleZone and NextBattleZone, and GameOver or Victory sets RestoreGameplay.gameState, which
 * decides how a restored session resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using OBDEZA;

using UnityEngine;


public class Labyrinth : MonoBehaviour
{
	/// <summary>
	/// When set, EatGem turns on fullCharge for any element 0-5 that was not already fully charged
	/// and marks it virtual, so members of that element hit every enemy this round. MyStart clears
	/// it.
	/// </summary>
	public static bool forceAttackAllEnemy;
	/// <summary>
	/// While above zero, PerformPlayerAttack holds at its start, disables every team component and
	/// polls every 0.05 s. The components are re-enabled once the counter reaches zero.
	/// </summary>
	public static int blockPerformPlayerAttackCounter;
	public static int blockHealCounter;

	/// <summary>
	/// Backing store for lv2GemComboFactor, the bonus that each level-2 gem adds to gem power in
	/// EatGem and EatGem2. MyStart resets it to 0.15.
	/// </summary>
	private static MFloatParam _lv2GemComboFactor = new MFloatParam();
	public static float lv2GemComboFactor {
		get { return _lv2GemComboFactor.Value; }
		set { _lv2GemComboFactor.Value = value; }
	}

	/// <summary>
	/// True from EnterBattleZone until the wave-end check clears it. CheckEndBattleZone needs it
	/// set, so clearing it first keeps the end-of-wave path from starting again while it is
	/// running.
	/// </summary>
	public static bool	isDuringBattlePhase;
	/// <summary>
	/// Set by EndBattleZone when a wave is cleared while gameState is 2. After a successful retry,
	/// CheckEndBattleZoneFromRetry reads it and starts the next wave.
	/// </summary>
	public static bool moveToNextWaveAfterRetry;
	/// <summary>
	/// PerformEnemyAttack waits this many seconds before enemies update when the value is above
	/// -0.1, so the default -1 means no wait.
	/// </summary>
	public static float waitToPerformEnemyAttackTime = -1f;
	/// <summary>
	/// Extra multiplier applied in EatGem to the heal sent by gems whose element equals
	/// Element.elementAlsoActAsHeart or elementAlsoActAsHeart2.
	/// </summary>
	public static float alsoActAsHeartIncreasePercent;
	/// <summary>
	/// EndEnemyRound will not hand back to Puzzle while this is above zero. DamageAllEnemy and
	/// DamageSingleEnemy raise it when they hit during a puzzle round, and checkIfHaveEnemyDie
	/// lowers it.
	/// </summary>
	public static int blockEndWholeRoundCounter;
	/// <summary>
	/// Built in SetTeam from the skill tables. Either one is null when its skill id is out of
	/// range, and the helper's is also null when no helper is selected or the helper's anonymous
	/// value is not 0 or 2.
	/// </summary>
	public static PassiveSkill2 leaderPassiveSkill, helperPassiveSkill;

	static GamePlay gamePlay;

	public static PlayerData mPlayer;
	private PlayerData mHelper;
	private Card _mHelperCard;
	public Material Glow_Mat;
	private Vector3 oTunPos;

	/// <summary>
	/// Indexed by element 0-5. A true entry makes that element's members attack every enemy this
	/// round. isVirtualFullCharge marks charges that came from forceAttackAllEnemy rather than from
	/// the match. ResetLab and EndPlayerRound clear both arrays.
	/// </summary>
	public static bool[] fullCharge = new bool[6];
	public static bool[] isVirtualFullCharge = new bool[6];

	/// <summary>
	/// Team members in slot order with the helper appended last. SetTeam sets each member's
	/// arrayIndex to its position in this list.
	/// </summary>
	public static List<PlayerMonsterInstance> LevelPlayerMonster = new List<PlayerMonsterInstance>();
	/// <summary>
	/// The first occupied team slot. playerHelper is the last list entry, which is the leader as
	/// well when there is no helper.
	/// </summary>
	public static PlayerMonsterInstance playerLeader;
	public static PlayerMonsterInstance playerHelper;


	// Enemy Battle Zone
	public static List<EnemyInstance> BattleZoneEnemy = new List<EnemyInstance>();
	/// <summary>
	/// Count of the current wave's enemies, set when FormEnemy builds the wave and lowered by
	/// EnemyDie. BattleZoneEnemy above holds the live instances, drawn from enemyInstanceBank in
	/// order and removed one by one by EnemyDie.
	/// </summary>
	public static int totalBattleZoneEnemy;


	//Magic Ball Attack To Enemy
	static List<EnemyInstance> EnemyAttackQueue = new List<EnemyInstance>();
	/// <summary>
	/// Player attack balls still in flight. PerformPlayerAttack does not end the player round until
	/// this list is empty, and MagicBallHit removes each ball as it lands. EnemyAttackQueue above
	/// is filled by EnemyAttack and drained front first by PerformEnemyAttack.
	/// </summary>
	static List<MagicBall> AttackingBall = new List<MagicBall>();
	/// <summary>
	/// Balls fired at the player by EnemyStartAttack. They are kept in a separate list from
	/// AttackingBall, so they do not hold up the end of the player round.
	/// </summary>
	public static List<MagicBall> AttackedBall = new List<MagicBall>();
	public GameObject demoBall;

	//PlayerShow
	public static Vector3 HPBarVirtualPos;
	public static JText playerHP_JText;
	public static Animate_Color playerHP_JText_Ani;
	public ParticleSystem HPRecoverEffect,HPRecoverEffect1,HPRecoverEffect2;
	static int changingHP = 0;
	/// <summary>
	/// Reset when MyStart runs the first wave's setup; changingHP is not otherwise touched in this
	/// class.
	/// </summary>
	Transform changinhHPT;

	public static PlayerGetDamageDisplay playerDamageDisplayHandler;
	public static PlayerGetHealDisplay playerHealingDisplayHandler;

	/// <summary>
	/// Number of waves on the floor. currentBattleZoneIndex is raised by NextBattleZone before each
	/// wave, so it equals totalBattleZone exactly on the last (boss) wave.
	/// </summary>
	public static int totalBattleZone;
	private static MIntParam _currentBattleZoneIndex = new MIntParam();
	public static int currentBattleZoneIndex {
		get { return _currentBattleZoneIndex.Value; }
		set { _currentBattleZoneIndex.Value = value; }
	}


//EnemyHPBar
	private static int aimDemoDamage;
	private static int currentDamage;
	private static bool counting;

//Shock
	public static int shakeHP = 0;
	public GameObject bossBattleAlert_Prefab;
	/// <summary>
	/// Rest position of the HP bar group, captured in MyStart. Shakes offset the bar from it and
	/// put it back here. shakeHP above is the step counter of PerformShakeHP and is reset to zero
	/// so that a new shake runs its full 20 steps. HPBarVirtualPos starts equal to this and is the
	/// point that enemy attack balls fly to.
	/// </summary>
	public static Vector3 oHPBarPos;

	public Transform effect_T;
	public GameObject warning_Prefab;
	public Transform GameOverT;

	public static bool delayPlayerAttack;
	/// <summary>
	/// Raised while PerformEnemyAppear runs and lowered when it ends, so a nonzero value marks
	/// enemies as still appearing. MyStart resets it.
	/// </summary>
	public static int canUseSkill = 0;


	/// <summary>
	/// Length in seconds of one flashFactor cycle. _UpdateFlashFactor wraps timeFactor into this
	/// range and stores the 0-1 fraction in flashFactor, which UpdateRoundTextColor uses.
	/// </summary>
	private float totalTime = 1.25f;
	public float timeFactor;
	public bool timePause;
	public static float flashFactor;

	private int[] cutInMonsterID ={4,8,12,16,20,355,356,357,358,359,360,361,362,363,364,365,366,367,368,369,370,371,372,373,374,375,376,377,378};

	/// <summary>
	/// Returns the array itself rather than a copy, so a caller that writes into it changes this
	/// component's list.
	/// </summary>
	public int[] GetCutInMonsterID()
	{
		return cutInMonsterID;
	}

	/// <summary>
	/// Set when any member attacks in PerformPlayerAttack, and cleared at the start of
	/// ProcessEnemyRound.
	/// </summary>
	public static bool haveAttacked;
	/// <summary>
	/// ProcessEnemyRound polls every 0.05 s until this is zero before leaving the player round.
	/// </summary>
	public static int blockEndPlayerRoundCounter;



	//Menu
	public static Transform menuT,moneyIconT,treasureIconT;
	public static Collider menuC;
	public static Vector3 moneyIconPos,cardItemFinalPos;
	
	
	

	/// <summary>
	/// Eight reusable enemy objects created in MyStart. Each wave takes the first N in order, so
	/// ReadyEnemyInstance can seat at most eight enemies.
	/// </summary>
	public static EnemyInstance[] enemyInstanceBank = new EnemyInstance[8];

	/// <summary>
	/// Target total for the money counter. currentMoney is the value on display and is counted up
	/// toward it by _UpdateMoney.
	/// </summary>
	public static int totalGotMoney = 0;
	public static int totalGotItem = 0;
	public static JText money_JText,itemAmount_JText;

	public GameObject card_Prefab;
	public static float currentMoney = 0;
	private static float moneyIncreaseRate;
	/// <summary>
	/// Items dropped this wave. ClearItem picks up each one at the end of the wave. item_T holds
	/// their transforms in the same order.
	/// </summary>
	public static List<GameObject> itemArray = new List<GameObject>();
	public static List<Transform> item_T = new List<Transform>();
	public static int itemCreateCount = 0;
	
	/// <summary>
	/// Current item
	/// </summary>
	private Transform itemToPick;
	
	/// <summary>
	/// Current picking item's script
	/// </summary>
	private CardController itemHandler;
	
	
	public static Labyrinth instance;


	/// <summary>
	/// Tap target for each enemy, indexed by monster index and parented under the enemy's face
	/// picture. AddTarget and UnlockTarget place target marks at these positions.
	/// </summary>
	public static Transform[] enemyButtonT = new Transform[8];

	//NumSelectedTarget
	public static Transform[] targetMarkT = new Transform[1];
	/// <summary>
	/// The target-lock arrays have room for one entry, and AddTarget refuses to add past one, so
	/// numSelectedTarget is 0 or 1.
	/// </summary>
	public static GameObject[]	targetMarkGO = new GameObject[1];
	public static EnemyInstance[]	allSelectedTargets = new EnemyInstance[1];
	public static int				numSelectedTarget;
	/// <summary>
	/// Text renderer under the first target mark. It is hidden when exactly one target is locked.
	/// </summary>
	public static Renderer			firstTargetTextR;
	
	/// <summary>
	/// True between a press on an enemy and the next global mouse up. While it is set, dragging
	/// over another enemy adds that enemy as a target.
	/// </summary>
	public static bool				haveEnemyButtonDown;

	//NumEnemyLeft
	static float currentEnemyStartPos;
	/// <summary>
	/// Layout cursors for the enemy row. totalEnemyWidth is the sum of the enemy widths, and
	/// currentEnemyStartPos begins at 0.5 minus half that sum and advances by each width, which
	/// centres the row.
	/// </summary>
	static float totalEnemyWidth;

	//Status
	public static PlayerStatus[] status = new PlayerStatus[4];
	/// <summary>
	/// status holds up to four positive player statuses, and statusCounter slots are in use. The
	/// status, icon, turn-count text and StatusMono arrays share one index and are kept packed from
	/// slot 0.
	/// </summary>
	public static GameObject[] _statusIconGO = new GameObject[4];
	static Transform[] _statusIconT = new Transform[4];
	static StatusMono[] _statusMono = new StatusMono[4];
	static Icon[] statusIconKIcon = new Icon[4];
	
	static Vector3[] _statusIconOriPos = new Vector3[4];
	JText[] _statusTurnLeftText = new JText[4];
	public static int statusCounter = 0;
	/// <summary>
	/// Four-slot layout for negative statuses, matching the positive one except that its icons are
	/// textured quads switched by mesh UVs.
	/// </summary>
	public static PlayerStatus[] statusBad = new PlayerStatus[4];
	static GameObject[] _statusBadIconGO = new GameObject[4];
	static Transform[] _statusBadIconT = new Transform[4];
	static StatusMono[] _statusBadMono = new StatusMono[4];
	
	
	static Mesh[] _statusBadIconMesh = new Mesh[4];
	static Vector3[] _statusBadIconOriPos = new Vector3[4];
	JText[] _statusBadTurnLeftText = new JText[4];
	
	public static int statusBadCounter = 0;
	
	
	/// <summary>
	/// Reset to zero each time EnterBattleZone starts a wave.
	/// </summary>
	public static int dieMonsterCount;
	
	
	// new character
	public static GamePlayBar newHPBar;
	/// <summary>
	/// After ReadyPlayer's first run this is the centred parent of the HP bar, not the bar itself,
	/// so moving or shaking it moves the whole group. newHPBar above is the bar component.
	/// </summary>
	public static Transform newHPBarT;

	/// <summary>
	/// Returns the first locked target whose predictHP is still positive. Otherwise it falls back
	/// to slot 0, which is null when nothing is locked, so callers test null to mean no lock. A
	/// locked target that is predicted dead is still returned, and GetLockedAttackTarget then picks
	/// a new one.
	/// </summary>
	public static EnemyInstance currentSelectedTarget
	{
		get
		{
			for (int i=0; i<numSelectedTarget; i++)
			{
				if (allSelectedTargets[i].predictHP > 0)
				{
					return allSelectedTargets[i];
				}
			}
			return allSelectedTargets[0];
		}
	}

	/// <summary>
	/// Builds the HUD that lives under gameObjectDisableEachGameT: menu button, money and treasure
	/// icons with their counters, and the damage and heal popups. It leaves the component disabled
	/// until MyStart.
	/// </summary>
	public void Awake()
	{
		RestoreGameplay.gameObjectDisableEachGameT = new GameObject().transform;
		
		GUILibObject.currentGUILayer = -1;
		
		// The menu icon is anchored at its upper-right corner and placed at the screen width, so
		// it sits in the top-right corner one step in front of the text layer.
		menuT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON077, IconAnchor.UpperRight).transform;
		menuT.position = new Vector3(GUILibObject.width,0,GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1);
		
		// addButtonM creates a tap area over the icon. The renderer it generates is destroyed
		// right after, so only the collider kept in menuC remains.
		GUILib.addButtonM(1-0.204483f,0,0.204483f,1f/16,MaterialLib.gamePlayMat,CallMenuFunction,null,null);
		Destroy(CreateRect.tmpR);
		menuC = GUILibObject.tmpT.collider;
		GUILibObject.tmpT.parent = RestoreGameplay.gameObjectDisableEachGameT;
		
		gamePlay = GamePlay.getInstance();
		instance = this;
		
		EnemyInstance.HPBarY		= 0.28244f;
		// Disabled here; MyStart turns the component on after setup.
		enabled						= false;

		gameObject.AddComponent<RotateMaskedShader>().Init(MaterialLib.instance.canUseActiveSkillIndicator_Mat);

		moneyIconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT,IconIndex.ICON076,IconAnchor.MiddleCenter).SetPresetScale(IconPresetScaleType.GAMEPLAY_UI_CORNER).transform;
		moneyIconT.position = new Vector3(0.5696335f,-0.1139655f,GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1);
		moneyIconPos = new Vector3(0.5696335f,-0.1139655f,GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1);
		
		treasureIconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT,IconIndex.ICON075,IconAnchor.MiddleCenter).SetPresetScale(IconPresetScaleType.GAMEPLAY_UI_CORNER).transform;
		treasureIconT.position = new Vector3(0.1261279f,-0.112112f,GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1);
		
		cardItemFinalPos = new Vector3(0.1261279f,-0.112112f,GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1);
		
		GUILibObject.currentGUILayer = -1;
		ModifyMesh.FlipHorizontal(CreateRect.tmpMesh);
		// The counter texts are added inside GUILib layer -1 and that layer is closed afterwards
		// by endGUILayer.
		GUILib.addJText( 0.18503125f,0.007f,0.35f, 0.025f,"0",(0.025f),TextAnchor.MiddleLeft);

		money_JText = GUILibObject.tmpJText;
		money_JText.fixedColor = 4;
		money_JText.text = totalGotMoney+string.Empty;
		money_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
		
		
		GUILib.addJText( 0.073f,0.007f,0.14f, 0.025f,"0",(0.025f),TextAnchor.MiddleLeft);
		itemAmount_JText = GUILibObject.tmpJText;
		itemAmount_JText.text = totalGotItem+string.Empty;
		itemAmount_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
		
		money_JText.myT.parent = RestoreGameplay.gameObjectDisableEachGameT;
		itemAmount_JText.myT.parent = RestoreGameplay.gameObjectDisableEachGameT;
		
		
		GUILib.endGUILayer();
		
		// Two clones of the shared JText prefab get the damage and heal display components.
		// fixedColor selects their palette entries, 2 for damage and 3 for heal.
		JText jt = (JText)Instantiate(GUILibObject.jTextPrefab);
		jt.fixedColor = 2;
		jt.letterHalfHeight = 0.1f;
		playerDamageDisplayHandler = jt.gameObject.AddComponent<PlayerGetDamageDisplay>();
		playerDamageDisplayHandler.myText.textAnchor = TextAnchor.MiddleCenter;
		
		jt = (JText)Instantiate(GUILibObject.jTextPrefab);
		jt.letterHalfHeight = 0.1f;
		jt.fixedColor = 3;
		playerHealingDisplayHandler = jt.gameObject.AddComponent<PlayerGetHealDisplay>();
		playerHealingDisplayHandler.myText.textAnchor = TextAnchor.MiddleCenter;
		
	}
	/// <summary>
	/// Must run after Awake. It fills the enemy bank and a pool of 48 damage labels, resets the
	/// per-run static counters, loads the floor's terrain and builds the team through ReadyPlayer.
	/// Only then does it read newHPBarT, which ReadyPlayer creates on the first run.
	/// </summary>
	public void MyStart()
	{
		EnemyInstance.mLab = instance;
		// The eight bank entries are created once per run and reused by every wave.
		for (int i=0; i<8; i++)
		{
			enemyInstanceBank[i] = new GameObject().AddComponent<EnemyInstance>();
			enemyInstanceBank[i].FirstInit();
		}
		
		// 48 damage labels shared by all enemies, created hidden and parented to the per-game
		// destroy root.
		EnemyInstance.enemyDamageText = new JText[48];
		EnemyInstance.enemyDamageTextScaleAni = new AnimateEnemyDamage[48];
		for (int i=0; i<48; i++)
		{
			GUILib.addJText(0,0,1,1,"0",0.025f,TextAnchor.MiddleCenter);
			EnemyInstance.enemyDamageText[i] = GUILibObject.tmpJText;
			GUILibObject.tmpT.parent = RestoreGameplay.gameObjectDestoryEachGameT;
			EnemyInstance.enemyDamageText[i].myR.enabled = false;
			EnemyInstance.enemyDamageTextScaleAni[i] = EnemyInstance.enemyDamageText[i].myGO.AddComponent<AnimateEnemyDamage>();
			EnemyInstance.enemyDamageTextScaleAni[i].Init();
		}
		
		
		
		// These statics outlive the scene, so each run sets them back to their starting values
		// here.
		Puzzle.comboDamageMultiplier		= 0.25f;
		Puzzle.comboTextCounter				= 0;
		lv2GemComboFactor					= 0.15f;
		Labyrinth.blockEndWholeRoundCounter = 0;
		Labyrinth.blockHealCounter			= 0;
		Labyrinth.blockPerformPlayerAttackCounter  = 0;
		forceAttackAllEnemy					= false;
		canUseSkill							= 0;
		itemAmount_JText.text				= "0";
		money_JText.text					= "0";
		enabled								= true;
		isDuringBattlePhase					= false;
		moveToNextWaveAfterRetry			= false;

		// Hooks flashFactor to the per-frame update event so that the round-count flashing has a
		// running clock.
		UpdateControl.myEvent				+= _UpdateFlashFactor;

		InitEltatorPart();

		AudioController.bgm.Play(Game.runtimeData.currentFloor.battleMusic);
		// The terrain prefab is chosen by the stage's scene. A scene not listed here loads no
		// prefab.
		switch (Game.runtimeData.currentStage.scene)
		{
			case Stage.Scene.DUNGEON:
				Instantiate(Resources.Load("Dungeon150"));
				break;
	
			case Stage.Scene.WATER:
				Instantiate(Resources.Load("WaterTerrain"));
				break;
				
			case Stage.Scene.EARTH:
				Instantiate(Resources.Load("GrassTerrain"));
				break;
	
			case Stage.Scene.DARK:
				Instantiate(Resources.Load("DarkTerrain"));
				break;
	
			case Stage.Scene.LIGHT:
				Instantiate(Resources.Load("LightTerrain"));
				break;
				
			case Stage.Scene.FIRE:
				Instantiate(Resources.Load("FireTerrain"));
				break;
				
			case Stage.Scene.TOWER:
				Instantiate(Resources.Load("TowerTerrain"));
				break;
				
			case Stage.Scene.GREEK:
				Instantiate(Resources.Load("GreekTerrain"));
				break;
				
			case Stage.Scene.BDUCK:
				Instantiate(Resources.Load("B_DuckTerrain"));
				break;
		}
		MyTerrain.instance.Create();
			ResetLab();
			Card[] overrideCard = null;
			int[] overridePic = null;
			// LoadOverrideData may fill the two arrays. When they stay null, ReadyPlayer falls
			// back to the user's current team.
			RestoreGameplay.LoadOverrideData(ref overrideCard, ref overridePic);
			ReadyPlayer(overrideCard, overridePic);
		
		// Read after ReadyPlayer so that this captures the centred parent's position, which the
		// shake and the enemy balls use as their reference.
		oHPBarPos			= newHPBarT.position;
		HPBarVirtualPos		= oHPBarPos;

		if(HPRecoverEffect){
			HpRecoverEffectStop ();
		}
		// The first wave goes through the same NextBattleZone path as later waves, which raises
		// currentBattleZoneIndex from the value ResetLab loaded.
		StartCoroutine(NextBattleZone(0));
		
		DummyValue.updateDummyValue();
	}
	/// <summary>
	/// Clears every full-charge flag, reads the floor's wave count and resumes at the runtime wave
	/// index, which can be past zero when a saved game is restored. It then resets the item and
	/// money state.
	/// </summary>
	private void ResetLab()
	{
		for (int i=0; i<fullCharge.Length; i++)
		{
			fullCharge[i] = false;
			isVirtualFullCharge[i] = false;
		}
		
		totalBattleZone = Game.runtimeData.currentFloor.waves.Count;
		currentBattleZoneIndex = Game.runtimeData.currentWaveIndex;
		
		InitItem();
	}
	/// <param name="overrideTeamCardsExcludeHelper">Card to override Game.runtimeData.user.currentTeam if not null</param>
	public void ReadyPlayer(Card[] overrideTeamCardsExcludeHelper = null, int[] overridePic = null)
	{
		
		// Covers four cases: override cards or the current team, each with or without a selected
		// helper. overridePic is only forwarded when a helper is selected.
		if (overrideTeamCardsExcludeHelper == null) {
			if (Game.runtimeData.currentSelectedHelper != null) {
				mPlayer = new PlayerData(Game.runtimeData.user.currentTeam.cards.Values.ToArray(), Game.runtimeData.currentSelectedHelper.helperCard);
			} else {
				mPlayer = new PlayerData(Game.runtimeData.user.currentTeam.cards.Values.ToArray(), null);
			}
		} else {
			if (Game.runtimeData.currentSelectedHelper != null) {
					mPlayer = new PlayerData (overrideTeamCardsExcludeHelper, Game.runtimeData.currentSelectedHelper.helperCard,overridePic);
			} else {
					mPlayer = new PlayerData (overrideTeamCardsExcludeHelper, null);
			}
		}
		
		// SetTeam runs first because it activates skills and calls PlayerData.InitMaxHP, so the HP
		// values drawn below already include them.
		SetTeam();
		// On the first run the HP bar and HP text are created. On later runs they already exist
		// and are only refreshed.
		if (RestoreGameplay.isFirstTime)
		{
			GUILib.startGUILayer(-12);
			GUILibObject.currentGUILayer = 1;

			GameObject go = (GameObject)Instantiate(AssetBank.playerHPBarGO);
			newHPBarT = go.transform;
			newHPBarT.localScale = new Vector3(0.00625f,0.00625f,0.00625f);
			
			newHPBarT.parent = RestoreGameplay.gameObjectDisableEachGameT;
			
			newHPBar = go.GetComponent<GamePlayBar>();
			
			
			newHPBar.Setup(new Rect(24,10,551,22),new Vector2(600,42));
			newHPBarT.position = new Vector3(0.214f,-2.440314f,GUILib.getLayerZPos(GUIDepthLayer.logonTarget));
			
			
			newHPBar.ChangeToInstantly(1);
			
			
			// Puts the bar under a new object at the horizontal screen centre, then points
			// newHPBarT at that parent so that later moves act on the group.
			GameObject goTemp = new GameObject();
			goTemp.transform.position = new Vector3(0.5f*GUILibObject.width,newHPBarT.position.y,newHPBarT.position.z);
			newHPBarT.parent = goTemp.transform;
			newHPBarT = newHPBarT.parent;
			goTemp.transform.parent = RestoreGameplay.gameObjectDisableEachGameT;
			
			GUILibObject.currentGUILayer = -1;
			GUILib.addJText(0,0.41944f,0.92f,0.026f,"0",-1,TextAnchor.UpperRight);
			playerHP_JText = GUILibObject.tmpJText;
			playerHP_JText.maxLength = 17;
			playerHP_JText.text = (int)PlayerData.mCurrentHP+"/"+(int)PlayerData.mMaxHP;
			
			playerHP_JText_Ani = playerHP_JText.myGO.AddComponent<Animate_Color>();
			playerHP_JText_Ani.aniEndAction = AniEndAction.disableScript;
			
			playerHP_JText.fixedColor = 6;
			playerHP_JText.myT.parent = RestoreGameplay.gameObjectDisableEachGameT;
			
			GUILib.endGUILayer();
		}
		else
		{
			playerHP_JText.text = (int)PlayerData.mCurrentHP+"/"+(int)PlayerData.mMaxHP;
			newHPBar.ChangeToInstantly(PlayerData.mCurrentHP/PlayerData.mMaxHP);
		}
		
		// At or below 20% of max HP the text pulses white, red, white with no loop limit; above
		// that the pulse stops and the text turns white. Example: max 1000 and current 200 gives
		// 200 > 200 false, so the text pulses.
		if (PlayerData.mCurrentHP > PlayerData.mMaxHP*0.2f)
		{
			playerHP_JText_Ani.endBehaviour();
			playerHP_JText.myR.material.color = new Color(1,1,1,1);
		}
		else
		{
			Color[] c = new Color[3];
			c[0] = new Color(1,1,1,1);
			c[1] = new Color(1,0.3f,0.3f,1);
			c[2] = new Color(1,1,1,1);
			playerHP_JText_Ani.init(c, 0.5f, CurveMode.linear, -1, AniEndAction.disableScript, null);
		}
	}
	/// <summary>
	/// Adds a PlayerMonsterInstance for each occupied team slot 0-4 and then for the helper at slot
	/// 5. memberIndex accumulates the value each Init returns and is passed to the next member.
	/// </summary>
	public void SetTeam()
	{
		PlayerMonsterInstance.gamePlay = gamePlay;
		
		int memberIndex = 0;
		for (int i = 0; i < 5; i++)
		{
			if (mPlayer.GetTeamMember(i) != null)
			{
				PlayerMonsterInstance pmi = gameObject.AddComponent<PlayerMonsterInstance>();
				memberIndex += pmi.Init(mPlayer.GetTeamMember(i), i, memberIndex);
				LevelPlayerMonster.Add(pmi);
			}
		}

        // The first occupied slot becomes the leader, so the team needs at least one member.
        playerLeader = LevelPlayerMonster[0];

        if (mPlayer.mTeamHelper != null)
        {
            PlayerMonsterInstance pmi = gameObject.AddComponent<PlayerMonsterInstance>();
            memberIndex += pmi.Init(mPlayer.mTeamHelper, 5, memberIndex);
            LevelPlayerMonster.Add(pmi);
        }

        // Taken from the end of the list, which makes it the leader again when there is no helper.
        playerHelper = LevelPlayerMonster[LevelPlayerMonster.Count - 1];
		
		
		for (int i=0; i<LevelPlayerMonster.Count; i++)
		{
			// Keeps arrayIndex equal to the list position; PerformPlayerAttack indexes the
			// per-slot attack statistics by this position.
			LevelPlayerMonster[i].arrayIndex = i;
		}
		

		PlayerMonsterData.InitActiveSkill2Lv();

		// passive
		// setup leader passive
        if (playerLeader.mData.mPassiveSkill.skillId < PassiveSkill2.initPassiveSkill.Length)
        {
            leaderPassiveSkill = PassiveSkill2.initPassiveSkill[playerLeader.mData.mPassiveSkill.skillId]();
        }
        else 
        {
            // errorCode collects problems as separate bits: 64 for a passive id, 128 for an active
            // id and 32 for a party skill.
            RestoreGameplay.errorCode |= 64;
            leaderPassiveSkill = null;
        }

        // setup helper passive
        if (Game.runtimeData.currentSelectedHelper != null
            && (Game.runtimeData.currentSelectedHelper.anonymous == 0 || Game.runtimeData.currentSelectedHelper.anonymous == 2))
        {
            // The helper's id gets the same range check, and a failure sets the same error bit.
            if (playerHelper.mData.mPassiveSkill.skillId < PassiveSkill2.initPassiveSkill.Length)
            {
                helperPassiveSkill = PassiveSkill2.initPassiveSkill[playerHelper.mData.mPassiveSkill.skillId]();
            }
            else 
            {
                RestoreGameplay.errorCode |= 64;
                helperPassiveSkill = null;
            }
        }
        else
        {
            helperPassiveSkill = null;
        }


        // active
        for (int i = 0; i < LevelPlayerMonster.Count; i++)
        {
            // An out-of-range active skill id is rewritten to 0 and bit 128 is set, so every
            // member still gets an active skill object from the table.
            if (LevelPlayerMonster[i].mData.mActiveSkill.skillId < 0 || LevelPlayerMonster[i].mData.mActiveSkill.skillId >= ActiveSkill.initActiveSkill.Length)
            {
                LevelPlayerMonster[i].mData.mActiveSkill.skillId = 0;
                RestoreGameplay.errorCode |= 128;
            }

            LevelPlayerMonster[i].activeSkill = ActiveSkill.initActiveSkill[LevelPlayerMonster[i].mData.mActiveSkill.skillId]();

		    // create cost sign for OnOffActiveSkill (passive)
		    if (LevelPlayerMonster[i].activeSkill.activeSkillType == 1)
		    {
			    ((OnOffActiveSkill)LevelPlayerMonster[i].activeSkill).CreateIcon(LevelPlayerMonster[i]);
		    }
        }


        // party
        List<TeamSkill> tTeamSkills = Game.runtimeData.currentTeamSkills;
        PlayerData.partySkills = new PartySkill[tTeamSkills.Count];
        for (int i = 0; i < tTeamSkills.Count; ++i)
        {
            // Valid party skill types run from 1 to the table length minus 1. Type 0 or anything
            // out of range leaves that slot of partySkills null and sets bit 32.
            if ((int)tTeamSkills[i].skillType > 0 && (int)tTeamSkills[i].skillType < PartySkill.initPartySkill.Length)
            {
                PlayerData.partySkills[i] = PartySkill.initPartySkill[(int)tTeamSkills[i].skillType]();
			    PlayerData.partySkills[i].Activate(tTeamSkills[i].validCount, tTeamSkills[i].cardIds, (int)tTeamSkills[i].skillType);
            }
            else
            {
                RestoreGameplay.errorCode |= 32;
            }
        }


        // sort passive to see which one go first, and activate it
        if (leaderPassiveSkill != null && helperPassiveSkill != null)
        {
            if (leaderPassiveSkill.activatePSPriority > helperPassiveSkill.activatePSPriority)
            {
                leaderPassiveSkill.Activate(playerLeader);
                helperPassiveSkill.Activate(playerHelper);
            }
            else
            {
                helperPassiveSkill.Activate(playerHelper);
                leaderPassiveSkill.Activate(playerLeader);
            }
        }
        else if (leaderPassiveSkill != null)
        {
            leaderPassiveSkill.Activate(playerLeader);
        }
        else if (helperPassiveSkill != null)
        {
            helperPassiveSkill.Activate(playerHelper);
        }

		
		// Max HP is computed after all passive and party skills are active. Each wave's minimum-HP
		// record then starts from the resulting current HP.
		PlayerData.InitMaxHP();
		
		for (int i=0; i<RestoreGameplay.minPlayerHPPerWave.Length; i++)
		{
			RestoreGameplay.minPlayerHPPerWave[i] = PlayerData.mCurrentHP;
		}
	}
	/// <summary>
	/// Builds the wave's enemies unless gameState is 1, then acts on gameState: 2 starts GameOver,
	/// 1 runs Victory, 3 blocks retry and starts GameOver. Otherwise, on the last wave, fresh play
	/// shows the boss effect and a restore only switches to boss music.
	/// </summary>
	public void EnterBattleZone(bool displayBossEffectDuringLastRound = true)
	{
		CoroutineControl.instance.StartCoroutine(InactivatePuzzle.ForceStartLightenLater());
		
		{
			// gameState 1 is the value set by Victory; in that state no enemies are formed.
			if (RestoreGameplay.gameState != 1)
			{
				GUI3DLib.changeDepth(5);
				FormEnemy();
				GUI3DLib.changeDepth(4.5f);
	
				
				// predictHP must be seeded from current HP before any targeting runs this wave.
				InitBattleZoneEnemyPredict();
	
				// In fresh play the enemies fade in. During a restore the appear animation is
				// skipped and the appeared event fires with a 1.5 s argument.
				if (!RestoreGameplay.isRestoring)
				{
					CoroutineControl.instance.StartCoroutine( ProcessEnemyAppear() );
					
					GUILibObject.ForceEnableGUIButton();
				}
				else
				{
					SkillInstance.EnemyAppearedEvent(1.5f);
					
					GUILibObject.ForceEnableGUIButton();
				}
			}
			if (RestoreGameplay.gameState == 2)
			{
				CoroutineControl.instance.StartCoroutine(instance.GameOver());
			}
			else if (RestoreGameplay.gameState == 1)
			{
				Victory();
			}
			else if(RestoreGameplay.gameState == 3)
			{
				FloorAttribute.cannotRetry = true;
				CoroutineControl.instance.StartCoroutine(instance.GameOver());
			}
			else if (!RestoreGameplay.isRestoring)
			{
				if (currentBattleZoneIndex == totalBattleZone)
				{
					StartCoroutine(BossApperEffect());
				}
			}
			else
			{
				if (currentBattleZoneIndex == totalBattleZone)
				{
					AudioController.bgm.Play(Game.runtimeData.currentFloor.bossMusic);				
				}
				
				// A restored wave recomputes killer icons at once because no enemy appear sequence
				// runs.
				CalculateDisplayKiller();
			}
			
			
			// Cleared here so that every wave after a restored one runs as fresh play.
			RestoreGameplay.isRestoring = false;
			
			// A save taken partway through a round resumes with the player round, started after 1
			// s with buttons disabled.
			if (RestoreGameplay.reduceEnemyRound)
			{
				CoroutineControl.instance.StartCoroutine(EnemyAttackFromRestore());
				GUILibObject.DisableGUIButton();
			}
			
			// Set after the state checks so that CheckEndBattleZone can end this wave once its
			// list empties.
			isDuringBattlePhase = true;
			
			dieMonsterCount = 0;
	
				SkillInstance.EnterBattleZoneEvent();
	
				SkillInstance.ActivateSkillAfterEnemyAppearEvent();
		}
	}
	/// <summary>
	/// Sets the puzzle-round flags as if a match had just finished, so the usual player-round then
	/// enemy-round sequence runs on the restored wave.
	/// </summary>
	private IEnumerator EnemyAttackFromRestore()
	{
		yield return new WaitForSeconds(1);
		Puzzle.duringPuzzleRoundBeforeCheckDie = true;
		Puzzle.duringPuzzleRound = true;
		ProcessPlayerRound();
	}
	private IEnumerator BossApperEffect()
	{
		// Two zero-second waits defer the effect to later frames, after EnterBattleZone has
		// finished.
		yield return new WaitForSeconds(0);
		yield return new WaitForSeconds(0);
		
		AudioController.sfx.Play(Sound1.instance.bossAppear);				

		LabyrinthCamera.parent.animation.Play();
		
		Instantiate(BriviriaParticleBank.instance.ApperBossEffect_Prefab, new Vector3(BriviriaParticleBank.instance.EffectPos_T.position.x, BriviriaParticleBank.instance.EffectPos_T.position.y + 0.54f
			, BriviriaParticleBank.instance.EffectPos_T.position.z), LabyrinthCamera.myT.rotation);

        // Boss music starts 1.35 s after the camera animation and the appear effect.
        yield return new WaitForSeconds(1.35f);
		if (Game.tutorialMode && TutorialController.currentStep < TutorialController.TutorialStep.POST_BATTLE)
		{
            AudioController.bgm.Play(Game.runtimeData.currentFloor.bossMusic);
		}
		else
		{
            AudioController.bgm.Play(Game.runtimeData.currentFloor.bossMusic);
		}

	}
	/// <summary>
	/// Records the wave's statistics, clears dropped items and asks Game whether another wave
	/// exists. When an item was dropped this wave (itemToPick set), neither the next wave nor
	/// Victory is started here.
	/// </summary>
	public void EndBattleZone()
	{
		RestoreGameplay.numCalledSave = 0;
		
		// Tutorial runs do not write their combo and attack records to runtime data.
		if (!Game.tutorialMode)
		{
			Game.runtimeData.maxCombo = RestoreGameplay.maxCombo;
			Game.runtimeData.maxAttack = RestoreGameplay.maxPlayerAttack;
		}
		
		CountActiveSkillAttackNum.Reset();
		
		GUILibObject.DisableGUIButton();
		
		StartCoroutine(ClearItem());
		
		bool HaveNextBattleZone = Game.getInstance().MoveToNextWave();
		
		// With gameState 0 the next wave starts at once with fresh enemies. With gameState 2 the
		// move waits until a retry succeeds.
		if (HaveNextBattleZone)
		{
			RestoreGameplay.waveMovedTime ++;
			
			if (itemToPick == null)
			{
				if (RestoreGameplay.gameState == 0)
				{
					RestoreGameplay.useNewEnemy = true;
					NextBattleZone();
				}
				else if (RestoreGameplay.gameState == 2)
				{
					moveToNextWaveAfterRetry = true;
				}
			}
		}
		else
		{
			if (itemToPick == null)
			{
				Victory();
			}
		}
	}
	/// <summary>
	/// After 0.1 s, picks up each dropped item through whichever controller it has: card, treasure
	/// or other. Treasure also plays the money sound 0.2 s later.
	/// </summary>
	private IEnumerator ClearItem()
	{
		yield return new WaitForSeconds(0.1f);
		
		for (int i=0; i<itemArray.Count; i++)
		{
			if (itemArray[i].GetComponent<CardController>() != null)
			{
				itemArray[i].GetComponent<CardController>().PickUpItem();
			}
			else if (itemArray[i].GetComponent<TreasureController>() != null)
			{
				itemArray[i].GetComponent<TreasureController>().PickUpItem();
				AudioController.sfx.PlayAfter(Sound1.instance.dropMoney, 0.2f);				

			}
			else if (itemArray[i].GetComponent<OtherItemController>() != null)
			{
				itemArray[i].GetComponent<OtherItemController>().PickUpItem();
			}
		}
		
	}

	/// <summary>
	/// Timed entry used by MyStart. It removes the round-text colour updater so that FormEnemy can
	/// add it again for the new wave without a duplicate.
	/// </summary>
	private IEnumerator NextBattleZone(float time)
	{
		yield return new WaitForSeconds(time);
		
		UpdateControl.myEvent -= UpdateRoundTextColor;

		NextBattleZone();
	}
	/// <summary>
	/// Past the last wave it goes straight to Victory. Otherwise it darkens the puzzle, disables
	/// buttons and raises the wave index. In fresh play the party walks to the next point; during a
	/// restore EnterBattleZone runs on the next wait.
	/// </summary>
	public void NextBattleZone()
	{
		moveToNextWaveAfterRetry = false;
		
		GameStateManager.Flush();
		
		if (currentBattleZoneIndex >= totalBattleZone)
		{
			Victory();
			return;
		}
		
		InactivatePuzzle.StartDarkenWithCount();
		
		GUILibObject.DisableGUIButton();
		
		
		currentBattleZoneIndex++;
			// The warning effect plays only on the last wave of a multi-wave floor in fresh play
			// with gameState 0. Example: 3 waves and index 3 plays the warning, while index 2
			// shows the round text "2/3".
			if (currentBattleZoneIndex == totalBattleZone &&
			    RestoreGameplay.gameState == 0 &&
			    RestoreGameplay.isRestoring == false &&
                Game.runtimeData.currentFloor.waves.Count > 1) {
				AudioController.bgm.Play(TOS.BgmId.NONE);
				AudioController.sfx.Play(Sound1.instance.warning);
				
				GameObject go = Instantiate(warning_Prefab, new Vector3(1.876875f,-1.67972f,-16.44449f), Quaternion.identity) as GameObject;
				go.transform.parent = transform;
			}
			else if (RestoreGameplay.gameState == 0 && !RestoreGameplay.isRestoring)
			{
				BattleText.instance.UpdateRound(currentBattleZoneIndex,totalBattleZone);
			}
	
			if (!RestoreGameplay.isRestoring)
			{
				AudioController.sfx.Play(Sound1.instance.footStep);				

				MyTerrain.instance.MoveToNextPoint();
			}
			else
			{
				StartCoroutine(EnterBattleZone(0f));
			}
	}
	public IEnumerator EnterBattleZone(float time)
	{
		yield return new WaitForSeconds(time);
		EnterBattleZone();
	}


	/// <summary>
	/// Sends the magic balls for one matched group. Power is (magnitude - 3) * 0.25 + numOfLv2 *
	/// lv2GemComboFactor + magnitude * additionalPercentToMagnitude + 1, all times percent.
	/// Example: magnitude 5, one level-2 gem, factor 0.15, additional 0.1 and percent 1 give 0.5 +
	/// 0.15 + 0.5 + 1 = 2.15.
	/// </summary>
	public void EatGem(int magnitude, int numOfLv2, int element, Vector3 eatPos, bool _fullCharge, float percent = 1, float additionalPercentToMagnitude = 0)
	{
		// Only elements 0-5 can be fully charged. A real charge clears the virtual mark, and
		// forceAttackAllEnemy adds a virtual charge only when the element is not already full.
		if (element < 6)
		{
			if (_fullCharge)
			{
				fullCharge[element] = true;
				isVirtualFullCharge[element] = false;
			}
			else if (forceAttackAllEnemy && !fullCharge[element])
			{
				fullCharge[element] = true;
				isVirtualFullCharge[element] = true;
			}
		}

		// Subtracting 3 makes a three-gem match the base case with no size bonus. The original
		// size is restored as magnitude + 3 in the formula below.
		magnitude -= 3;
		
		float power = (magnitude*0.25f + numOfLv2*lv2GemComboFactor +(magnitude + 3)*additionalPercentToMagnitude + 1)*percent;

		
		// Element 6 sends a heal ball to the HP bar's heart icon, scaled by the team's final heal
		// value.
		if (element == 6)
		{
			MagicBall ball = (Instantiate(BriviriaParticleBank.instance.demoBallEffect[element], eatPos, Quaternion.identity) as GameObject).GetComponent<MagicBall>();
			ball.InitEatHeart(newHPBar.heartIconT.position, eatPos, power * PlayerData.mFinalHeal);
		}
		else if (element == Element.elementAlsoActAsHeart || element == Element.elementAlsoActAsHeart2)
		{
			MagicBall ball = (Instantiate(BriviriaParticleBank.instance.demoBallEffect[element], eatPos, Quaternion.identity) as GameObject).GetComponent<MagicBall>();
			ball.InitEatHeart(newHPBar.heartIconT.position, eatPos, power * alsoActAsHeartIncreasePercent * PlayerData.mFinalHeal);
		}

		// One ball is sent to every member of the matched element, so two members of that element
		// each receive the full power.
		for (int i=0; i<LevelPlayerMonster.Count; i++)
		{
			if (LevelPlayerMonster[i].mData.mElement == element)
			{
				MagicBall ball = (Instantiate(BriviriaParticleBank.instance.demoBallEffect[element], eatPos, Quaternion.identity) as GameObject).GetComponent<MagicBall>();
				ball.InitChargePlayer(LevelPlayerMonster[i].myT.position, eatPos, power, LevelPlayerMonster[i]);
			}
		}

		// Lets the puzzle continue to its next group after 0.33 s.
		StartCoroutine(PerformEatGem());
	}
	/// <summary>
	/// Variant of EatGem. Here the additional percent raises only the per-gem bonus, there is no
	/// also-act-as-heart heal, and PerformEatGem is not started. Example: magnitude 5, one level-2
	/// gem, factor 0.15 and additional 0.1 give 2 * 0.35 + 0.15 + 1 = 1.85, against 2.15 in EatGem.
	/// </summary>
	public void EatGem2(int magnitude, int numOfLv2, int element, Vector3 eatPos, bool _fullCharge, float percemt, float additionalPercentToMagnitude = 0)
	{
		if (element < 6)
		{
			if (_fullCharge)
			{
				fullCharge[element] = true;
				isVirtualFullCharge[element] = false;
			}
			else if (forceAttackAllEnemy && !fullCharge[element])
			{
				fullCharge[element] = true;
				isVirtualFullCharge[element] = true;
			}
		}
		
		magnitude -= 3;
		
		float power = (magnitude*(0.25f+additionalPercentToMagnitude) + numOfLv2*lv2GemComboFactor + 1)*percemt;


		for (int i=0; i<LevelPlayerMonster.Count; i++)
		{
			if (LevelPlayerMonster[i].mData.mElement == element)
			{
				MagicBall ball = (Instantiate(BriviriaParticleBank.instance.demoBallEffect[element], eatPos, Quaternion.identity) as GameObject).GetComponent<MagicBall>();
				ball.InitChargePlayer(LevelPlayerMonster[i].myT.position, eatPos, power, LevelPlayerMonster[i]);
			}
		}

		if (element == 6)
		{
			MagicBall ball = (Instantiate(BriviriaParticleBank.instance.demoBallEffect[element], eatPos, Quaternion.identity) as GameObject).GetComponent<MagicBall>();
			ball.InitEatHeart(newHPBar.heartIconT.position, eatPos, power * PlayerData.mFinalHeal);
		}
	}
	/// <summary>
	/// User for displaying pass next EatGem after EatingGem animation, if possible.
	/// </summary>
	/// <returns></returns>
	public IEnumerator PerformEatGem()
	{
		// Waits for the eat animation before asking Puzzle to pass the next group.
		yield return new WaitForSeconds(0.33f);
		Puzzle.instance.passNextEatGem();
	}
	
	/// <summary>
	/// Applies the combo count. Each charged member gains comboDamageMultiplier * comboTextCounter,
	/// so 0.25 * 4 combos adds 1.0. The pending heal grows by aimDisplay * 0.25 * combos, so 400 *
	/// 0.25 * 4 adds 400. The counter is zeroed only after both have read it.
	/// </summary>
	public void StartCountCombo()
	{
		AudioController.sfx.Play(Sound1.instance.attackNumberJump);				

		float healAmount = playerHealingDisplayHandler.aimDisplay;
		
		float playerHealAmount = 0;
		
		for (int i=0; i<LevelPlayerMonster.Count; i++)
		{
			if (LevelPlayerMonster[i].mData.mAimPower > 0)
			{
				LevelPlayerMonster[i].GainCombo(Puzzle.comboDamageMultiplier*Puzzle.comboTextCounter);
				
				// The record is kept as a whole percentage: 0.25 * 4 * 100 = 100.
				if (Puzzle.comboDamageMultiplier*Puzzle.comboTextCounter*100 > RestoreGameplay.maxComboMultiplier)
				{
					RestoreGameplay.maxComboMultiplier = (int)(Puzzle.comboDamageMultiplier*Puzzle.comboTextCounter*100);
				}
			}
		}
		
		if (RestoreGameplay.maxComboPerWave[RestoreGameplay.currentWaveIndex1] < Puzzle.comboTextCounter)
		{
			RestoreGameplay.maxComboPerWave[RestoreGameplay.currentWaveIndex1] = Puzzle.comboTextCounter;
		}
		
		playerHealAmount += healAmount*0.25f*Puzzle.comboTextCounter;
		Puzzle.comboTextCounter = 0;
		
		// The heal display is updated only when a heal is already pending.
		if (playerHealingDisplayHandler.aimDisplay != 0)
		{
			playerHealingDisplayHandler.GetHeal(playerHealAmount,false,true);
		}
		
		Puzzle.EndCountCombo();
	}
	/// <summary>
	/// An extra round hands control straight back to the puzzle without attacking. Otherwise skills
	/// are told a player round is starting, each enemy enters its new round and the attack sequence
	/// begins.
	/// </summary>
	public void ProcessPlayerRound()
	{
		
		GUILibObject.DisableGUIButton2();
		
		if (Puzzle.haveExtraRound)
		{
			Puzzle.haveExtraRound = false;
			InactivatePuzzle.StartLighten();
			GUILibObject.EnableGUIButton();
		}
		else
		{
				SkillInstance.StartProcessPlayerRoundEvent();
		
			// Init AI
			for (int i = 0; i < BattleZoneEnemy.Count; ++i)
			{
				BattleZoneEnemy[i].EnterNewRound();
			}

			StartCoroutine(PerformPlayerAttack());
		}
	}
	
	private IEnumerator PerformPlayerAttack()
	{

		bool haveBlocked = false;
		// Polls until other code releases the hold. Team components are disabled only once, on the
		// first blocked pass.
		while (blockPerformPlayerAttackCounter > 0)
		{
			if (!haveBlocked)
			{
				haveBlocked = true;
				for (int i = 0; i < LevelPlayerMonster.Count; i++)
				{
					LevelPlayerMonster[i].enabled = false;
				}
			}
			
			yield return new WaitForSeconds(0.05f);
		}
		
		if (haveBlocked)
		{
			for (int i = 0; i < LevelPlayerMonster.Count; i++)
			{
				LevelPlayerMonster[i].enabled = true;
			}
		}

		bool haveAttack = false;
		// Damage numbers jump for 0.1 s per displayed combo, so 5 combos take 0.5 s. The wait of
		// that time plus 0.04 s happens only when someone attacks, and the jump time is then reset
		// to 0.46 s.
		PlayerMonsterInstance.playerDamageTextJumpTime = Puzzle.comboTextDisplayNum*0.1f;
		for (int i = 0; i < LevelPlayerMonster.Count; i++)
		{
			if (LevelPlayerMonster[i].mData.mAimPower != 0)
			{
				haveAttack = true;
				LevelPlayerMonster[i].JumpDigital();
			}
		}
		
		if (haveAttack)
		{
			yield return new WaitForSeconds(PlayerMonsterInstance.playerDamageTextJumpTime + 0.04f);
		}


		PlayerMonsterInstance.playerDamageTextJumpTime = 0.46f;

		SkillInstance.PerformPlayerAttackEvent();

		
		
		// An extra 0.33 s is added when the flag is set; it is cleared when the round ends.
		if (delayPlayerAttack)
		{
			yield return new WaitForSeconds(0.33f);
			
		}
		
		// Pending healing is applied before any attack. The heal display stays up when the player
		// has status 48.
		if (playerHealingDisplayHandler.aimDisplay != 0)
		{
			ApplyEffectToPlayer((int)playerHealingDisplayHandler.aimDisplay);	
			
			if (!PlayerData.HaveStatus(48))
			{
				playerHealingDisplayHandler.EndDisplay(0.5f);
			}
		}



		
		// Full-charge attacks are predicted against every enemy first, so the single-target picks
		// below skip enemies those attacks are expected to kill.
		for (int i = 0; i < LevelPlayerMonster.Count; i++)
		{
			if (LevelPlayerMonster[i].mData.mAimPower > 0 && fullCharge[LevelPlayerMonster[i].mData.mElement])
			{
				DoFullAttackPredit(LevelPlayerMonster[i].mData.mAimPower,LevelPlayerMonster[i].mData.mElement,LevelPlayerMonster[i],false,false,4);
			}
		}

		for (int i = 0; i < LevelPlayerMonster.Count; i++)
		{
			if (LevelPlayerMonster[i].mData.mAimPower > 0)
			{
				haveAttacked = true;
				
				float power = LevelPlayerMonster[i].mData.mAimPower;
				
				// Attack statistics are indexed by the member's list position.
				RestoreGameplay.playerAttackTime[i]++;
				if (LevelPlayerMonster[i].mData.mAimPower > RestoreGameplay.maxPlayerAttack)
				{
					RestoreGameplay.maxPlayerAttack = (int)LevelPlayerMonster[i].mData.mAimPower;
				}
				if (LevelPlayerMonster[i].mData.mAimPower > RestoreGameplay.maxPlayerAttackPerWave[RestoreGameplay.currentWaveIndex1])
				{
					RestoreGameplay.maxPlayerAttackPerWave[RestoreGameplay.currentWaveIndex1] = (int)LevelPlayerMonster[i].mData.mAimPower;
				}
				
				// A single-target attack goes to the locked target, or to the best predicted
				// target when none is locked. If no target comes back it falls back to the first
				// enemy that is neither dead nor hidden, and with none the member just ends its
				// attack.
				if (!fullCharge[LevelPlayerMonster[i].mData.mElement])
				{
					EnemyInstance aimTarget;
					if (currentSelectedTarget == null)
					{
						aimTarget = GetPlayerMonsterSingleAttackTagert(LevelPlayerMonster[i], LevelPlayerMonster[i].mData.mAimPower,LevelPlayerMonster[i].mData.mElement, false, true, false, 4);
					}
					else
					{
						aimTarget = GetLockedAttackTarget(currentSelectedTarget, LevelPlayerMonster[i], LevelPlayerMonster[i].mData.mAimPower,LevelPlayerMonster[i].mData.mElement, false, false, false, 4);
					}
					if (aimTarget != null)
					{
						PlayerMonsterAttack(aimTarget, LevelPlayerMonster[i], 4, -1);
					}
					else
					{
						bool thisAttacked = false;
						for (int j = 0; j < BattleZoneEnemy.Count; j++)
						{
							if (!BattleZoneEnemy[j].isDead && !BattleZoneEnemy[j].hided)
							{
								thisAttacked = true;
								PlayerMonsterAttack(BattleZoneEnemy[j], LevelPlayerMonster[i], 4, -1);
								break;
							}
						}
						
						if (!thisAttacked)
						{
							LevelPlayerMonster[i].EndAttack();
						}
					}
				}
				else
				{
					// Full-charge attacks count toward this member's full-attack statistic.
					RestoreGameplay.fullAttackCount[i]++;
					
					PlayerMonsterFullAttack(LevelPlayerMonster[i], 4);
				}
				// 0.2 s between attackers keeps the balls staggered.
				yield return new WaitForSeconds(0.2f);
				
				// The extra attack reuses the power captured before the first attack, but uses
				// extraAttackElement and a separate attack type, and it picks its target again
				// against the updated predictions.
				if (LevelPlayerMonster[i].haveExtraAttack)
				{
					if (!fullCharge[LevelPlayerMonster[i].mData.mElement])
					{
						EnemyInstance aimTarget;
						if (currentSelectedTarget == null)
						{
							aimTarget = GetPlayerMonsterSingleAttackTagert(LevelPlayerMonster[i], power,LevelPlayerMonster[i].extraAttackElement, false, true, false, -2147483646);
						}
						else
						{
							aimTarget = GetLockedAttackTarget(currentSelectedTarget, LevelPlayerMonster[i], power,LevelPlayerMonster[i].extraAttackElement, false, false, false, -2147483646);
						}
						if (aimTarget != null)
						{
							PlayerMonsterAttack(aimTarget, LevelPlayerMonster[i], -2147483646,LevelPlayerMonster[i].extraAttackElement);
						}
						else
						{
							bool thisAttacked = false;
							for (int j = 0; j < BattleZoneEnemy.Count; j++)
							{
								if (!BattleZoneEnemy[j].isDead && !BattleZoneEnemy[j].hided)
								{
									thisAttacked = true;
									PlayerMonsterAttack(BattleZoneEnemy[j], LevelPlayerMonster[i], -2147483646,LevelPlayerMonster[i].extraAttackElement);
									break;
								}
							}
							
							if (!thisAttacked)
							{
								LevelPlayerMonster[i].EndAttack();
							}
						}
					}
					else
					{
						PlayerMonsterFullAttack(LevelPlayerMonster[i], -2147483646, LevelPlayerMonster[i].extraAttackElement);
					}
					
					
					
					yield return new WaitForSeconds(0.2f);
				}
			}
			else
			{
				LevelPlayerMonster[i].EndAttack();
			}
		}

		float delayTime = 0;
		// Polls every 0.2 s until every player ball has landed. FinishDamageEnemyEvent may ask for
		// more delay before the round ends.
		while (true)
		{
				if (AttackingBall.Count == 0)
				{
					SkillInstance.FinishDamageEnemyEvent(ref delayTime);
					
					if (delayTime != 0)
					{
						yield return new WaitForSeconds(delayTime);
					}
					
					delayPlayerAttack = false;
					EndPlayerRound();
					
					yield break;
				}
			
			yield return new WaitForSeconds(0.2f);
		}
	}
	/// <summary>
	/// Clears all full-charge flags for the next round. Members update their round state only when
	/// a gem was eaten this round. The member check relies on Unity's boolean test, which is false
	/// for a destroyed component.
	/// </summary>
	private void EndPlayerRound()
	{
		for (int i = 0; i < fullCharge.Length; i++)
		{
			fullCharge[i] = false;
			isVirtualFullCharge[i] = false;
		}
		
		if (Puzzle.haveEatenGem)
		{
			for (int i = 0; i < LevelPlayerMonster.Count; i++)
			{
				if (LevelPlayerMonster[i])
				{
					LevelPlayerMonster[i].UpdateRound();
				}
			}
		}
		
		StartCoroutine(ProcessEnemyRound());
	}
	
	/// <summary>
	/// Waits for the end-of-player-round hold, gives deaths time to show, finishes enemies marked
	/// waitingToDie, then ticks player and enemy statuses before the enemy attacks begin.
	/// </summary>
	private IEnumerator ProcessEnemyRound()
	{
		while (blockEndPlayerRoundCounter != 0)
		{
			yield return new WaitForSeconds(0.05f);
		}
		Puzzle.duringPlayerRound = false;
		
		haveAttacked = false;
		
		bool haveDead = false;
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].waitingToDie)
			{
				haveDead = true;
				break;
			}
		}
		
		
		// Waits 0.5 s when some enemy is about to die so that the death is visible, and 0.1 s
		// otherwise.
		if (haveDead)
		{
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			yield return new WaitForSeconds(0.1f);			
		}
		
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].waitingToDie)
			{
				BattleZoneEnemy[i].Die();
			}
		}

		Puzzle.duringPuzzleRoundBeforeCheckDie = false;

			float delayTime = 0;
			// process status
			for (int i=0; i<statusCounter; i++)
			{
				status[i].FunctionCalledEachEnemyRound(ref delayTime);
			}

			for (int i=0; i<statusBadCounter; i++)
			{
				statusBad[i].FunctionCalledEachEnemyRound(ref delayTime);
			}
			
			
			// Only living enemies tick their own statuses.
			for (int i=0; i<BattleZoneEnemy.Count; i++)
			{
				if (!BattleZoneEnemy[i].isDead)
				{
					for (int j=0; j<BattleZoneEnemy[i].myStatusCounter; j++)
					{
						BattleZoneEnemy[i].myStatus[j].FunctionCalledEachEnemyRound(BattleZoneEnemy[i], ref delayTime);
					}
				}
			}
			yield return new WaitForSeconds(delayTime);
			if (delayTime > 0)
			{
				yield return new WaitForSeconds(0);
				yield return new WaitForSeconds(0);
			}
		StartCoroutine(PerformEnemyAttack());
		
	}
	
	// perform one by one
	private IEnumerator PerformEnemyAttack()
	{
			// Lets skills act first, optionally waits waitToPerformEnemyAttackTime, then updates
			// every enemy, which can add entries to EnemyAttackQueue through EnemyAttack. The
			// queue is then drained front first, one attacker at a time.
			SkillInstance.PerformEnemyAttackEvent();
		
		if (waitToPerformEnemyAttackTime > -0.1f)
		{
			yield return new WaitForSeconds(waitToPerformEnemyAttackTime);
		}

		for (int i = 0; i < BattleZoneEnemy.Count; ++i)
		{
			BattleZoneEnemy[i].UpdateRound();
		}
		
		// When nobody attacks, the damage display is closed at once and the round ends.
		if (EnemyAttackQueue.Count == 0)
		{
			if (playerDamageDisplayHandler.enabled)
			{
				playerDamageDisplayHandler.EndAllDamage();
			}
			StartCoroutine(EndEnemyRound());
		}
		else
		{
			while (true)
			{
				if (EnemyAttackQueue.Count > 0)
				{
					// Dead or dying attackers are dropped without any delay.
					if (EnemyAttackQueue[0].waitingToDie || EnemyAttackQueue[0].isDead)
						EnemyAttackQueue.RemoveAt(0);
					else {


						yield return new WaitForSeconds(0.05f);
						
						bool canAttack =true;
						
						float additionalSeparateTime = 0;
						
						// Skills can cancel this attack or lengthen the gap after it.
						SkillInstance.SeparateEnemyAttackEvent(EnemyAttackQueue[0],ref canAttack,ref additionalSeparateTime);
						
						if (canAttack)
						{
							if (!EnemyAttackQueue[0].haveChangeElementStatus)
							{
								EnemyAttackQueue[0].Flash();
							}
							
							EnemyStartAttack(EnemyAttackQueue[0]);
						}
						
						// The attacker ends its attack and leaves the queue even when a skill
						// cancelled the hit.
						EnemyAttackQueue[0].EndAttack();
						EnemyAttackQueue.RemoveAt(0);
						
						yield return new WaitForSeconds(0.2f+additionalSeparateTime);
					}
				}
				else
				{
					yield return new WaitForSeconds(0.2f);
					playerDamageDisplayHandler.EndAllDamage();
					StartCoroutine(EndEnemyRound());
					yield break;
				}
			}
		}
	}
	/// <summary>
	/// Moves every enemy into its next round, waits until blockEndWholeRoundCounter reaches zero,
	/// closes the damage display and hands control back to Puzzle.
	/// </summary>
	private IEnumerator EndEnemyRound()
	{
		for (int i = 0; i < BattleZoneEnemy.Count; ++i)
		{
			BattleZoneEnemy[i].EnterNewRound();
		}
		
		while (blockEndWholeRoundCounter > 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		playerDamageDisplayHandler.EndAllDamage();
		
		Puzzle.endWholeRound();
	}
	// handle enemy attack
	public void EnemyAttack(EnemyInstance theEnemy)
	{
		// Only queues the attacker; PerformEnemyAttack fires it later in queue order.
		EnemyAttackQueue.Add(theEnemy);
	}
	
	/// <summary>
	/// Removes the enemy by reference, lowers the enemy count, starts the money count-up and
	/// removes its face, shadow and texts. Passing checkEnd false lets a caller remove several
	/// enemies without triggering the end of the wave.
	/// </summary>
	public void EnemyDie(EnemyInstance poorGuy,bool checkEnd = true)
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i] == poorGuy)
			{
				BattleZoneEnemy.RemoveAt(i);
				totalBattleZoneEnemy --;
				PickUpMoney();
				
				Destroy(poorGuy.monsterFaceT.gameObject);
				Destroy(poorGuy.shadowGO);
				poorGuy.rd_JText.myR.enabled = false;
				poorGuy.roundLeft_JText.myR.enabled = false;
				
				
				if (checkEnd)
					CheckEndBattleZone();
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Removes each enemy's icons and GameObject, then empties the list.
	/// </summary>
	public void DestroyAllEnemy()
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			BattleZoneEnemy[i].DestroyIcon();
			Destroy(BattleZoneEnemy[i].gameObject);
		}
		BattleZoneEnemy.Clear();
	}
	/// <summary>
	/// Makes every enemy fully transparent, waits two frames, then starts the staggered fade-in.
	/// </summary>
	public IEnumerator ProcessEnemyAppear()
	{

		Color beginColor = new Color(1,1,1,0);
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			BattleZoneEnemy[i].myR.material.color = beginColor;
			
		}
		

		
		yield return new WaitForSeconds(0);
		yield return new WaitForSeconds(0);
		StartCoroutine(PerformEnemyAppear());
	}
	public IEnumerator PerformEnemyAppear()
	{
		// Held raised for the whole appear sequence and lowered at its end.
		canUseSkill++;
	
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			BattleZoneEnemy[i].AppearFromTransparent();
			
			// The fade-ins are spread over one second in total: four enemies start 0.25 s apart.
			yield return new WaitForSeconds(1.0f/BattleZoneEnemy.Count);

		}
		
		yield return new WaitForSeconds(0.4f);
		
		// Skills hear of the appearance 0.4 s after the last fade starts, and EndAppear follows
		// 0.6 s later.
		SkillInstance.EnemyAppearedEvent();
		
		yield return new WaitForSeconds(0.6f);
		
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			BattleZoneEnemy[i].EndAppear();
		}
		
		canUseSkill--;
	}


	/// <summary>
	/// Fires one ball with the attacker's full aim power with defence counted. An element of -1
	/// means the attacker's own element.
	/// </summary>
	private void PlayerMonsterAttack(EnemyInstance aimEnemy, PlayerMonsterInstance attacker, int attackType = 8, int element = -1)
	{
		attacker.attackEffect.Play();
		
		if (element == -1)		element = attacker.mData.mElement;
		AttackingBall.Add((Instantiate(BriviriaParticleBank.instance.demoBallEffect[element]) as GameObject).GetComponent<MagicBall>().InitPlayerAttackEnemy(
		GUILib.cameraPosToGUICameraPos(aimEnemy.monsterFaceT.position), attacker.myT.position, attacker.mData.mAimPower, element,
		aimEnemy, attacker, true, false, false, attackType) );
	}

	/// <summary>
	/// Static overload taking explicit damage and flags. It does nothing for a hidden enemy or one
	/// without data, and aims at the enemy's face through GetFace.
	/// </summary>
	public static void PlayerMonsterAttack(EnemyInstance aimEnemy, PlayerMonsterInstance attacker,
		float damage, bool considerDefence, bool canZero, bool ignoreElement = false, int element = -1, int attackType = 8)
	{
        if (aimEnemy.mData == null || aimEnemy.hided)
            return;
        if (element == -1)		element = attacker.mData.mElement;
		attacker.attackEffect.Play();
		AttackingBall.Add((Instantiate(BriviriaParticleBank.instance.demoBallEffect[element]) as GameObject).GetComponent<MagicBall>().InitPlayerAttackEnemy(
			GUILib.cameraPosToGUICameraPos(aimEnemy.GetFace().position), 		attacker.myT.position, damage,
			element, aimEnemy, attacker, considerDefence, canZero, ignoreElement, attackType) );
	}
	/// <summary>
	/// Fires one ball per enemy that is neither dead nor hidden, each carrying the full aim power.
	/// With no such enemy the attacker just ends its attack.
	/// </summary>
	private void PlayerMonsterFullAttack(PlayerMonsterInstance attacker, int attackType, int element = -1)
	{
		attacker.attackEffect.Play();
		
		if (element == -1) element = attacker.mData.mElement;
		
		
		bool haveAttack = false;
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (!BattleZoneEnemy[i].isDead && !BattleZoneEnemy[i].hided)
			{
				haveAttack = true;
				AttackingBall.Add((Instantiate(BriviriaParticleBank.instance.demoBallEffect[element]) as GameObject).GetComponent<MagicBall>().InitPlayerAttackEnemy(
				GUILib.cameraPosToGUICameraPos(BattleZoneEnemy[i].monsterFaceT.position),  attacker.myT.position, attacker.mData.mAimPower,
				element, BattleZoneEnemy[i], attacker, true, false, false, attackType) );
			}
		}
		
		if (!haveAttack) attacker.EndAttack();
	}
	
	/// <summary>
	/// Counts the attack in the statistics, then sends a ball toward HPBarVirtualPos with negative
	/// power, which marks damage. The effect prefab follows the enemy's base element while the
	/// damage uses GetElement.
	/// </summary>
	public void EnemyStartAttack(EnemyInstance theEnemy)
	{
		RestoreGameplay.monsterAttackTime++;
		
		RestoreGameplay.enemyAttackRoundPerWave[RestoreGameplay.currentWaveIndex1]++;

		AttackedBall.Add((Instantiate(BriviriaParticleBank.instance.demoBallEffect[theEnemy.mData.mElement]) as GameObject).GetComponent<MagicBall>().InitAttackPlayer(
			HPBarVirtualPos,
		GUILib.cameraPosToGUICameraPos(theEnemy.GetFace().position), -theEnemy.mData.mAttack, theEnemy.GetElement(), theEnemy, false) );
	}
	
	/// <summary>
	/// Same as the overload above, but with a given damage amount instead of the enemy's attack
	/// stat.
	/// </summary>
	public void EnemyStartAttack(EnemyInstance theEnemy, float damage)
	{
		RestoreGameplay.monsterAttackTime++;
		
		RestoreGameplay.enemyAttackRoundPerWave[RestoreGameplay.currentWaveIndex1]++;
		
		AttackedBall.Add((Instantiate(BriviriaParticleBank.instance.demoBallEffect[theEnemy.mData.mElement]) as GameObject).GetComponent<MagicBall>().InitAttackPlayer(
			HPBarVirtualPos,
		GUILib.cameraPosToGUICameraPos(theEnemy.GetFace().position), -damage, theEnemy.GetElement(), theEnemy, false) );
	}
	
	/// <summary>
	/// Applies the real hit and, when asked, lowers predictHP by the damage actually dealt. It then
	/// drops the ball from AttackingBall so that PerformPlayerAttack can finish, and ends the
	/// attacker's animation.
	/// </summary>
	public void MagicBallHit(MagicBall theBall)
	{
		float actualDamage = theBall.aimEnemy.Hurt(theBall.mPower, theBall.mElement, theBall.fromMonster, 
			theBall.considerDefence, null, true, theBall.ignoreElement, theBall.canZero, true, theBall._attackType);
		
		if (theBall.considerAIAfterHitEnemy)
		{
			DoSingleAttackPredit(actualDamage, theBall.aimEnemy);
		}
		
		for (int i= 0; i< AttackingBall.Count; i++)
		{
			if (AttackingBall[i] == theBall)
			{
				AttackingBall.RemoveAt(i);

				break;
			}
		}
		theBall.fromMonster.EndAttack();
	}
		
	/// <summary>
	/// for attacker, only one time attack
	/// </summary>
	public void MagicBallHitEnemyAttackEnemy(MagicBall theBall)
	{
		// Hit from one enemy on another: no attacker is passed, the ball is not tracked in
		// AttackingBall, and the prediction is always updated.
		float actualDamage = theBall.aimEnemy.Hurt(theBall.mPower, theBall.mElement, null, 
			theBall.considerDefence, null, true, theBall.ignoreElement, theBall.canZero, true, 8);

		DoSingleAttackPredit(actualDamage, theBall.aimEnemy);
	}

	
	public void MagicBallHitOnPlayer(MagicBall theBall)
	{
		
		// Parry roll: a hit lands when the random value in [0,1] is at least parryRate, so a rate
		// of 0.2 misses about one time in five. A miss shows the miss effect and sets damage to 1,
		// which skips the shake below.
		float damage = theBall.mPower;
		Destroy(Instantiate(BriviriaParticleBank.instance.HitEffectForPlayer,new Vector3(0.2f,oHPBarPos.y,-3.7f),Quaternion.identity),0.605f);
		
		if (RandLib.Range(0f,1f,0) >= PlayerData.parryRate)
		{
			SkillInstance.AlterToPlayerDamageEvent(ref damage, theBall.attackingEnemy, theBall.mElement);
			ApplyEffectToPlayer((int)damage);
		}
		else
		{
			Destroy(Instantiate(BriviriaParticleBank.instance.missTextEffextGO,new Vector3(2,-2.55f,0),Quaternion.identity),0.75f);
			damage = 1f;
		}
		
		// A ball found in AttackingBall is removed here, and the method returns without the damage
		// popup or shake.
		for (int i= 0; i< AttackingBall.Count; i++)
		{
			if (AttackingBall[i] == theBall)
			{

				AttackingBall.RemoveAt(i);

				return;
			}
		}
		
		// Negative values are damage. The popup is fed and the shake restarts from the rest
		// position so that overlapping shakes do not drift.
		if (damage < 0)
		{
			playerDamageDisplayHandler.GainDamage((int)damage);
			
			StopCoroutine("PerformShakeHP");
			shakeHP = 0;
			
			newHPBarT.position = oHPBarPos;
			
			StartCoroutine(PerformShakeHP());
		}
	}
	/// <summary>
	/// Direct enemy damage with no ball, using the same parry roll and skill adjustment. A miss
	/// returns before any display or shake.
	/// </summary>
	public void DamagePlayer(float alterValue, EnemyInstance enemyInstance, int element = 0, bool directAttack = true)
	{
		Destroy(Instantiate(BriviriaParticleBank.instance.HitEffectForPlayer,new Vector3(0.2f,oHPBarPos.y,-3.7f),Quaternion.identity),0.605f);
		
		if (RandLib.Range(0f,1f,0) >= PlayerData.parryRate)
		{
			SkillInstance.AlterToPlayerDamageEvent(ref alterValue, enemyInstance, element, directAttack);
			ApplyEffectToPlayer((int)alterValue);
		}
		else
		{
			Destroy(Instantiate(BriviriaParticleBank.instance.missTextEffextGO,new Vector3(2,-2.55f,0),Quaternion.identity),0.75f);
			return;
		}
		
		playerDamageDisplayHandler.GainDamage((int)alterValue);
		
		StopCoroutine("PerformShakeHP");
		shakeHP = 0;
		
		newHPBarT.position = oHPBarPos;
		
		StartCoroutine(PerformShakeHP());
	}
	/// <summary>
	/// Unconditional HP loss: no parry roll, no skill damage adjustment and no shake. Outside a
	/// puzzle round the damage display is closed at once.
	/// </summary>
	public void MinusPlayerHP(float alterValue)
	{
		ApplyEffectToPlayer((int)alterValue);
		playerDamageDisplayHandler.GainDamage((int)alterValue);
		
		if (!Puzzle.duringPuzzleRound) playerDamageDisplayHandler.EndAllDamage();
	}
	public IEnumerator PerformShakeHP()
	{

		// 20 steps of 0.03 s give about 0.6 s of random offsets within 0.05 units of the rest
		// position.
		while (shakeHP < 20)
		{
			shakeHP ++;
			newHPBarT.position = oHPBarPos + UnityEngine.Random.insideUnitSphere*0.05f;
			yield return new WaitForSeconds(0.03f);
		}

		newHPBarT.position = oHPBarPos;
	}
	
	public static bool CalculateCanKill(EnemyInstance enemyInstance)
	{
		// Previews the enemy's next attack through the same damage hooks in preview mode. Example:
		// current HP 300 against an adjusted attack of 350 gives 300 - 350 = -50 <= 0, so the
		// enemy can kill.
		float playerDamage = -enemyInstance.mData.mAttack;
		
		SkillInstance.AlterToPlayerDamageEvent(ref playerDamage, enemyInstance, enemyInstance.mData.mElement, true, true);
		
		if (PlayerData.mCurrentHP + playerDamage <= 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Positive magnitude heals and negative damages, after AlterPlayerHPEvent may adjust it. It
	/// does nothing once HP is zero, records statistics, clamps HP, starts GameOver at zero, then
	/// refreshes the bar, the text and the killer icons.
	/// </summary>
	public void ApplyEffectToPlayer(float magnitude, bool forceHeal = false)
	{
		if (PlayerData.mCurrentHP <= 0)
		{
			return;
		}
		
		bool cannotDie = false;
			SkillInstance.AlterPlayerHPEvent(ref magnitude, forceHeal);
		
		if (magnitude > 0)
		{
			// The recovery records only count heals; a heal at full HP is still counted but plays
			// no effect or sound.
			if (magnitude < RestoreGameplay.minRecoverHP)
			{
				RestoreGameplay.minRecoverHP = magnitude;
			}
			if (magnitude > RestoreGameplay.maxRecoverHP)
			{
				RestoreGameplay.maxRecoverHP = magnitude;
			}
			RestoreGameplay.totalRecoverHP += magnitude;
			RestoreGameplay.totalRecoverTime++;
			if (PlayerData.mCurrentHP < PlayerData.mMaxHP)
			{
				HpRecoverEffectPlay();
				AudioController.sfx.Play(Sound1.instance.hpRecover);				
			}
		}
		else if (magnitude < 0)
		{
			// On the boss wave, one hit that takes the player from above 50% to below 10% shakes
			// the camera. Example: max 1000 and current 600 hit for 550 leaves 50, which is under
			// 100.
			if ((currentBattleZoneIndex == totalBattleZone)&&(PlayerData.mCurrentHP > PlayerData.mMaxHP*0.5f)
			    && (PlayerData.mCurrentHP + magnitude < PlayerData.mMaxHP*0.1f))
			{
				LabyrinthCamera.parent.animation.Play();
			}
			
			int damageTaken = (int)(-magnitude);
			RestoreGameplay.totalDamageTaken += damageTaken;
			RestoreGameplay.playerDamageTakenCount ++;
			if (damageTaken > RestoreGameplay.maxDamageTaken)
			{
				RestoreGameplay.maxDamageTaken = damageTaken;
			}
			if (damageTaken < RestoreGameplay.minDamageTaken)
			{
				RestoreGameplay.minDamageTaken = damageTaken;
			}
			if (damageTaken > RestoreGameplay.maxDamageTakenPerWave[RestoreGameplay.currentWaveIndex1])
			{
				RestoreGameplay.maxDamageTakenPerWave[RestoreGameplay.currentWaveIndex1] = damageTaken;
			}
			
			
			AudioController.sfx.Play(Sound1.instance.skill_retribute);
		}	
		
		PlayerData.mCurrentHP += magnitude;
		
		if (PlayerData.mCurrentHP > PlayerData.mMaxHP)
		{
			PlayerData.mCurrentHP = PlayerData.mMaxHP;
		}
		
		// At zero HP the player dies: HP is set to 0, GameOver starts and the component is
		// disabled so that later calls do nothing.
		if (PlayerData.mCurrentHP <= 0)
		{
			if (cannotDie)
			{
				PlayerData.mCurrentHP = 1;
			}
			else
			{
				PlayerData.mCurrentHP = 0;
				
				CoroutineControl.instance.StartCoroutine(GameOver());
				
				enabled = false;
			}
		}
		else if(PlayerData.mCurrentHP <= 1)
		{
			PlayerData.mCurrentHP=1;
		}
			
		if (PlayerData.mCurrentHP < RestoreGameplay.minHP)
		{
			RestoreGameplay.minHP = PlayerData.mCurrentHP;
		}
		if (PlayerData.mCurrentHP < RestoreGameplay.minPlayerHPPerWave[RestoreGameplay.currentWaveIndex1])
		{
			RestoreGameplay.minPlayerHPPerWave[RestoreGameplay.currentWaveIndex1] = PlayerData.mCurrentHP;
		}
		
		
		
		
		if (PlayerData.mCurrentHP > 0)
		{
			// While the player lives, the bar fill is floored at 1% so that it never looks empty.
			newHPBar.ChangeTo(PlayerData.mCurrentHP/PlayerData.mMaxHP < 0.01f ? 0.01f : PlayerData.mCurrentHP/PlayerData.mMaxHP, 0.4f);
		}
		else
		{
			newHPBar.ChangeTo(0, 0.4f);
		}
		
		if (playerHP_JText)
			playerHP_JText.text = (int)PlayerData.mCurrentHP+"/"+(int)PlayerData.mMaxHP;
		
		// Uses the same 20% rule as ReadyPlayer for the pulsing HP text.
		if (PlayerData.mCurrentHP > PlayerData.mMaxHP*0.2f)
		{
			playerHP_JText_Ani.endBehaviour();
			playerHP_JText.myR.material.color = new Color(1,1,1,1);
		}
		else
		{
			Color[] c = new Color[3];
			c[0] = new Color(1,1,1,1);
			c[1] = new Color(1,0.3f,0.3f,1);
			c[2] = new Color(1,1,1,1);
			playerHP_JText_Ani.init(c, 0.5f, CurveMode.linear, -1, AniEndAction.disableScript, null);
		}
		CalculateDisplayKiller();
	}
	/// <summary>
	/// Only adds the amount to the heal display. The HP change happens where the display's
	/// aimDisplay is applied, as in PerformPlayerAttack.
	/// </summary>
	public void HealPlayer(float amount,bool isPassiveSkillEffect = false)
	{
		playerHealingDisplayHandler.GetHeal(amount,false,true);
	}
	public void CheckEndBattleZone()
	{
		// Acts only once the list is empty and the wave is still in its battle phase.
		if (BattleZoneEnemy.Count <= 0 && isDuringBattlePhase)
		{
			CoroutineControl.instance.StartCoroutine(CheckEndBattleZone2());
		}
	}
	/// <summary>
	/// Waits in 0.1 s steps until the puzzle round ends, clears the battle-phase flag, lets skills
	/// veto the end through skipEnd, then ends the wave.
	/// </summary>
	public IEnumerator CheckEndBattleZone2()
	{
		while (true)
		{
			if (Puzzle.duringPuzzleRound)
			{
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				isDuringBattlePhase = false;
				
				bool skipEnd = false;
				
					SkillInstance.EndBattleZoneEvent(ref skipEnd);
				
				if (!skipEnd)
				{
					EndBattleZone();
				}
				break;
			}
		}
	}
	/// <summary>
	/// Runs after the puzzle reappears following a retry. A wave that was cleared while still in
	/// its battle phase ends now. One that already ended and was marked moveToNextWaveAfterRetry
	/// goes on to the next wave.
	/// </summary>
	public void CheckEndBattleZoneFromRetry()
	{
		if (BattleZoneEnemy.Count <= 0)
		{
			GUILibObject.DisableGUIButton();
			
			if (isDuringBattlePhase)
			{
				isDuringBattlePhase = false;
				
				bool skipEnd = false;
					SkillInstance.EndBattleZoneEvent(ref skipEnd);
				
				if (!skipEnd)
				{
					EndBattleZone();
				}
			}
			else
			{
				if (moveToNextWaveAfterRetry)
				{
					RestoreGameplay.useNewEnemy = true;
					NextBattleZone();
				}
			}
		}
	}
	/// <summary>
	/// In the tutorial the run simply ends to the world map. Otherwise a no-retry floor, or a run
	/// that lost its retry, gets a failure dialog, and any other run is offered a retry. With zero
	/// diamonds the user info is synced first so that the dialog shows a fresh count.
	/// </summary>
	public void  AskRetry()
	{
		if (!Game.tutorialMode)
		{
			if (Game.runtimeData.currentFloor.isNoRetry)
			{
                PresetDialog.Create.GamePlay_Unlimited_Floor_Failed(RestoreGameplay.currentWaveIndex1, GiveUpRetry).Show();
			}
			else if (FloorAttribute.cannotRetry)
			{
                PresetDialog.Create.GamePlay_No_Retry_Floor_Failed(GiveUpRetry).Show();
			}
			else
			{
				if (Game.runtimeData.user.diamond == 0)
				{
					Game.SyncUserInfo(() => {
						PresetDialog.Create.GamePlay_Ask_For_Retry(Game.runtimeData.user.diamond, ProceedRetry
							, PromptQuitConfirm).Show();
					});
				}
				else
				{
					PresetDialog.Create.GamePlay_Ask_For_Retry(Game.runtimeData.user.diamond, ProceedRetry
						, PromptQuitConfirm).Show();
				}
			}
		}
		else
		{
			Game.runtimeData.afterGameplayView = ViewIndex.WORLDMAP_WORLD_MAP;
			RestoreGameplay.End(false, false, true);
		}
	}
	/// <summary>
	/// Accepting the purchase opens the diamond prompt, which retries afterwards, or shows that
	/// payment is unavailable when purchases are disabled. Declining returns to AskRetry.
	/// </summary>
	void PromptPurchase()
	{
		PresetDialog.Create.GamePlay_Ask_For_Purchase(()=>{
			if (!Core.Config.disablePurchaseButton)
			{
				GameMenuLayer.PromptDiamond(ProceedRetry);
			}
			else
			{
                PresetDialog.Create.Payment_Not_Available(AskRetry);
			}
		}, AskRetry).Show();
	}
	/// <summary>
	/// Confirming the quit goes to GiveUpRetry; cancelling goes back to the retry offer.
	/// </summary>
	void PromptQuitConfirm()
	{
		PresetDialog.Create.GamePlay_Ask_For_Quit_Confirmation(GiveUpRetry, AskRetry).Show();
	}
	/// <summary>
	/// Stores the anti-cheating data, then asks the sync manager for data. With data the floor is
	/// retried at once; without it, the success and cancel actions are stored and a token refresh
	/// is requested with the same retry state.
	/// </summary>
	public void ProceedRetry()
	{
		RestoreGameplay.SetAntiCheatingData();

		var data = TencentManager.GetInstance().RequestSyncData(RetrySuccess, PromptPurchase, TencentManager.STATE_RETRY_CURRENT_FLOOR);
		if (data != null)
		{
			Game.RetryCurrentFloor(RetrySuccess, PromptPurchase, true, data);
		}
		else
		{
			TencentManager.successAction = RetrySuccess;
			TencentManager.cancelAction = PromptPurchase;
			TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_RETRY_CURRENT_FLOOR);
		}
	}
	/// <summary>
	/// Brings the run back: retry allowed again, wave-appropriate music, game-over overlay removed,
	/// all 30 gems hidden and reset, skills notified, and puzzle reappearance that ends with
	/// CheckEndBattleZoneFromRetry.
	/// </summary>
	void RetrySuccess()
	{
		FloorAttribute.cannotRetry = false;
		
		RestoreGameplay.retryTime++;
		RestoreGameplay.DisableMenu();

		AudioController.sfx.Play(Sound1.instance.rebirth);		
		if (currentBattleZoneIndex == totalBattleZone)
		{
			AudioController.bgm.Play(Game.runtimeData.currentFloor.bossMusic);				
		}
		else
		{
			AudioController.bgm.Play(Game.runtimeData.currentFloor.battleMusic);				
		}
		GameOverT.GetComponent<Remove_GameOver>().RemoveGO();
		
		for (int i=0; i<30; i++)
		{
			Puzzle.puzzleGems[i].myR.enabled = false;
		}
		Puzzle.ResetPuzzleImmediate();
		
		SkillInstance.RetrySuccessEvent();
		
		CoroutineControl.instance.StartCoroutine(Puzzle.AniAppear(true,CheckEndBattleZoneFromRetry));
		// HP is refilled directly; ApplyEffectToPlayer(0) then only refreshes the bar and text,
		// since a magnitude of 0 records no heal or damage.
		PlayerData.mCurrentHP = PlayerData.mMaxHP;
		ApplyEffectToPlayer(0);
		
		// gameState 0 is saved before play resumes, so a restore from here starts in normal play.
		RestoreGameplay.gameState = 0;
		RestoreGameplay.SaveGame();
		GameStateManager.Flush();
	}
	void RetryFailed()
	{
		
	}
	/// <summary>
	/// Builds a dialog of three hint rows. Each row ends the game and sends the player to a
	/// different view: inventory, shop or world map.
	/// </summary>
	void GiveUpRetry()
	{
		DialogBuilder db = new DialogBuilder();
		db.SetTitle(Locale.t("LABEL_TC_17"));
		HintsOnDefeat hod = ResourcesManager.PrefabLoader.Load<HintsOnDefeat>(ResourcesManager.PrefabLoader.ID.HintsOnDefeat_Prefab);
		hod.Setup (Locale.t("MENU_44"), "<color=#b0b0b0>" + Locale.t("LABEL_TC_18")+ "</color>", true);
		HintsOnDefeat hod2 = ResourcesManager.PrefabLoader.Load<HintsOnDefeat>(ResourcesManager.PrefabLoader.ID.HintsOnDefeat_Prefab);
		hod2.Setup (Locale.t("LABEL_TC_19"), "<color=#b0b0b0>" + Locale.t("LABEL_TC_20")+ "</color>", true);
		HintsOnDefeat hod3 = ResourcesManager.PrefabLoader.Load<HintsOnDefeat>(ResourcesManager.PrefabLoader.ID.HintsOnDefeat_Prefab);
		hod3.Setup (Locale.t("LABEL_TC_21"), "<color=#b0b0b0>" + Locale.t("LABEL_TC_22")+ "</color>", false);
		db.AddLinearSubView_V(hod.gameObject, ()=>{
			DialogBuilder.Hide();
			Game.runtimeData.afterGameplayView = ViewIndex.INVENTORY_TAB_LIST;
			RestoreGameplay.End(false, false, true);
		});
		db.AddLinearSubView_V(hod2.gameObject, ()=>{
			DialogBuilder.Hide();
			Game.runtimeData.afterGameplayView = ViewIndex.SHOP_GACHA_MENU;
			RestoreGameplay.End(false, false, true);
		});
		db.AddLinearSubView_V(hod3.gameObject, ()=>{
			DialogBuilder.Hide();
			Game.runtimeData.afterGameplayView = ViewIndex.WORLDMAP_WORLD_MAP;
			RestoreGameplay.End(false, false, true);
		});
		db.Show(false);
	}


	public void HpRecoverEffectPlay() {
		HPRecoverEffect.Play();
		HPRecoverEffect1.Play();
		HPRecoverEffect2.Play ();
	}
	public void HpRecoverEffectStop() {
		HPRecoverEffect.Stop();
		HPRecoverEffect1.Stop();
		HPRecoverEffect2.Stop ();
	}

	public Vector3 HpIconPos() {
		// Returns a point 0.1 units right of the bar group's left edge (centre x minus half the
		// screen width) and 0.2 below the bar's rest height.
		return new Vector3(newHPBarT.position.x - GUILibObject.width / 2f + 0.1f, oHPBarPos.y-0.2f, -4.7f);
	}

	/// <summary>
	/// Returns the element's prefab, not an instance, and plays the element's attack sound unless
	/// told not to.
	/// </summary>
	public GameObject GetSmallEffect(int element,bool playAudio = true)
	{
		if(playAudio){
			AudioController.sfx.Play(Sound1.instance.middleAttackEffect[element]);				
		}
		return BriviriaParticleBank.instance.smallEffects[element];
	}
	public GameObject GetEffect(int element,bool playAudio = true)
	{
		if(playAudio){
			AudioController.sfx.Play(Sound1.instance.middleAttackEffect[element]);				
		}
		return BriviriaParticleBank.instance.effects[element];
	}
	public GameObject GetEffect2(int element)
	{
		AudioController.sfx.Play(Sound1.instance.middleAttackEffect[element]);	
		return BriviriaParticleBank.instance.effects2[element];
	}
	
	/// <summary>
	/// Ignored after Victory. Deaths are counted only from normal play, so a restored lost state is
	/// not counted again. In the tutorial past its intro, an OK dialog refills HP. Otherwise it
	/// sets gameState to 3 when retry is blocked or 2 otherwise, saves, and shows the lost effect
	/// after 1.5 s.
	/// </summary>
	public IEnumerator GameOver()
	{
		if (RestoreGameplay.gameState == 1)
		{
			yield break;
		}
		if (RestoreGameplay.gameState == 0)
		{
			RestoreGameplay.dieTime++;
		}
		if (Game.tutorialMode && TutorialController.currentStep > TutorialController.TutorialStep.INTRO)
		{
			RestoreGameplay.EnableMenu();
			DialogBuilder db = new DialogBuilder();
			db.SetTitle(Locale.t("TUTORIAL_61"));
			db.AddButton(Locale.t("LABEL_OK"), ()=>{
				PlayerData.mCurrentHP = PlayerData.mMaxHP;
				RestoreGameplay.DisableMenu();
				instance.ApplyEffectToPlayer(0);
			}, false, true);
			db.Show();
			yield break;
		}
		AudioController.sfx.Play(Sound1.instance.gameOver);		
		AudioController.bgm.Play(TOS.BgmId.NONE);
		if (FloorAttribute.cannotRetry)
		{
			RestoreGameplay.gameState = 3;
		}
		else {
			RestoreGameplay.gameState = 2;
		}
		RestoreGameplay.SaveGame();
		GUILibObject.DisableGUIButton();
		
		yield return new WaitForSeconds(0.5f);
		
		OnOffActiveSkill.DeActivateAll();
		
		Puzzle.instance.GameOver();
		
		yield return new WaitForSeconds(1.0f);

		// Tutorial runs at or before the intro step fade the screen to black over 2 s instead of
		// showing the lost effect.
		if (!Game.tutorialMode || TutorialController.currentStep > TutorialController.TutorialStep.INTRO)
		{
			// The lost effect is created only once and kept in GameOverT, which RetrySuccess
			// clears through Remove_GameOver.
			if (GameOverT == null)
			{
				GameOverT = (Instantiate(Resources.Load("LostEffect"), new Vector3(1.88f,-2.5f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Quaternion.identity) as GameObject).transform;
			}
		}
		else
		{
			GUILibObject.currentGUILayer	= 12;
			GUILib.startUsePureColorShader();
			var tpic = GUILib.addPic(0, 0, 1, 1);
			tpic.gameObject.AddComponent<Animate_Color>().init(new Color[]{new Color(0, 0, 0, 0), new Color(0, 0, 0, 1)}, 2, CurveMode.linear, 2, AniEndAction.destroyGO);
			GUILib.endUseGUIShader();
		}
	}
	/// <summary>
	/// Ignored once GameOver has set gameState to 2 or 3. Otherwise it saves gameState 1 before the
	/// victory effects, so a restore from here resumes as a win.
	/// </summary>
	public void Victory()
	{
		if (RestoreGameplay.gameState == 2 || RestoreGameplay.gameState == 3)
		{
			return;
		}
		
		AudioController.bgm.Play(TOS.BgmId.NONE);
		RestoreGameplay.gameState = 1;
		RestoreGameplay.SaveGame();
		
		AudioController.sfx.Play(Sound1.instance.victory);				

		StartCoroutine(PlayVictoryEffect());
		StartCoroutine(RestoreGameplay.End(4,true));
	}

	/// <summary>
	/// Shows the killer icon on each living enemy whose next attack CalculateCanKill expects to
	/// bring HP to zero, and removes the icon from every other enemy.
	/// </summary>
	public static void CalculateDisplayKiller()
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (CalculateCanKill(BattleZoneEnemy[i]))
			{
				if (!BattleZoneEnemy[i].isDead)
				{
					BattleZoneEnemy[i].DisplayKiller();
				}
			}
			else
			{
				if (BattleZoneEnemy[i].killerIconT != null)
				{
					Destroy(BattleZoneEnemy[i].killerIconT.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Same check as the method above, for one enemy.
	/// </summary>
	public static void CalculateDisplayKiller(EnemyInstance enemyInstance)
	{
		if (CalculateCanKill(enemyInstance))
		{
			if (!enemyInstance.isDead)
			{
				enemyInstance.DisplayKiller();
			}
		}
		else
		{
			if (enemyInstance.killerIconT != null)
			{
				Destroy(enemyInstance.killerIconT.gameObject);
			}
		}
	}
	
	IEnumerator PlayVictoryEffect()
	{
		// The victory effect appears 0.6 s after the victory sound, under the per-game destroy
		// root.
		yield return new WaitForSeconds(0.6f);
		(Instantiate(Resources.Load("VictoryEffect"), new Vector3(1.88f,-1.13f,-18.4f), Quaternion.identity) as GameObject)
			.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
	}
	
	
	/// <summary>
	/// Flashes the round count of enemies with fewer than 4 rounds to go. The colour is
	/// |sin(flashFactor * π * (4 - rounds))|, so 3 rounds left gives one red-to-white swing per
	/// 1.25 s cycle and 1 round left gives three. The text's alpha is kept.
	/// </summary>
	public void UpdateRoundTextColor()
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i] != null && BattleZoneEnemy[i].mData.mReadyRound < 4)
			{
				float thisAlpha = BattleZoneEnemy[i].roundLeft_JText.myR.material.color.a;
				Color targetCo = Color.Lerp(Color.red,Color.white,Mathf.Abs(Mathf.Sin(Labyrinth.flashFactor*3.14f*(4-BattleZoneEnemy[i].mData.mReadyRound))));
				targetCo.a = thisAlpha;
				BattleZoneEnemy[i].roundLeft_JText.myR.material.color = targetCo;
			}
		}
	}
	
	/// <summary>
	/// Example: totalTime 1.25 and timeFactor 1.3 wrap to 0.05, giving flashFactor 0.04. timePause
	/// freezes the flashing.
	/// </summary>
	private void _UpdateFlashFactor()
	{
		if (!timePause)
		{
			timeFactor += Time.deltaTime;
			if (timeFactor > totalTime)
			{
				timeFactor -= totalTime;
			}
			
			flashFactor = timeFactor/totalTime;
		}
	}
	
	
	/// <summary>
	/// Seeds every prediction from real HP; ReInitBattleZoneEnemyPredict does the same thing.
	/// </summary>
	public static void InitBattleZoneEnemyPredict()
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			BattleZoneEnemy[i].predictHP = BattleZoneEnemy[i].mData.mCurrentHP;
		}
	}
	public static void ReInitBattleZoneEnemyPredict()
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			BattleZoneEnemy[i].predictHP = BattleZoneEnemy[i].mData.mCurrentHP;
		}
	}
	
	/// <summary>
	/// Does nothing for a null enemy, which callers rely on when no target is found.
	/// </summary>
	public static void DoSingleAttackPredit(float actualDamage, EnemyInstance enemyInstance)
	{
		if (enemyInstance != null)
		{
			enemyInstance.predictHP -= actualDamage;
		}
	}
	/// <summary>
	/// Lowers each enemy's predictHP by what PredictHurt expects a hit-all attack to deal. Dead
	/// enemies count as 0.
	/// </summary>
	public void DoFullAttackPredit(float damage, int element,PlayerMonsterInstance attacker, bool ignoreElement, bool canZero, int attackType)
	{
		for (int i=0; i<totalBattleZoneEnemy; i++)
		{
			BattleZoneEnemy[i].predictHP -= PredictHurt(damage, element, BattleZoneEnemy[i],attacker, ignoreElement, canZero, true, attackType);
		}
	}
	/// <summary>
	/// Keeps the locked target while its predictHP is positive and subtracts the damage
	/// PredictHurt's pipeline would give. Otherwise it picks a new target. Example: 600 after
	/// element adjustment minus defence 100 gives 500, while defence 700 gives -100, floored to 1,
	/// or to 0 when canZero.
	/// </summary>
	public EnemyInstance GetLockedAttackTarget(EnemyInstance lockedTarget, PlayerMonsterInstance attacker, float damage, int element, bool canZero = false, bool ignoreDefence = false, bool ignoreElement = false, int attackType = 8)
	{
		if (lockedTarget.predictHP <= 0)
		{
			// Note the inversion: ignoreDefence is passed as the picker's considerDefence.
			lockedTarget = GetPlayerMonsterSingleAttackTagert(attacker, damage, element, canZero, !ignoreDefence, ignoreElement, attackType);
		}
		else
		{
			SkillInstance.AlterToEnemyDamageEvent(attacker, ref damage, element, lockedTarget, ref ignoreElement, true, attackType);
			if (!ignoreElement)
			{
				damage = Element.CountElementEffectDamage(damage, element, lockedTarget.mData.mElement);
			}
			if (!ignoreDefence)
			{
				damage -= lockedTarget.mData.mDefence;
			}
			if (damage <= 1)
			{
				if (canZero)
				{
					damage = 0;
				}
				else
				{
					damage = 1f;
				}
			}
			
			SkillInstance.AlterToEnemyDamageAfterDefenceEvent(attacker, ref damage, ref damage, element, lockedTarget, true, attackType);
			
			// An instant-kill target is predicted to take one more than its current HP.
			if (lockedTarget.isInstantKill)
			{
				damage = lockedTarget.mData.mCurrentHP+1;
			}
			
			DoSingleAttackPredit(damage, lockedTarget);
		}
		
		
		return lockedTarget;
	}
	/// <summary>
	/// Runs the same damage pipeline on the given target without checking whether it is already
	/// predicted dead, and only updates the prediction.
	/// </summary>
	public void ForceLockedAttackTarget(EnemyInstance lockedTarget, PlayerMonsterInstance attacker, float damage, int element, bool canZero = false, bool ignoreDefence = false, bool ignoreElement = false, int attackType = 8)
	{
		SkillInstance.AlterToEnemyDamageEvent(attacker, ref damage, element, lockedTarget, ref ignoreElement, true, attackType);
		if (!ignoreElement)
		{
			damage = Element.CountElementEffectDamage(damage, element, lockedTarget.mData.mElement);
		}
		if (!ignoreDefence)
		{
			damage -= lockedTarget.mData.mDefence;
		}
		if (damage <= 1)
		{
			if (canZero)
			{
				damage = 0;
			}
			else
			{
				damage = 1f;
			}
		}
		
				SkillInstance.AlterToEnemyDamageAfterDefenceEvent(attacker, ref damage, ref damage, element, lockedTarget, true, attackType);

		if (lockedTarget.isInstantKill)
		{
			damage = lockedTarget.mData.mCurrentHP+1;
		}
		
		DoSingleAttackPredit(damage, lockedTarget);
	}
	/// <summary>
	/// Damage pipeline: skill pre-hook (which may set ignoreElement), element adjustment, defence,
	/// a floor of 1 (or 0 with canZero), skill post-hook, then an instant-kill override. It returns
	/// 0 for a dead enemy.
	/// </summary>
	private float PredictHurt(float damage, int element, EnemyInstance enemyInstance, PlayerMonsterInstance attacker, 
		bool ignoreElement = false, bool canZero = false, bool considerDefense = true, int attackType = 8)
	{

		if (enemyInstance.isDead)
		{
			return 0;
		}

		SkillInstance.AlterToEnemyDamageEvent(attacker, ref damage, element, enemyInstance, ref ignoreElement, true, attackType);
		
		if (!ignoreElement)
		{
			damage = Element.CountElementEffectDamage(damage, element, enemyInstance.mData.mElement);
		}
		
		if (considerDefense)
		{
			damage -= enemyInstance.mData.mDefence;
		}
		
		if (damage <= 1)
		{
			if (canZero)
			{
				damage = 0;
			}
			else
			{
				damage = 1;
			}
		}
		
		SkillInstance.AlterToEnemyDamageAfterDefenceEvent(attacker, ref damage, ref damage, element, enemyInstance, true, attackType);
		
		if (enemyInstance.isInstantKill)
		{
			damage = enemyInstance.mData.mCurrentHP+1;
		}
		
		return damage;
	}
	
	/// <summary>
	/// Picks the single target for an attack and predicts the hit on it. Each enemy with HP above
	/// zero is scored by its damage through the same pipeline and by damage divided by max HP.
	/// Example with 400 damage: A at 300 predicted of 1000 max scores 0.4 and dies, so A beats B at
	/// 2000 of 2000, which scores 0.2 and survives.
	/// </summary>
	public EnemyInstance GetPlayerMonsterSingleAttackTagert(PlayerMonsterInstance attacker, float damage, int element, bool canZero = false, bool considerDefence = true, bool ignoreElement = false, int attackType = 8)
	{
		int enemyNum = BattleZoneEnemy.Count;

		EnemyInstance bestAimTarget = null;
		float bestAimTargetActualDamage = 0;
		float bestAimTargetActualDamageRate = 0;
		bool bestAimTargetKill = false;
		for (int i = 0; i < enemyNum; ++i)
		{
			// Enemies with no real HP left are never chosen.
			if (BattleZoneEnemy[i].mData.mCurrentHP <= 0)
			{
				continue;
			}
			
			EnemyInstance thisEnemy = BattleZoneEnemy[i];
			float thisActualDamage = damage;
			
			SkillInstance.AlterToEnemyDamageEvent(attacker, ref thisActualDamage, element, thisEnemy, ref ignoreElement, true, attackType);

			if (!ignoreElement)
			{
				thisActualDamage = Element.CountElementEffectDamage(thisActualDamage, element, thisEnemy.mData.mElement);
			}
			if (considerDefence)
			{
				thisActualDamage -= thisEnemy.mData.mDefence;
			}
			if (thisActualDamage <= 1)
			{
				if (canZero)
				{
					thisActualDamage = 0;
				}
				else
				{
					thisActualDamage = 1;
				}
			}
			
			SkillInstance.AlterToEnemyDamageAfterDefenceEvent(attacker, ref thisActualDamage, ref thisActualDamage, element, thisEnemy, true, attackType);
			
			if (thisEnemy.isInstantKill)
			{
				thisActualDamage = thisEnemy.mData.mCurrentHP+1;
			}
			
			float predictHp = BattleZoneEnemy[i].predictHP;
			float thisActualDamageRate = thisActualDamage/(BattleZoneEnemy[i].mData.mMaxHP);
			
			// Enemies predicted dead are skipped unless one is the last in the list and nothing
			// has been chosen yet, in which case it is taken and predicted as a last resort.
			if (predictHp <= 0 && i+1 != enemyNum)
			{
				continue;
			}
			else if (i+1 == enemyNum && bestAimTarget == null)
			{
				bestAimTarget = thisEnemy;
				bestAimTargetActualDamage = thisActualDamage;
				bestAimTargetActualDamageRate = thisActualDamageRate;
				
					DoSingleAttackPredit(bestAimTargetActualDamage, bestAimTarget);
				
				return bestAimTarget;
			}
			else
			{
				// The first live candidate seeds the choice. After that a killable enemy beats any
				// non-killable one, ties among killable enemies go to the higher damage-to-max-HP
				// ratio, and without a kill the highest ratio wins.
				if (bestAimTarget == null && predictHp > 0)
				{
					bestAimTarget = thisEnemy;
					bestAimTargetKill = thisActualDamage > predictHp;
					
					bestAimTargetActualDamageRate = thisActualDamageRate;
					bestAimTargetActualDamage = thisActualDamage;
				}
				else if (bestAimTargetKill)
				{
					if (thisActualDamage >= predictHp)
					{
						if (bestAimTargetActualDamageRate < thisActualDamageRate && predictHp > 0)
						{
							bestAimTarget = thisEnemy;
							bestAimTargetKill = true;
							bestAimTargetActualDamageRate = thisActualDamageRate;
							bestAimTargetActualDamage = thisActualDamage;
						}
					}
					else
					{
						continue;
					}
				}
				else
				{
					if (thisActualDamage > predictHp && predictHp > 0)
					{
						bestAimTarget = thisEnemy;
						bestAimTargetActualDamageRate = thisActualDamageRate;
						bestAimTargetKill = true;
						bestAimTargetActualDamage = thisActualDamage;
					}
					else if (bestAimTargetActualDamageRate < thisActualDamageRate && predictHp > 0)
					{
						bestAimTarget = thisEnemy;
						bestAimTargetActualDamageRate = thisActualDamageRate;
						bestAimTargetKill = false;
						bestAimTargetActualDamage = thisActualDamage;
					}
				}
			}
		}

			// Returns null when every enemy's HP is zero or less; the prediction call ignores
			// null.
			DoSingleAttackPredit(bestAimTargetActualDamage, bestAimTarget);

		return bestAimTarget;
	}

	/// <summary>
	/// Resets the current item and the money counters for a new floor.
	/// </summary>
	private void InitItem()
	{
		itemToPick = null;
		totalGotItem = 0;
		totalGotMoney = 0;
		currentMoney = 0;
	}

	/// <summary>
	/// After 0.3 s, drops loot under the enemy's face: type 3 a card, type 1 a treasure when the
	/// money is nonzero, type 4 another item. The drop is tracked in itemArray and item_T.
	/// </summary>
	public IEnumerator DropItem(EnemyInstance enemyInstance)
	{
		Vector3 aimPos = GUILib.cameraPosToGUICameraPos(enemyInstance.monsterFaceT.position);
		aimPos.z -= 0.1f;
		
		yield return new WaitForSeconds(0.3f);
		
		GameObject theItem = null;
		if (enemyInstance.mData.lootType == 3)
		{
			theItem = Instantiate(card_Prefab,new Vector3(aimPos.x, -1.3f, GUILib.getLayerZPos(GUIDepthLayer.droppedCard)),Quaternion.identity) as GameObject;
			itemHandler = theItem.GetComponent<CardController>();
			itemToPick = theItem.transform;
			itemHandler.ChangeToIdle(enemyInstance);
		}
		else if (enemyInstance.mData.lootType == 1 && enemyInstance.mData.mTreasureMoney != 0)
		{
			theItem = Instantiate(BriviriaParticleBank.instance.Treasure_Prefab,new Vector3(aimPos.x, -1.5f, GUILib.getLayerZPos(GUIDepthLayer.droppedCard)),Quaternion.identity) as GameObject;
			theItem.GetComponent<TreasureController>().money = enemyInstance.mData.mTreasureMoney;
			itemToPick = theItem.transform;
		}
		else if (enemyInstance.mData.lootType == 4)
		{
			theItem = Instantiate(BriviriaParticleBank.instance.DropItem,new Vector3(aimPos.x, -1.4f, GUILib.getLayerZPos(GUIDepthLayer.droppedCard)),Quaternion.identity) as GameObject;
			theItem.GetComponent<OtherItemController>().SetUp(enemyInstance);
			itemToPick = theItem.transform;
		}
		
		theItem.transform.parent = transform;
		itemArray.Add(theItem);
		item_T.Add(itemToPick);
	}

	/// <summary>
	/// Rebuilds a card drop from saved wave data when a restore finds its enemy already dead.
	/// </summary>
	public void reCreateCard(float posX , int rare, int cardId)
	{
		GameObject theItem = null;
		
		AudioController.sfx.Play(Sound1.instance.dropCard);

		Vector3 createPos = new Vector3(posX, -1.3f, GUILib.getLayerZPos(GUIDepthLayer.droppedCard));
		
		theItem = Instantiate(card_Prefab,createPos,Quaternion.identity) as GameObject;
		itemHandler = theItem.GetComponent<CardController>();
		itemToPick = theItem.transform;
		
		itemHandler.ChangeToIdle(rare, cardId);
		
		itemArray.Add(theItem);
		item_T.Add(itemToPick);
		
		theItem.transform.parent = transform;
	}
	/// <summary>
	/// Rebuilds a treasure drop with the given money amount.
	/// </summary>
	public void reCreateTreasure(float posX , int amount)
	{
		GameObject theItem = null;
		
		AudioController.sfx.Play(Sound1.instance.dropCard);
		
		Vector3 createPos = new Vector3(posX, -1.5f, GUILib.getLayerZPos(GUIDepthLayer.droppedCard));
		theItem = Instantiate(BriviriaParticleBank.instance.Treasure_Prefab,createPos,Quaternion.identity) as GameObject;
		theItem.GetComponent<TreasureController>().money = amount;
		itemToPick = theItem.transform;

        itemArray.Add(theItem);
        item_T.Add(itemToPick);

        theItem.transform.parent = transform;
	}
	/// <summary>
	/// Rebuilds another-item drop from its item id.
	/// </summary>
	public void reCreateOtherItem(float posX, int itemID)
	{
		GameObject theItem = null;
		
		AudioController.sfx.Play(Sound1.instance.dropCard);
		Vector3 createPos = new Vector3(posX, -1.4f, GUILib.getLayerZPos(GUIDepthLayer.droppedCard));
		theItem = Instantiate(BriviriaParticleBank.instance.DropItem,createPos,Quaternion.identity) as GameObject;
		
		theItem.GetComponent<OtherItemController>().SetUp(itemID);
		itemToPick = theItem.transform;
		itemArray.Add(theItem);
		item_T.Add(itemToPick);
		
		theItem.transform.parent = transform;
	}

	/// <summary>
	/// Starts counting the display up to totalGotMoney in about one second. The rate is half the
	/// gap, and _UpdateMoney adds it twice per second. Example: 300 target from 100 gives rate 100,
	/// so the display reaches 300 after 1 s.
	/// </summary>
	public void PickUpMoney()
	{
		UpdateControl.myEvent += _UpdateMoney;
		moneyIncreaseRate = (totalGotMoney - currentMoney)/2;
	}
	/// <summary>
	/// Stops and unsubscribes once the target is passed, clamping the display to the exact total.
	/// </summary>
	private void _UpdateMoney()
	{
		currentMoney += moneyIncreaseRate*Time.deltaTime*2;
		if (currentMoney > totalGotMoney)
		{
			currentMoney = totalGotMoney;
			UpdateControl.myEvent -= _UpdateMoney;
		}
		money_JText.text = (int)currentMoney+string.Empty;
	}

	/// <summary>
	/// Replaces the enemy in place with its child's data. It rebuilds the face and tap area centred
	/// on screen, recomputes geometry, marks it evolved, keeps the boss icon and gives it an
	/// EvolvedTrait holding the old monster id. It then saves, reseeds predictions and refreshes
	/// killer icons.
	/// </summary>
	public void Evolve(EnemyInstance enemyInstance)
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i] == enemyInstance)
			{
				int oldMonsterId = enemyInstance.mData.mData.monsterId;
				GUILibObject.currentGUILayer = -12;
				
				EnemyData newData = new EnemyData(i, enemyInstance.mData.mData.child, enemyInstance);
				newData.enemyAttribute = enemyInstance.mData.enemyAttribute;
				// In the tutorial the child's own attribute replaces the inherited one.
				if (Game.tutorialMode)
				{
					newData.enemyAttribute = EnemyAttribute.initEnemyAttribute[(int)enemyInstance.mData.mData.child.characteristic]();
					if (newData.enemyAttribute != null)
					{
						newData.enemyAttribute.Activate(BattleZoneEnemy[i]);
					}
				}
				
				Destroy(enemyButtonT[i].gameObject);
				Destroy(BattleZoneEnemy[i].monsterFaceT.gameObject);
				
				Texture tex = GetMonsterTex(newData.mData.monsterId);
				// The evolved enemy is centred on its own (start = 0.5 - width / 2) and is not
				// re-laid out with the others.
				currentEnemyStartPos = 0.5f - newData.width/2;
				Transform faceT = GUI3DLib.addPic(currentEnemyStartPos, (4f-newData.heightPortion)/4f*0.59f, newData.width, newData.height*GUI3DLib.widthToHeight, tex, newData.GetUVGamePlay(tex));
				enemyInstance.MonsterPowerUp(CreateRect.tmpMesh, tex, faceT.position);
				
				enemyButtonT[i] = GUILib.addButton(currentEnemyStartPos, (4f-newData.heightPortion)/4f*0.59f*0.44444f, newData.width, newData.height*GUI3DLib.widthToHeight*0.44444f, null, EnemyButtonDown, null, EnemyButtonOver);
				GUILibObject.tmpGO.AddComponent<EnemyInstanceReference>().enemyInstance = BattleZoneEnemy[i];
				Destroy(enemyButtonT[i].renderer);
				enemyButtonT[i].parent = faceT;
				
				BattleZoneEnemy[i].normalisedWidth = newData.width;
				BattleZoneEnemy[i].normalisedHeightRelateToWidth = newData.height;
				BattleZoneEnemy[i].normalisedHeight = newData.height*GUI3DLib.widthToHeight;
				BattleZoneEnemy[i].x = currentEnemyStartPos;
				BattleZoneEnemy[i].y = (4f-newData.heightPortion)/4f*0.59f;
				BattleZoneEnemy[i].yRelateToWidth = BattleZoneEnemy[i].y*GUILibObject.heightToWidth;
				BattleZoneEnemy[i].centerX = BattleZoneEnemy[i].x + BattleZoneEnemy[i].normalisedWidth/2;
				BattleZoneEnemy[i].centerY = BattleZoneEnemy[i].y + BattleZoneEnemy[i].normalisedHeight/2;
				BattleZoneEnemy[i].centerYRelateToWidth = BattleZoneEnemy[i].centerY*GUILibObject.heightToWidth;
				
				Vector3 size = faceT.renderer.bounds.size;
				// Camera directions 1 and 3 measure world width along x; other directions measure
				// it along z.
				if (LabyrinthCamera.cameraDirection == 1 || LabyrinthCamera.cameraDirection == 3)
				{
					BattleZoneEnemy[i].width = size.x;
				}
				else
				{
					BattleZoneEnemy[i].width = size.z;
				}
				BattleZoneEnemy[i].height = size.y;
				
				BattleZoneEnemy[i].ReInit(newData, faceT, currentEnemyStartPos);
				BattleZoneEnemy[i].shadowGO.renderer.sharedMaterial = MaterialLib.shadowMatWithColor;
				BattleZoneEnemy[i].evolved = 1;
				
				if (enemyInstance.mData.enemyAttribute != null)
				{
					BattleZoneEnemy[i].DisplayBossIcon(BattleZoneEnemy[i].lastBossIconUsed);
				}
				
				currentEnemyStartPos += newData.width;
				
				enemyInstance.trait = new EvolvedTrait();
				((EvolvedTrait)enemyInstance.trait).Init(oldMonsterId, enemyInstance);
				
				RestoreGameplay.SaveGame();
				
				InitBattleZoneEnemyPredict();
				CalculateDisplayKiller();
				return;
			}
		}
	}

	/// <summary>
	/// Shows the enemy's description and listens for the release. Pressing the locked enemy unlocks
	/// it; pressing another one moves the lock there.
	/// </summary>
	private static void EnemyButtonDown(Transform t)
	{
		EnemyInstance enemyInstance = t.GetComponent<EnemyInstanceReference>().enemyInstance;
		EnemyAttributeDescription.Display(enemyInstance);
		DetectGUIButton.globalMouseUpEvent += EnemyButtonGlobalMouseUp;
		
		bool haveLocked = _HaveThisLockedTarget(enemyInstance);
		
		if (numSelectedTarget >= 1)
		{
			UnlockAllTarget();
		}
		
		if (!haveLocked)
		{
			AddTarget(enemyInstance);
		}
		
		if (numSelectedTarget >= 1)
		{
			haveEnemyButtonDown = true;
		}
	}
	/// <summary>
	/// While the press is held, dragging onto an enemy tries to lock it too, subject to AddTarget's
	/// one-target limit.
	/// </summary>
	private static void EnemyButtonOver(Transform t)
	{
		if (haveEnemyButtonDown)
		{
			AddTarget(t.GetComponent<EnemyInstanceReference>().enemyInstance);
		}
	}
	/// <summary>
	/// Ignores duplicates, dead or dying enemies, and any add beyond one target. The mark is placed
	/// at the enemy's button position and keeps its own depth.
	/// </summary>
	private static void AddTarget(EnemyInstance enemyInstance)
	{
		for (int i=0; i<numSelectedTarget; i++)
		{
			if (allSelectedTargets[i] == enemyInstance)
			{
				return;
			}
		}
		
		if (!enemyInstance.isDead && !enemyInstance.waitingToDie && numSelectedTarget < 1)
		{
			allSelectedTargets[numSelectedTarget] = enemyInstance;
			targetMarkT[numSelectedTarget].position = new Vector3(enemyButtonT[enemyInstance.mData.monsterIndex].position.x, enemyButtonT[enemyInstance.mData.monsterIndex].position.y, targetMarkT[0].position.z);
			targetMarkGO[numSelectedTarget].SetActive(true);
			numSelectedTarget++;
			
			if (numSelectedTarget == 1)
			{
				firstTargetTextR.enabled = false;
			}
			else
			{
				firstTargetTextR.enabled = true;
			}
		}
	}
	/// <summary>
	/// Ends the drag and removes itself from the global release event.
	/// </summary>
	private static void EnemyButtonGlobalMouseUp()
	{
		haveEnemyButtonDown = false;
		DetectGUIButton.globalMouseUpEvent -= EnemyButtonGlobalMouseUp;
	}
	public static bool _HaveThisLockedTarget(EnemyInstance enemyInstance)
	{
		for (int i=0; i<numSelectedTarget; i++)
		{
			if (allSelectedTargets[i] == enemyInstance)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Removes one locked target, shifting later entries down and moving their marks. With the
	/// current one-slot size only the single-entry branch can run.
	/// </summary>
	public static void UnlockTarget(EnemyInstance enemyInstance)
	{
		int targetIndex = -1;
		for (int i=0; i<numSelectedTarget; i++)
		{
			if (allSelectedTargets[i] == enemyInstance)
			{
				targetIndex = i;
				break;
			}
		}
		
		if (targetIndex == -1)
		{
			return;
		}
		
		if (numSelectedTarget == 1)
		{
			allSelectedTargets[0] = null;
		}
		else
		{
			for (int i=targetIndex; i<numSelectedTarget-1; i++)
			{
				allSelectedTargets[i] = allSelectedTargets[i+1];
				targetMarkT[i].position = new Vector3(enemyButtonT[allSelectedTargets[i].mData.monsterIndex].position.x, enemyButtonT[allSelectedTargets[i].mData.monsterIndex].position.y, targetMarkT[0].position.z);
			}
		}
		
		numSelectedTarget--;
		targetMarkGO[numSelectedTarget].SetActive(false);
		
		if (numSelectedTarget == 1)
		{
			firstTargetTextR.enabled = false;
		}
	}
	/// <summary>
	/// Clears every lock and hides its mark.
	/// </summary>
	public static void UnlockAllTarget()
	{
		for (int i=0; i<numSelectedTarget; i++)
		{
			allSelectedTargets[i] = null;
			targetMarkGO[i].SetActive(false);
		}
		numSelectedTarget = 0;
	}

	/// <summary>
	/// Hints are shown only on enemies that are neither dead nor dying; UnDisplayAttackHint clears
	/// all of them.
	/// </summary>
	public void DisplayAttackHint(int element)
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (!BattleZoneEnemy[i].isDead && !BattleZoneEnemy[i].waitingToDie)
			{
				BattleZoneEnemy[i].DisplayAttackHint(element);
			}
		}
	}
	public void UnDisplayAttackHint()
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			BattleZoneEnemy[i].UnDisplayAttackHint();
		}
	}

	/// <summary>
	/// Takes the first N bank entries for the current wave's N enemies and builds their data with
	/// list indexes. It also adds their widths to totalEnemyWidth, which FormEnemy has just zeroed.
	/// </summary>
	private EnemyData[] ReadyEnemyInstance()
	{
		totalBattleZoneEnemy = Game.runtimeData.currentWave.enemies.Count;
		EnemyData[] enemyData = new EnemyData[totalBattleZoneEnemy];
		
		BattleZoneEnemy.Clear();
		BattleZoneEnemy.Capacity = totalBattleZoneEnemy;
		BattleZoneEnemy = new List<EnemyInstance>();
		BattleZoneEnemy.Capacity = totalBattleZoneEnemy;
		
		for (int i=0; i<totalBattleZoneEnemy; i++)
		{
			BattleZoneEnemy.Add(enemyInstanceBank[i]);
		}
		
		for (int i=0; i<totalBattleZoneEnemy; i++)
		{
			enemyData[i] = new EnemyData(i, Game.runtimeData.currentWave.enemies[i], BattleZoneEnemy[i]);
			totalEnemyWidth += enemyData[i].width;
		}
		
		return enemyData;
	}
	/// <summary>
	/// Rebuilds only the enemies listed in the save. Each keeps its saved monster index into the
	/// wave, and evolved ones use the wave enemy's child data.
	/// </summary>
	private EnemyData[] ReadyEnemyInstanceFromRestore()
	{
		totalBattleZoneEnemy = RestoreGameplay.tmpEnemyInfo.Length;
		EnemyData[] enemyData = new EnemyData[totalBattleZoneEnemy];
		
		BattleZoneEnemy.Clear();
		BattleZoneEnemy.Capacity = RestoreGameplay.tmpEnemyInfo.Length;
		
		for (int i=0; i<totalBattleZoneEnemy; i++)
		{
			if (RestoreGameplay.tmpEnemyInfo[i].evolved == 0)
			{
				enemyData[i] = new EnemyData(RestoreGameplay.tmpEnemyInfo[i].monsterIndex, Game.runtimeData.currentWave.enemies[RestoreGameplay.tmpEnemyInfo[i].monsterIndex], enemyInstanceBank[i]);
			}
			else
			{
				enemyData[i] = new EnemyData(RestoreGameplay.tmpEnemyInfo[i].monsterIndex, Game.runtimeData.currentWave.enemies[RestoreGameplay.tmpEnemyInfo[i].monsterIndex].child, enemyInstanceBank[i]);
			}
			totalEnemyWidth += enemyData[i].width;
			BattleZoneEnemy.Add(enemyInstanceBank[i]);
		}
		
		return enemyData;
	}
	/// <summary>
	/// Builds the wave's enemies, from saved data during a restore or fresh otherwise. It lays out
	/// faces and tap areas, stores geometry on each instance, restores HP, rounds, statuses, loot,
	/// attributes and traits when restoring, then updates the wave statistics.
	/// </summary>
	private void FormEnemy()
	{
		totalEnemyWidth = 0;
		GUILibObject.currentGUILayer = -12;
		
		EnemyData[] enemyData;
		if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
		{
			enemyData = ReadyEnemyInstanceFromRestore();
		}
		else
		{
			enemyData = ReadyEnemyInstance();
		}
		
		currentEnemyStartPos = 0.5f - totalEnemyWidth/2;
		
		for (int i=0; i<totalBattleZoneEnemy; i++)
		{
			Transform faceT;
			Texture tex = GetMonsterTex(enemyData[i].mData.monsterId);
			// Taller enemies sit lower: y = 0.625 - heightPortion * 0.078125 / 0.44444, clamped at
			// 0. Example: heightPortion 2 gives 0.273, and heightPortion 4 goes negative, so it
			// becomes 0.
			float posY = 0.625f - enemyData[i].heightPortion*0.078125f/0.44444f;
			if (posY < 0)
			{
				posY = 0;
			}
			
			// Restored enemies keep their saved x, and their button is stored under the saved
			// monster index so that it matches the index AddTarget looks up.
			if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
			{
				int monsterIndex = RestoreGameplay.tmpEnemyInfo[i].monsterIndex;
				faceT = GUI3DLib.addPic(RestoreGameplay.tmpEnemyInfo[i].startX, posY, enemyData[i].width, enemyData[i].height*GUI3DLib.widthToHeight, tex, enemyData[i].GetUVGamePlay(tex));
				enemyButtonT[monsterIndex] = GUILib.addButton(RestoreGameplay.tmpEnemyInfo[i].startX, posY*0.44444f, enemyData[i].width, enemyData[i].height*GUI3DLib.widthToHeight*0.44444f, null, EnemyButtonDown, null, EnemyButtonOver);
				Destroy(enemyButtonT[monsterIndex].renderer);
				enemyButtonT[monsterIndex].parent = faceT;
			}
			else
			{
				faceT = GUI3DLib.addPic(currentEnemyStartPos, posY, enemyData[i].width, enemyData[i].height*GUI3DLib.widthToHeight, tex, enemyData[i].GetUVGamePlay(tex));
				enemyButtonT[i] = GUILib.addButton(currentEnemyStartPos, posY*0.44444f, enemyData[i].width, enemyData[i].height*GUI3DLib.widthToHeight*0.44444f, null, EnemyButtonDown, null, EnemyButtonOver);
				Destroy(enemyButtonT[i].renderer);
				enemyButtonT[i].parent = faceT;
			}
			GUILibObject.tmpGO.AddComponent<EnemyInstanceReference>().enemyInstance = BattleZoneEnemy[i];
			
			BattleZoneEnemy[i].normalisedWidth = enemyData[i].width;
			BattleZoneEnemy[i].normalisedHeightRelateToWidth = enemyData[i].height;
			BattleZoneEnemy[i].normalisedHeight = enemyData[i].height*GUI3DLib.widthToHeight;
			if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
			{
				BattleZoneEnemy[i].x = RestoreGameplay.tmpEnemyInfo[i].startX;
			}
			else
			{
				BattleZoneEnemy[i].x = currentEnemyStartPos;
			}
			BattleZoneEnemy[i].y = posY;
			BattleZoneEnemy[i].yRelateToWidth = BattleZoneEnemy[i].y*GUILibObject.heightToWidth;
			BattleZoneEnemy[i].centerX = BattleZoneEnemy[i].x + BattleZoneEnemy[i].normalisedWidth/2;
			BattleZoneEnemy[i].centerY = BattleZoneEnemy[i].y + BattleZoneEnemy[i].normalisedHeight/2;
			BattleZoneEnemy[i].centerYRelateToWidth = BattleZoneEnemy[i].centerY*GUILibObject.heightToWidth;
			
			Vector3 size = faceT.renderer.bounds.size;
			if (LabyrinthCamera.cameraDirection == 1 || LabyrinthCamera.cameraDirection == 3)
			{
				BattleZoneEnemy[i].width = size.x;
			}
			else
			{
				BattleZoneEnemy[i].width = size.z;
			}
			BattleZoneEnemy[i].height = size.y;
			
			if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
			{
				BattleZoneEnemy[i].ReInit(enemyData[i], faceT, RestoreGameplay.tmpEnemyInfo[i].startX);
			}
			else
			{
				BattleZoneEnemy[i].ReInit(enemyData[i], faceT, currentEnemyStartPos);
			}
			
			// The round-text flasher is subscribed once, after the last enemy is placed.
			if (i == totalBattleZoneEnemy-1)
			{
				UpdateControl.myEvent += UpdateRoundTextColor;
			}
			
			currentEnemyStartPos += enemyData[i].width;
		}
		
		// Restores each enemy's HP, with the bar floored at 2% while alive (10 of 1000 shows
		// 0.02), its rounds until attack and its statuses, which are added through a delayed
		// coroutine.
		if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
		{
			for (int i=0; i<totalBattleZoneEnemy; i++)
			{
				BattleZoneEnemy[i].mData.mCurrentHP = RestoreGameplay.tmpEnemyInfo[i].currentHP;
				float hpRatio = RestoreGameplay.tmpEnemyInfo[i].currentHP/BattleZoneEnemy[i].mData.mMaxHP;
				if (hpRatio < 0.02f && hpRatio > 0)
				{
					hpRatio = 0.02f;
				}
				BattleZoneEnemy[i].newHPBar.ChangeTo(hpRatio, 0.1f);
				BattleZoneEnemy[i].mData.mReadyRound = RestoreGameplay.tmpEnemyInfo[i].readyRound;
				BattleZoneEnemy[i].UpdateRoundDisplay();
				
				for (int j=0; j<RestoreGameplay.tmpEnemyInfo[i].numOfStatus; j++)
				{
					StartCoroutine(BattleZoneEnemy[i].DelayAddStatus(RestoreGameplay.tmpEnemyInfo[i].enemyStatus[j]));
				}
			}
			
			// Enemies absent from the save are dead, so their loot is recreated at their x plus
			// half their width.
			float[] enemyXPos = EnemyData.GetEnemyXPosS();
			for (int i=0; i<Game.runtimeData.currentWave.enemies.Count; i++)
			{
				if (EnemyIsDeadofRestore(i) && Game.runtimeData.currentWave.enemies[i].lootItem != null)
				{
					float itemPosX = enemyXPos[i] + Game.runtimeData.currentWave.enemies[i].width*0.1171875f/2*GUILibObject.width;
					switch ((int)Game.runtimeData.currentWave.enemies[i].lootItem.type)
					{
						case 1:
							reCreateTreasure(itemPosX, Game.runtimeData.currentWave.enemies[i].lootItem.amount);
							break;
						case 3:
							reCreateCard(itemPosX, (int)Game.runtimeData.currentWave.enemies[i].lootItem.card.rare, Game.runtimeData.currentWave.enemies[i].lootItem.card.cardId);
							break;
						case 4:
							reCreateOtherItem(itemPosX, Game.runtimeData.currentWave.enemies[i].lootItem.itemId);
							break;
					}
				}
			}
		}
		
		// Attributes come from the characteristic table and may be null for enemies without one.
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			BattleZoneEnemy[i].mData.enemyAttribute = EnemyAttribute.initEnemyAttribute[(int)BattleZoneEnemy[i].mData.mData.characteristic]();
			if (BattleZoneEnemy[i].mData.enemyAttribute != null)
			{
				BattleZoneEnemy[i].mData.enemyAttribute.Activate(BattleZoneEnemy[i]);
			}
		}
		
		if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
		{
			for (int i=0; i<Game.runtimeData.currentWave.enemies.Count; i++)
			{
				// Attributes of enemies already killed before the save still apply through
				// ActivateForOther.
				if ((int)Game.runtimeData.currentWave.enemies[i].characteristic != 0 && !haveThisIndexAlive(i))
				{
					EnemyAttribute.initEnemyAttribute[(int)Game.runtimeData.currentWave.enemies[i].characteristic]().ActivateForOther();
				}
			}
			
			for (int i=0; i<BattleZoneEnemy.Count; i++)
			{
				if (BattleZoneEnemy[i].mData.enemyAttribute != null)
				{
					BattleZoneEnemy[i].mData.enemyAttribute.Load(RestoreGameplay.tmpEnemyInfo[i].enemyAttribute);
				}
				
				if (RestoreGameplay.tmpEnemyInfo[i].enemyTrait != null)
				{
					// The first value of the saved trait data selects the trait type to rebuild.
					BattleZoneEnemy[i].trait = EnemyTrait.initEnemyTrait[RestoreGameplay.tmpEnemyInfo[i].enemyTrait[0]]();
					BattleZoneEnemy[i].trait.Load(RestoreGameplay.tmpEnemyInfo[i].enemyTrait, BattleZoneEnemy[i]);
				}
				
				// Enemies saved at zero HP are marked dead and hidden at once.
				if (BattleZoneEnemy[i].mData.mCurrentHP <= 0)
				{
					BattleZoneEnemy[i].isDead = true;
					BattleZoneEnemy[i].InstantTmpDie();
				}
			}
		}
		
		// A fresh wave counts its enemies and their starting HP, with a child counted as one more
		// enemy. It then advances the statistics wave index and seeds that wave's minimum HP.
		if (RestoreGameplay.useNewEnemy)
		{
			RestoreGameplay.totalEnemyNum += BattleZoneEnemy.Count;
			for (int i=0; i<BattleZoneEnemy.Count; i++)
			{
				if (BattleZoneEnemy[i].mData.mData.child != null)
				{
					RestoreGameplay.totalEnemyNum++;
					RestoreGameplay.totalEnemyInitHP += BattleZoneEnemy[i].mData.mData.child.HP;
				}
				RestoreGameplay.totalEnemyInitHP += BattleZoneEnemy[i].mData.mData.HP;
			}
			
			RestoreGameplay.currentWaveIndex1++;
			RestoreGameplay.minPlayerHPPerWave[RestoreGameplay.currentWaveIndex1] = PlayerData.mCurrentHP;
		}
		
		// Fresh waves are saved as soon as they are built.
		if (!RestoreGameplay.isRestoring)
		{
			RestoreGameplay.SaveGame();
		}
	}
	/// <summary>
	/// An index missing from the saved enemy list means that enemy was already dead when the game
	/// was saved.
	/// </summary>
	private bool EnemyIsDeadofRestore(int monsterIndex)
	{
		for (int i=0; i<RestoreGameplay.tmpEnemyInfo.Length; i++)
		{
			if (RestoreGameplay.tmpEnemyInfo[i].monsterIndex == monsterIndex)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// True when a live enemy in BattleZoneEnemy has this monster index.
	/// </summary>
	private bool haveThisIndexAlive(int monsterIndex)
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].mData.monsterIndex == monsterIndex)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Hits every enemy that is neither dead nor dying at once, lowering predictions by the damage
	/// dealt. During a puzzle round it raises blockEndWholeRoundCounter; otherwise it disables
	/// buttons. Deaths are finished after 1 s.
	/// </summary>
	public void DamageAllEnemy(float damage, int element, PlayerMonsterInstance attacker, bool considerDefence = true, bool canZero = false, bool ignoreElement = false)
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (!BattleZoneEnemy[i].isDead && !BattleZoneEnemy[i].waitingToDie)
			{
				DoSingleAttackPredit(BattleZoneEnemy[i].Hurt(damage, element, attacker, considerDefence, null, true, ignoreElement, canZero, false, 8), BattleZoneEnemy[i]);
			}
		}
		
		if (Puzzle.duringPuzzleRound)
		{
			blockEndWholeRoundCounter++;
		}
		else
		{
			GUILibObject.DisableGUIButton();
		}
		
		StartCoroutine(checkIfHaveEnemyDieV2(1));
	}
	/// <summary>
	/// Per-enemy damage, read by list position.
	/// </summary>
	public void DamageAllEnemy(float[] damage, int element, PlayerMonsterInstance attacker, bool considerDefence = true, bool canZero = false, bool ignoreElement = false)
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (!BattleZoneEnemy[i].isDead && !BattleZoneEnemy[i].waitingToDie)
			{
				DoSingleAttackPredit(BattleZoneEnemy[i].Hurt(damage[i], element, attacker, considerDefence, null, true, ignoreElement, canZero, false, 8), BattleZoneEnemy[i]);
			}
		}
		
		if (Puzzle.duringPuzzleRound)
		{
			blockEndWholeRoundCounter++;
		}
		else
		{
			GUILibObject.DisableGUIButton();
		}
		
		StartCoroutine(checkIfHaveEnemyDieV2(1));
	}
	/// <summary>
	/// Hits the locked target, or the best predicted target when none is locked, and finishes it
	/// after 1 s if the hit left it dying. Buttons are re-enabled through a checked coroutine.
	/// Returns the damage dealt.
	/// </summary>
	public float DamageSingleEnemy(float damage, PlayerMonsterInstance playerMonster, GameObject effect = null, bool considerDefense = true, bool ignoreElement = false)
	{
		float actualDamage;
		if (currentSelectedTarget != null)
		{
			EnemyInstance target = currentSelectedTarget;
			actualDamage = currentSelectedTarget.Hurt(damage, playerMonster.mData.mElement, playerMonster, considerDefense, effect, true, ignoreElement, false, true, 8);
			DoSingleAttackPredit(actualDamage, target);
			if (target.waitingToDie)
			{
				StartCoroutine(target.Die(1));
			}
		}
		else
		{
			// The picker already subtracted its prediction for this target, so no second update is
			// made here.
			EnemyInstance target = GetPlayerMonsterSingleAttackTagert(playerMonster, damage, playerMonster.mData.mElement, false, considerDefense, ignoreElement, 8);
			actualDamage = target.Hurt(damage, playerMonster.mData.mElement, playerMonster, considerDefense, effect, true, ignoreElement, false, true, 8);
			if (target.waitingToDie)
			{
				StartCoroutine(target.Die(1));
			}
		}
		
		if (Puzzle.duringPuzzleRound)
		{
			blockEndWholeRoundCounter++;
		}
		else
		{
			GUILibObject.DisableGUIButton();
		}
		
		CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1));
		
		return actualDamage;
	}
	/// <summary>
	/// After the given time, finishes enemies waiting to die and lowers blockEndWholeRoundCounter.
	/// When none survive, it waits a further 1.3 s first.
	/// </summary>
	public IEnumerator checkIfHaveEnemyDie(float time)
	{
		yield return new WaitForSeconds(time);
		
		bool haveSurvive = false;
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].waitingToDie)
			{
				BattleZoneEnemy[i].Die();
			}
			else
			{
				haveSurvive = true;
			}
		}
		
		if (haveSurvive)
		{
			blockEndWholeRoundCounter--;
		}
		else
		{
			yield return new WaitForSeconds(1.3f);
			blockEndWholeRoundCounter--;
		}
	}
	/// <summary>
	/// Finishes dying enemies after the given time, then re-enables buttons through a checked
	/// coroutine; the end-of-round counter is left unchanged.
	/// </summary>
	public IEnumerator checkIfHaveEnemyDieV2(float time)
	{
		yield return new WaitForSeconds(time);
		
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].waitingToDie)
			{
				BattleZoneEnemy[i].Die();
			}
		}
		
		CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(0));
	}

	/// <summary>
	/// On the first run, builds four positive status icons stepping down the side with their turn
	/// texts, four negative status quads in the next four rows below, and up to one target mark
	/// from the asset bank. All of them start hidden.
	/// </summary>
	public void InitEltatorPart()
	{
		if (RestoreGameplay.isFirstTime)
		{
			GUILibObject.currentGUILayer = 5;
			for (int i=0; i<4; i++)
			{
				statusIconKIcon[i] = Icon.Create(null, IconIndex.NONE, IconAnchor.MiddleCenter).SetPresetScale(IconPresetScaleType.GAMEPLAY_PLAYER_STATUS);
				statusIconKIcon[i].SetPosition(104, -256 - i*159, GUILib.getLayerZPos(GUIDepthLayer.currentGem)-1);
				_statusIconT[i] = statusIconKIcon[i].transform;
				_statusIconGO[i] = statusIconKIcon[i].gameObject;
				_statusIconOriPos[i] = _statusIconT[i].position;
				
				GUILib.addJText(0.073f, (0.07f+0.062f*i)*GUILibObject.widthToHeight+0.007f, 0.05f, "0", 0.025f, TextAnchor.MiddleLeft);
				_statusTurnLeftText[i] = GUILibObject.tmpJText;
				GUILibObject.tmpT.parent = _statusIconT[i];
				
				_statusIconGO[i].SetActive(false);
				_statusMono[i] = _statusIconGO[i].AddComponent<StatusMono>();
				
				_statusBadIconT[i] = GUILib.addPicRelateToWidth(0.011f, 0.07f+0.062f*(i+4), 0.06f, MaterialLib.iconMat, new Float4(0,0,1,1));
				_statusBadIconOriPos[i] = _statusBadIconT[i].position;
				_statusBadIconGO[i] = GUILibObject.tmpGO;
				
				GUILib.addJText(0.073f, (0.07f+0.062f*(i+4))*GUILibObject.widthToHeight+0.007f, 0.05f, "0", 0.025f, TextAnchor.MiddleLeft);
				_statusBadTurnLeftText[i] = GUILibObject.tmpJText;
				GUILibObject.tmpT.parent = _statusBadIconT[i];
				
				_statusBadIconGO[i].SetActive(false);
				_statusBadIconMesh[i] = _statusBadIconGO[i].GetComponent<MeshFilter>().mesh;
				_statusBadMono[i] = _statusBadIconGO[i].AddComponent<StatusMono>();
			}
			statusCounter = 0;
			
			GUILibObject.currentGUILayer = -2;
			// Uses the smaller of the available mark prefabs and 1, matching the one-slot target
			// arrays.
			int targetMarkCount = AssetBank.logOnTargetT.Length < 1 ? AssetBank.logOnTargetT.Length : 1;
			for (int i=0; i<targetMarkCount; i++)
			{
				targetMarkT[i] = Instantiate(AssetBank.logOnTargetT[i]) as Transform;
				targetMarkT[i].position = new Vector3(0,0,GUILib.getLayerZPos(GUIDepthLayer.puzzleGemBottom));
				targetMarkGO[i] = targetMarkT[i].gameObject;
				if (i == 0)
				{
					firstTargetTextR = targetMarkGO[0].GetComponentInChildren<tk2dTextMesh>().renderer;
				}
				targetMarkGO[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Removes expired statuses by shifting later slots down, stepping i back so the shifted slot
	/// is checked too. fromIndex records each slot's old position, and moved icons start there and
	/// animate into place. Example: with three statuses, slot 1 expiring moves slot 2 into slot 1,
	/// which slides up from slot 2's position.
	/// </summary>
	public void UpdateStatusDuringEndRound()
	{
		int[] fromIndex = {0,1,2,3};
		for (int i=0; i<statusCounter; i++)
		{
			if (status[i].FunctionCalledEachEndRound())
			{
				for (int j=i; j<statusCounter-1; j++)
				{
					status[j] = status[j+1];
					statusIconKIcon[j].SetIcon(statusIconKIcon[j+1].iconIndex);
					fromIndex[j] = fromIndex[j+1];
					_statusTurnLeftText[j].text = _statusTurnLeftText[j+1].text;
					_statusMono[j].status = _statusMono[j+1].status;
				}
				_statusIconGO[statusCounter-1].SetActive(false);
				statusCounter--;
				i--;
			}
			else
			{
				_statusTurnLeftText[i].text = status[i].turnLeftDisplay;
			}
		}
		for (int i=0; i<statusCounter; i++)
		{
			if (fromIndex[i] != i)
			{
				_statusIconT[i].position = _statusIconOriPos[fromIndex[i]];
				_statusIconGO[i].AddComponent<Animate_TransformTarget>().Init(new Vector3(0,10,0), _statusIconOriPos[i], -1, AniEndAction.disableGO, null);
			}
		}
		
		int[] fromBadIndex = {0,1,2,3};
		for (int i=0; i<statusBadCounter; i++)
		{
			if (statusBad[i].FunctionCalledEachEndRound())
			{
				for (int j=i; j<statusBadCounter-1; j++)
				{
					statusBad[j] = statusBad[j+1];
					_statusBadIconMesh[j].uv = _statusBadIconMesh[j+1].uv;
					fromBadIndex[j] = fromBadIndex[j+1];
					_statusBadTurnLeftText[j].text = _statusBadTurnLeftText[j+1].text;
					_statusBadMono[j].status = _statusBadMono[j+1].status;
				}
				_statusBadIconGO[statusBadCounter-1].SetActive(false);
				statusBadCounter--;
				i--;
			}
			else
			{
				_statusBadTurnLeftText[i].text = statusBad[i].turnLeftDisplay;
			}
		}
		for (int i=0; i<statusBadCounter; i++)
		{
			if (fromBadIndex[i] != i)
			{
				_statusBadIconT[i].position = _statusBadIconOriPos[fromBadIndex[i]];
				_statusBadIconGO[i].AddComponent<Animate_TransformTarget>().Init(new Vector3(0,10,0), _statusBadIconOriPos[i], -1, AniEndAction.disableGO, null);
			}
		}
	}
	/// <summary>
	/// Activates the status, then fills the next free slot. When all four are full, the oldest is
	/// deactivated and the rest shift up so that the new one lands in slot 3. A restore delays the
	/// pop animation; by default the change is saved.
	/// </summary>
	public void AddStatus(PlayerStatus inStatus, bool save = true)
	{
		inStatus.Activate();
		
		if (statusCounter < 4)
		{
			status[statusCounter] = inStatus;
			_statusMono[statusCounter].status = inStatus;
			_statusIconGO[statusCounter].SetActive(true);
			_statusTurnLeftText[statusCounter].text = status[statusCounter].turnLeftDisplay;
			statusIconKIcon[statusCounter].SetIcon(inStatus.iconIndex);
			
			if (RestoreGameplay.isRestoring)
			{
				StartCoroutine(DelayAddStatusIcon());
			}
			else
			{
				new AnimateScaleOnce_Spring().Init(_statusIconT[statusCounter], 10, 10, 1, 0.5f, AniEndAction.destroyScript, AniLib.OneScale);
			}
			statusCounter++;
		}
		else
		{
			status[0].DeActivate();
			for (int i=0; i<3; i++)
			{
				statusIconKIcon[i].SetIcon(statusIconKIcon[i+1].iconIndex);
				status[i] = status[i+1];
				_statusMono[i].status = status[i];
			}
			statusIconKIcon[3].SetIcon(inStatus.iconIndex);
			status[3] = inStatus;
			_statusMono[3].status = inStatus;
			_statusTurnLeftText[3].text = status[3].turnLeftDisplay;
			new AnimateScaleOnce_Spring().Init(_statusIconT[3], 10, 10, 1, 0.5f, AniEndAction.disableScript, null);
		}
		
		if (save)
		{
			RestoreGameplay.SaveGame();
		}
	}
	/// <summary>
	/// After 0.2 s, animates the icon at index statusCounter, unless all four slots are in use.
	/// </summary>
	private IEnumerator DelayAddStatusIcon()
	{
		yield return new WaitForSeconds(0.2f);
		
		if (statusCounter >= 4)
		{
			yield break;
		}
		
		new AnimateScaleOnce_Spring().Init(_statusIconT[statusCounter], 10, 10, 1, 0.5f, AniEndAction.destroyScript, AniLib.OneScale);
	}

	/// <summary>
	/// Hides and deactivates every positive and negative status and empties both lists.
	/// </summary>
	public static void DeActivateAllStatus()
	{
		for (int i=0; i<statusCounter; i++)
		{
			_statusIconGO[i].SetActive(false);
			status[i].DeActivate();
		}
		statusCounter = 0;
		
		for (int i=0; i<statusBadCounter; i++)
		{
			_statusBadIconGO[i].SetActive(false);
			statusBad[i].DeActivate();
		}
		statusBadCounter = 0;
	}
	/// <summary>
	/// Same slot handling as AddStatus for negative statuses, with the icon chosen by UV set
	/// instead of an Icon index.
	/// </summary>
	public void AddStatusBad(PlayerStatus inStatus, bool save = true)
	{
		inStatus.Activate();
		
		if (statusBadCounter < 4)
		{
			statusBad[statusBadCounter] = inStatus;
			_statusBadMono[statusBadCounter].status = inStatus;
			_statusBadIconGO[statusBadCounter].SetActive(true);
			_statusBadTurnLeftText[statusBadCounter].text = statusBad[statusBadCounter].turnLeftDisplay;
			_statusBadIconMesh[statusBadCounter].uv = MaterialLib.iconUV[inStatus.uv].x;
			
			if (RestoreGameplay.isRestoring)
			{
				StartCoroutine(DelayAddStatusBadIcon());
			}
			else
			{
				new AnimateScaleOnce_Spring().Init(_statusBadIconT[statusBadCounter], 10, 10, 1, 0.5f, AniEndAction.destroyScript, AniLib.OneScale);
			}
			statusBadCounter++;
		}
		else
		{
			statusBad[0].DeActivate();
			for (int i=0; i<3; i++)
			{
				_statusBadIconMesh[i].uv = _statusBadIconMesh[i+1].uv;
				statusBad[i] = statusBad[i+1];
				_statusBadMono[i].status = statusBad[i];
			}
			_statusBadIconMesh[3].uv = MaterialLib.iconUV[inStatus.uv].x;
			statusBad[3] = inStatus;
			_statusBadMono[3].status = inStatus;
			_statusBadTurnLeftText[3].text = statusBad[3].turnLeftDisplay;
			new AnimateScaleOnce_Spring().Init(_statusBadIconT[3], 10, 10, 1, 0.5f, AniEndAction.disableScript, null);
		}
		
		if (save)
		{
			RestoreGameplay.SaveGame();
		}
	}
	/// <summary>
	/// Negative-status version of DelayAddStatusIcon.
	/// </summary>
	private IEnumerator DelayAddStatusBadIcon()
	{
		yield return new WaitForSeconds(0.2f);
		
		if (statusBadCounter >= 4)
		{
			yield break;
		}
		
		new AnimateScaleOnce_Spring().Init(_statusBadIconT[statusBadCounter], 10, 10, 1, 0.5f, AniEndAction.destroyScript, AniLib.OneScale);
	}
	/// <summary>
	/// Clears only the negative statuses.
	/// </summary>
	public static void DeActivateAllBadStatus()
	{
		for (int i=0; i<statusBadCounter; i++)
		{
			_statusBadIconGO[i].SetActive(false);
			statusBad[i].DeActivate();
		}
		statusBadCounter = 0;
	}

	/// <summary>
	/// Tests the isDead flag, while IsAllEnemyDead below tests HP; the two can disagree during a
	/// death animation.
	/// </summary>
	public static bool CheckIfAllDead()
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (!BattleZoneEnemy[i].isDead)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Counts enemies with HP above zero.
	/// </summary>
	public static int GetNumNotDeadOrHided()
	{
		int count = 0;
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].mData.mCurrentHP > 0)
			{
				count++;
			}
		}
		return count;
	}
	/// <summary>
	/// True when every enemy other than the given one is dead or waiting to die.
	/// </summary>
	public static bool CheckIfAllDeadExcept(EnemyInstance enemyInstance)
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (!BattleZoneEnemy[i].isDead && !BattleZoneEnemy[i].waitingToDie && enemyInstance != BattleZoneEnemy[i])
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Marks every enemy but the exception as waiting to die and clears cannotDie, so that the next
	/// death pass removes them.
	/// </summary>
	public static void ForceAllWaitToDie(EnemyInstance exceptThis = null)
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i] != exceptThis)
			{
				BattleZoneEnemy[i].cannotDie = false;
				BattleZoneEnemy[i].isDead = false;
				BattleZoneEnemy[i].waitingToDie = true;
			}
		}
	}

	/// <summary>
	/// Opens the in-game menu and blocks gameplay buttons until WhenMenuClose runs.
	/// </summary>
	public static void CallMenuFunction(Transform t = null)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		RestoreGameplay.EnableMenu();
		GameMenuLayer.Show(WhenMenuClose);
		GUILibObject.DisableGUIButton();
	}
	public static void WhenMenuClose()
	{
		GUILibObject.EnableGUIButton();
		RestoreGameplay.DisableMenu();
	}

	/// <summary>
	/// True when some enemy other than except is neither dead nor dying.
	/// </summary>
	public static bool HaveEnemyLeft(EnemyInstance except = null)
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (!BattleZoneEnemy[i].isDead && !BattleZoneEnemy[i].waitingToDie && BattleZoneEnemy[i] != except)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Counts enemies that are neither dead nor dying.
	/// </summary>
	public static int NumEnemyLeft()
	{
		int count = 0;
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (!BattleZoneEnemy[i].isDead && !BattleZoneEnemy[i].waitingToDie)
			{
				count++;
			}
		}
		return count;
	}
	public static bool IsAllEnemyDead()
	{
		for (int i=0; i<BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].mData.mCurrentHP > 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Draws a standalone enemy picture from temporary data with no instance, returning its size in
	/// screen units through width and height.
	/// </summary>
	public static Transform DrawGUIEnemy(int monsterID, ref float width, ref float height)
	{
		EnemyData enemyData = new EnemyData(0, new Enemy(monsterID, 1), (EnemyInstance)null);
		width = enemyData.width*GUILibObject.width;
		height = enemyData.height*GUILibObject.width;
		Texture2D tex = GetMonsterTex(monsterID);
		return GUILib.addPic(0, 0, enemyData.width, enemyData.height*GUILibObject.widthToHeight, tex, enemyData.GetUVGamePlay(tex));
	}
	/// <summary>
	/// Falls back to a blank 1x1 texture and logs the miss, so callers receive a texture even when
	/// loading fails.
	/// </summary>
	public static Texture2D GetMonsterTex(int monsterID)
	{
		Texture2D tex = ResourcesManager.TextureLoader.Load(monsterID);
		if (tex == null)
		{
			Watchdog.Log("null reference from textureLoader");
			tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
		}
		return tex;
	}

}
