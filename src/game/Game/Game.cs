/*
 * Holds the client's in-memory session state and its saved preferences. RuntimeData, nested in
 * Game, keeps login, progress, the current selection, gameplay statistics and card-menu state, and
 * many of its properties read and write PlayerPrefs or GameStateManager directly. Record setters
 * such as maxCombo and maxLevel unlock a GameCenter achievement for each threshold reached, and
 * they report only new highs. currentTeamIndex picks currentTeam, which feeds currentTeamData and
 * currentTeamSkills together with currentSelectedHelper. Patcher shows dialogs for bundle download
 * progress and errors, and Config keeps user settings in PlayerPrefs and raises
 * onGameConfigChanged after each write.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using OBDEZA;
using static Core;
using ResourcesManager;
using static ResourcesManager.BundleManager;

public partial class Game
{
	public partial class RuntimeData
	{
		#region Fields
		// Backing fields of the properties below
		private int _currentTeamIndex = -1, _currentWaveIndex, _indicator;
		/// <summary>
		/// Record backing fields. Their setters report only when a value beats the stored one, and
		/// ResetGamePlayStatistics clears some of them without going through those setters.
		/// </summary>
		private int _maxAttack, _maxCombo, _maxCoin, _maxLevel, _maxInfinitveLoopWave, _totalDamage, _minHP, _maxHP, _appearedMonsterCount;
		private bool _isNewCard;
		private string _luckyDrawMessage, _gamePlayDecreaseCD;
		private List<int> _userBookmarkCards, _viewedCardId;
		private Card _monsterUpgradeTarget;
		private DataBeforeGamePlay _dataBeforeGamePlay;

		// User and login
		public User user;
		public GameJSON.BaseJson userJson = new GameJSON.BaseJson();
		public int serverTimeOffset;
		public int notificationOffset;
		/// <summary>
		/// Default values that the login data can overwrite. The units of the span are not stated
		/// here.
		/// </summary>
		public int staminaRechargeSpan = 480;
		public int InventoryExtendSize = 5;
		public DiamondConsume userDiamondConsume = new DiamondConsume();
		public Timer dailyUpdateTimer;
		public float bootLoadingTime;
		public List<string> cheatingBlackList = new List<string>();
		public List<string> reportSuccessAchievements = new List<string>();
		public GameJSON.TencentPurchase IAP_LastTransaction;
		public Element.ID selectedPartner;
		public bool hasReward, hasPaymentRewardAny;
		public int isCLoginRewardDialog;
		public string stageMessage, stageMessageCustom, dailyMessage, rewardMessage;
		public bool showMessage, showFullScreenAdsAgain;
		public string fullScreenAdsUrl, fullScreenAdsText;

		// Progress copied from the user json
		public List<int> completedStageIds = new List<int>(), completedFloorIds = new List<int>(), playedFloorIds = new List<int>(), lockedFloorIds = new List<int>();
		public List<int> collectedMonsterIds = new List<int>(), appearedMonsterIds = new List<int>(), teamCardIds = new List<int>();
		public Dictionary<int, int> materialMonstersCount = new Dictionary<int, int>();
		public int clearedStoryStageCount;
		public bool isPlayedAnyStoryStage, isPlayedAnyStoryChallenge;
		public int worldmapBduckLastMessageIndex;
		public GameJSON.StageBonus stageBonus;
		/// <summary>
		/// Both bonuses start as empty Bonus objects rather than null, so readers can use them
		/// before the server has sent any bonus data.
		/// </summary>
		public Bonus luckyDrawBonus = new Bonus(), diamondStoreBonus = new Bonus();	// no bonus runs until the server sends one
		public Dictionary<string, PurchaseOption> purchaseOptions = new Dictionary<string, PurchaseOption>();

		// Current selection (zone, story, stage, floor, team, helper)
		public Zone currentZone;
		public Story currentStory;
		public Stage currentStage;
		public Floor currentFloor;
		public string currentFloorHash, registerName;
		public Helper currentSelectedHelper;
		public List<Helper> helpers = new List<Helper>();
		public Team overrideTeam = new Team();
		public int userDeckCurrentIndex;
		public bool teamChanged;
		public GameJSON.FloorClear.Data clearFloorData;
		public int resultLastStageId, resultNewItemCount;

		// Gameplay session
		public bool enterGameplayLoadingFlag;
		public string[] overrideStartScript, overrideBossScript, overrideEndScript;
		public string gamePlayData, gamePlayOverrideData;
		public List<Int3> gamePlayDungeonWaypointData = new List<Int3>();
		public List<string> gamePlayDungeonTagData = new List<string>();
		public List<Loot> gamePlayLoot = new List<Loot>();
		public ViewIndex afterGameplayView = ViewIndex.WORLDMAP_WORLD_MAP;

		// Gameplay statistics and anti-cheat data (filled from RestoreGameplay)
		public int eatGemRound, waveMovedTime, retryTime, restoreCount, gameplayTime, numOfwave, monsterNum, dieTime, monsterAttackTime, gamePlayError;
		public string SkillUsedTime = string.Empty, currentGamePlayTeamData = string.Empty;
		public int minDamageTaken, maxDamageTaken, totalDamageTaken, playerDamageTakenCount;
		public int minRecoverHP, maxRecoverHP, totalRecoverHP, totalRecoverCount;
		public int minDamageToEnemy, maxDamageToEnemy, totalDamageToEnemy, totalEnemyInitHP, totalEnemyNum;
		public int minNormalDamageDealByPlayer, maxNormalDamageDealByPlayerInt, maxComboMultiplier, playerHPWhenExitGameplay;
		public int startMoveGemPosX, startMoveGemPosY, endMoveGemPosX, endMoveGemPosY, numOfStraightLineMoveGem, numOfEqualPointMoveGem;
		public float maxAttackPerRoundDuringBossWave;
		/// <summary>
		/// Per-slot gameplay counters sized to six entries. The combined properties below add up
		/// every entry.
		/// </summary>
		public int[] playerAttackTimes = new int[6], totalNormalDamageDealByPlayer = new int[6], totalSkillDamageDealByPlayer = new int[6], maxNormalDamageDealByPlayer = new int[6];
		public int[] fullAttackCount = new int[6], cardCD = new int[6], InstantSkillDamage = new int[6], activeAttackNumMax = new int[6];
		/// <summary>
		/// Per-wave arrays start empty and have to be replaced with sized arrays before they are
		/// indexed by wave.
		/// </summary>
		public int[] enemyAttackCountPerWave = new int[0], enemyDamageTakenPerWave = new int[0], maxDamageTakenPerWave = new int[0];
		public int[] maxComboPerWave = new int[0], minPlayerHPPerWave = new int[0], maxPlayerAttackPerWave = new int[0];

		// Cards: inventory views, upgrade, evolve, lucky draw
		public CurrentSortingType currentSortingType = new CurrentSortingType();
		public List<Card> sortedInventory = new List<Card>();
		public List<Helper> sortedHelper = new List<Helper>(), sortedFriend = new List<Helper>();
		public List<GameObject> inventoryCardsPool = new List<GameObject>(), teamCardsPool = new List<GameObject>();
		public InventoryFilter inventoryFilter;
		public InventoryRequire inventoryRequire;
		public DiamondRequire diamondRequire;
		public SelectionGridView selectionGridView;
		public Card monsterEvolveTarget;
		public Card[] monsterUpgradeChildrens = new Card[5];
		public int monsterUpgradeBonus;
		public List<string> monsterEvolveSacrificesList = new List<string>();
		public List<Card> lastLuckyDrawCards = new List<Card>();
		public Card lastLuckyDrawExtraCard;
		public List<int> storedCollectedMonstersId = new List<int>();
		public bool isDiamondLuckyDraw, isRewardResult;
		public ViewIndex afterLuckyDrawView = ViewIndex.SHOP_GACHA_MENU;
		public int dialogLinearSubViewIndex;

		// Menus: rewards, quests, manual, contact
		public List<Reward> rewards = new List<Reward>();
		public QuestType questType;
		public RewardDisplayType rewardDisplayType;
		public ViewIndex gotoRewardFrom = ViewIndex.EMPTY_VIEW;
		public bool enterFromGiftBox;
		public string manual_SubTitle, manual_ContentTitle, scrollText;
		public int manual_Sub_Type;
		public string contactContent_Title, contactContent_Message;
		public Action contactContent_Action;
		#endregion

		/// <summary>
		/// True only while RestoreGameplay is ready and its gameState is 0. Any other state counts
		/// as being outside gameplay.
		/// </summary>
		public bool inGamePlay
		{
			get
			{
				return RestoreGameplay.isReady && RestoreGameplay.gameState == 0;
			}
		}

		/// <summary>
		/// Adds every slot of totalNormalDamageDealByPlayer. For example, slots {100, 0, 50, 0, 0,
		/// 0} give 150.
		/// </summary>
		public int combinedTotalNormalDamageDealByPlayer
		{
			get
			{
				var i = 0;
				for (var j = 0; j < @totalNormalDamageDealByPlayer.Length; j++)
				{
					i += totalNormalDamageDealByPlayer[j];
				}
				return i;
			}
		}

		/// <summary>
		/// Adds the attack counts of all slots in the same way as the damage sum above.
		/// </summary>
		public int CombinedPlayerAttackTimes
		{
			get
			{
				var i = 0;
				for (var j = 0; j < @playerAttackTimes.Length; j++)
				{
					i += playerAttackTimes[j];
				}
				return i;
			}
		}

		/// <summary>
		/// Builds one string per team slot in the form
		/// cardId|monsterId|attack|recover|HP|skillLevel and joins them with commas. An empty slot
		/// becomes six -1 fields, so positions stay aligned. For example, a card followed by an
		/// empty slot gives "12|3|500|80|900|1,-1|-1|-1|-1|-1|-1". The helper card, if there is
		/// one, is added last.
		/// </summary>
		public string currentTeamData
		{
			get
			{
				var teams = new List<string>();
				foreach (var card in currentTeam.cards.Values)
				{
					if (card == null)
					{
						teams.Add("-1|-1|-1|-1|-1|-1");
					}
					else
					{
						teams.Add(card.cardId + "|" + card.monsterId + "|" + card.attack + "|" + card.recover + "|" + card.HP + "|" + card.skillLevel);
					}
				}
				if (currentSelectedHelper != null && currentSelectedHelper.helperCard != null)
				{
					teams.Add(currentSelectedHelper.helperCard.cardId + "|" + currentSelectedHelper.helperCard.monsterId + "|" + currentSelectedHelper.helperCard.attack + "|" + currentSelectedHelper.helperCard.recover + "|" + currentSelectedHelper.helperCard.HP + "|" + currentSelectedHelper.helperCard.skillLevel);
				}
				return string.Join(",", teams.ToArray());
			}
		}

		/// <summary>
		/// Clears the session records by writing the backing fields directly, so no GameCenter
		/// report is sent. _maxLevel and _maxCoin keep their values.
		/// </summary>
		public void ResetGamePlayStatistics()
		{
			_maxCombo = 0;
			_maxAttack = 0;
			_maxInfinitveLoopWave = 0;
			_totalDamage = 0;
			_minHP = 0;
			_maxHP = 0;
		}
		
		public int maxLevel
		{
			get
			{
				return this._maxLevel;
			}
			// Every threshold at or below value unlocks its achievement on each set, even when
			// value is not a new high. The field is stored and reported only when value exceeds
			// it. For example, 120 unlocks LEVEL_100, LEVEL_50 and LEVEL_20, but if _maxLevel is
			// already 150 it is not changed.
			set
			{
				if (value >= 350)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.LEVEL_350);
				}
				if (value >= 300)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.LEVEL_300);
				}
				if (value >= 250)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.LEVEL_250);
				}
				if (value >= 200)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.LEVEL_200);
				}
				if (value >= 150)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.LEVEL_150);
				}
				if (value >= 100)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.LEVEL_100);
				}
				if (value >= 50)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.LEVEL_50);
				}
				if (value >= 20)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.LEVEL_20);
				}
				if (value <= this._maxLevel)
				{
					return;
				}
				this._maxLevel = value;
				GameCenter.ReportLevel(value);
			}
		}
		
		public int appearedMonsterCount
		{
			get
			{
				return this._appearedMonsterCount;
			}
			// Unlike the record setters, this one always stores value, including a lower one,
			// after unlocking the gallery achievements that value reaches.
			set
			{
				if (value >= 400)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.GALLERY_350);
				}
				if (value >= 350)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.GALLERY_350);
				}
				if (value >= 300)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.GALLERY_300);
				}
				if (value >= 250)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.GALLERY_250);
				}
				if (value >= 200)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.GALLERY_200);
				}
				if (value >= 150)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.GALLERY_150);
				}
				if (value >= 100)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.GALLERY_100);
				}
				if (value >= 50)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.GALLERY_50);
				}
				if (value >= 20)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.GALLERY_20);
				}
				if (value >= 10)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.GALLERY_10);
				}
				this._appearedMonsterCount = value;
			}
		}
		
		public int maxCombo
		{
			get
			{
				return this._maxCombo;
			}
			// Works like maxLevel. For example, a combo of 12 unlocks COMBO_10 and COMBO_5, and it
			// is stored and reported only if it is above the current _maxCombo.
			set
			{
				if (value >= 40)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.COMBO_40);
				}
				if (value >= 30)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.COMBO_30);
				}
				if (value >= 25)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.COMBO_25);
				}
				if (value >= 20)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.COMBO_20);
				}
				if (value >= 15)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.COMBO_15);
				}
				if (value >= 10)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.COMBO_10);
				}
				if (value >= 5)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.COMBO_5);
				}
				if (value <= this._maxCombo)
				{
					return;
				}
				this._maxCombo = value;
				GameCenter.ReportCombo(value);
			}
		}

		public int maxAttack
		{
			get
			{
				return this._maxAttack;
			}
			// Thresholds run from 1000 to 1000000. A new high is reported to both GameCenter and
			// GameCenter_Tencent.
			set
			{
				if (value >= 1000000)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SINGLE_ATK_1000000);
				}
				if (value >= 500000)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SINGLE_ATK_500000);
				}
				if (value >= 100000)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SINGLE_ATK_100000);
				}
				if (value >= 10000)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SINGLE_ATK_10000);
				}
				if (value >= 5000)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SINGLE_ATK_5000);
				}
				if (value >= 1000)
				{
					GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SINGLE_ATK_1000);
				}
				if (value <= this._maxAttack)
				{
					return;
				}
				this._maxAttack = value;
				GameCenter.ReportAttack(value);
				GameCenter_Tencent.ReportAttack(value);
			}
		}
		
		public int maxCoin
		{
			get
			{
				return this._maxCoin;
			}
			// No achievements are tied to coins. Only a strictly higher value is stored and
			// reported.
			set
			{
				if (value <= this._maxCoin)
				{
					return;
				}
				this._maxCoin = value;
				GameCenter.ReportCoin(value);
			}
		}
		
		public int maxInfinitveLoopWave
		{
			get
			{
				return this._maxInfinitveLoopWave;
			}
			// Accepts only values from 1 to 50 that are higher than the stored one. For example,
			// 51 or 0 is ignored, and 10 after 12 is ignored.
			set
			{
				if (value > 0 && value <= 50 && value > this._maxInfinitveLoopWave)
				{
					this._maxInfinitveLoopWave = value;
					GameCenter.ReportStageProgress(value);
				}
			}
		}
		
		public int totalDamage
		{
			get
			{
				return this._totalDamage;
			}
			set
			{
				this._totalDamage = value;
			}
		}
		
		public int minHP
		{
			get
			{
				return this._minHP;
			}
			set
			{
				this._minHP = value;
			}
		}
		
		public int maxHP
		{
			get
			{
				return this._maxHP;
			}
			set
			{
				this._maxHP = value;
			}
		}
		
		/// <summary>
		/// The stored text is passed through Common.ReplaceMessage on every read, so callers get
		/// the substituted form and never the raw form.
		/// </summary>
		public string luckyDrawMessage
		{
			get
			{
				return Common.ReplaceMessage(this._luckyDrawMessage);
			}
			set
			{
				this._luckyDrawMessage = value;
			}
		}
		
		public List<int> userBookmarkCards
		{
			// On first read, loads the list from the comma-separated USER_BOOKMARK preference and
			// skips entries that are not integers. An empty preference splits into one empty
			// entry, which fails to parse and leaves the list empty. The setter only replaces the
			// in-memory list and does not write to PlayerPrefs.
			get
			{
				if (@_userBookmarkCards == null)
				{
					_userBookmarkCards = new List<int>();
					var bookmarkedCardIdList = PlayerPrefs.GetString("USER_BOOKMARK", string.Empty).Split(',');
					foreach (var bookmarkedCardId in bookmarkedCardIdList)
					{
						var id = 0;
						if (int.TryParse(bookmarkedCardId, out id))
						{
							userBookmarkCards.Add(id);
						}
					}
				}
				return this._userBookmarkCards;
			}
			set
			{
				_userBookmarkCards = value;
			}
		}
		
		public List<int> viewedCardId
		{
			// Loaded once from USER_VIEWED_CARD with the same parsing rules as the bookmarks.
			// Later changes to the list stay in memory.
			get
			{
				if (this._viewedCardId == null)
				{
					this._viewedCardId = new List<int>();
					var viewedIdList = PlayerPrefs.GetString("USER_VIEWED_CARD", string.Empty).Split(',');
					foreach (var viewedId in viewedIdList)
					{
						var id = 0;
						if (int.TryParse(viewedId, out id))
						{
							this._viewedCardId.Add(id);
						}
					}
				}
				return this._viewedCardId;
			}
		}
		
		public DataBeforeGamePlay dataBeforeGamePlay
		{
			get
			{
				return _dataBeforeGamePlay;
			}
			// Assigning a snapshot object fills it from the live state. value and
			// Game.runtimeData.user must be non-null. The user is cloned and its collected ids are
			// copied, so later progress does not change the snapshot. The helper is cloned only
			// when one is selected; otherwise the object keeps whatever helper it already held.
			set
			{
				_dataBeforeGamePlay = value;
				_dataBeforeGamePlay.user = Game.runtimeData.user.Clone();
				_dataBeforeGamePlay.collectedMonstersId = _dataBeforeGamePlay.user.collectedMonsterIds.ToList();
				if (Game.runtimeData.currentSelectedHelper != null)
				{
					_dataBeforeGamePlay.helper = Game.runtimeData.currentSelectedHelper.Clone();
				}
				_dataBeforeGamePlay.stage = Game.runtimeData.currentStage;
				_dataBeforeGamePlay.floor = Game.runtimeData.currentFloor;
			}
		}
		
		/// <summary>
		/// Indexes the current floor's waves with the decoded currentWaveIndex. It needs
		/// currentFloor to be set and the index to be in range.
		/// </summary>
		public Wave currentWave
		{
			get
			{
				return currentFloor.waves[currentWaveIndex];
			}
		}

		/// <summary>
		/// The index is stored offset by RestoreGameplay.randomInt and the offset is removed on
		/// read. For example, setting 3 while randomInt is 100 stores 103 and reads back 3. This
		/// only holds while randomInt does not change between the write and the read.
		/// </summary>
		public int currentWaveIndex
		{
			get
			{
				return _currentWaveIndex - RestoreGameplay.randomInt;
			}
			set
			{
				_currentWaveIndex = value + RestoreGameplay.randomInt;
				
				// Keeps a device-local best wave for unlimited stages. GameCenter is told only
				// when the new wave beats the saved best. This needs currentStage to be non-null
				// on every set.
				if (currentStage.type == Stage.Type.UNLIMITED) // With Unlimited stages, update the current max wave in local if needed.
				{
					var minWave = PlayerPrefs.GetInt("GAMEPLAY_MAX_UNLIMIT_WAVE", 0);
					if (value > minWave)
					{
						GameCenter.ReportStageProgress(value);
						PlayerPrefs.SetInt("GAMEPLAY_MAX_UNLIMIT_WAVE", value);
					}
				}
			}
		}

		public int indicator
		{
			get
			{
				return this._indicator;
			}
			protected set
			{
				_indicator = value;
			}
		}
		
		public string gamePlayDecreaseCD
		{
			get
			{
				return this._gamePlayDecreaseCD;
			}
			// Persists the value through GameStateManager and commits at the GAMEPLAY level before
			// the in-memory copy is updated.
			set
			{
				GameStateManager.Write("GAMEPLAY_DATA_DECREASE_CD", value);
				GameStateManager.Commit(GameStateManager.CommitLevel.GAMEPLAY);
				this._gamePlayDecreaseCD = value;
			}
		}
		
		public Card monsterUpgradeTarget
		{
			// When no card is cached, or its id differs from monsterUpgradeTargetId, it falls back
			// to looking up the user's inventory by that id. The id is 0 when no target is cached.
			get
			{
				if (this._monsterUpgradeTarget == null || (this._monsterUpgradeTarget != null && this._monsterUpgradeTarget.cardId != Game.runtimeData.monsterUpgradeTargetId))
				{
					return Game.runtimeData.user.inventory.GetCard(Game.runtimeData.monsterUpgradeTargetId);
				}
				return this._monsterUpgradeTarget;
			}
			set
			{
				_monsterUpgradeTarget = value;
			}
		}
		
		public int monsterUpgradeTargetId
		{
			get
			{
				return (this._monsterUpgradeTarget != null) ? this._monsterUpgradeTarget.cardId : 0;
			}
		}
		
		public string registrationType
		{
			get
			{
				return PlayerPrefs.GetString("SOCIAL_TYPE", "device");
			}
			set
			{
				// The social type is lower-cased on write, and reads default to "device" when
				// nothing is saved.
				PlayerPrefs.SetString("SOCIAL_TYPE", value.ToLower());
			}
		}
		
		public string registrationSocialUID
		{
			get
			{
				return PlayerPrefs.GetString("SOCIAL_UID", null);
			}
			set
			{
				PlayerPrefs.SetString("SOCIAL_UID", value);
			}
		}
		
		public string registrationSocialToken
		{
			get
			{
				return PlayerPrefs.GetString("SOCIAL_TOKEN", null);
			}
			set
			{
				PlayerPrefs.SetString("SOCIAL_TOKEN", value);
			}
		}
		
		public string registrationSocialSecret
		{
			get
			{
				return PlayerPrefs.GetString("SOCIAL_SECRET", null);
			}
			set
			{
				PlayerPrefs.SetString("SOCIAL_SECRET", value);
			}
		}
		
		public string registrationSocialName
		{
			get
			{
				return PlayerPrefs.GetString("SOCIAL_NAME", string.Empty);
			}
			set
			{
				PlayerPrefs.SetString("SOCIAL_NAME", value);
			}
		}
		
		public bool newToIsland
		{
			get
			{
				// Reads as true until something stores false, because the default is 1.
				return PlayerPrefs.GetInt("NEW_TO_ISLAND", 1) == 0 ? false : true;
			}
			set
			{
				PlayerPrefs.SetInt("NEW_TO_ISLAND", (value ? 1 : 0));
			}
		}
		
		public bool showStorySpeech
		{
			// The read has side effects. It returns false within 24 hours of the last recorded
			// access, when no story is available, or once the count has reached 3. Otherwise it
			// increments STORY_OWL_COUNT and returns true. For example, counts 0, 1 and 2 give
			// true and move to 3, and after that every read gives false.
			get
			{
				if (Common.getTimeStamp() - PlayerPrefs.GetInt("LAST_STORY_ACCESS", 0) < 24*3600) return false;					
				if (availableStory.Count == 0) return false;
				
				var storyAccessCount = PlayerPrefs.GetInt("STORY_OWL_COUNT", 0);

				if (storyAccessCount >= 3) return false;	
				
				PlayerPrefs.SetInt("STORY_OWL_COUNT", ++storyAccessCount);
				return true;
			}

			set
			{
				// Only assigning false does anything: it records the current timestamp, which
				// starts the 24-hour quiet period checked above.
				if (value == false)
				{
					PlayerPrefs.SetInt("LAST_STORY_ACCESS", Common.getTimeStamp());
				}
			}
		}
		
		public int lastEnterStoryID 	 
		{
			get
			{
				return PlayerPrefs.GetInt("LAST_STORY_ID",1);
			}
			set
			{
				PlayerPrefs.SetInt("LAST_STORY_ID",value);
			}
		}
		
		public int cloudDisappearedCount
		{
			get
			{
				return PlayerPrefs.HasKey("CLOUD_DISAPPEARED_COUNT") ? PlayerPrefs.GetInt("CLOUD_DISAPPEARED_COUNT") : 0;
			}
			set
			{
				PlayerPrefs.SetInt("CLOUD_DISAPPEARED_COUNT", value);
			}
		}
		
		public bool isNewCard
		{
			// A read-once flag. The first read after it is set to true returns true and clears it,
			// and later reads return false.
			get
			{
				var isNew = this._isNewCard;
				this._isNewCard = false;
				return isNew;
			}
			set
			{
				this._isNewCard = value;
			}
		}

		public bool isSeenNewItemFlow01
		{
			get
			{
				// Counts as already seen when there is no current stage, the stage needs no item,
				// or a story stage has been played, so the flow is only shown to new players.
				if (Game.runtimeData.currentStage == null || Game.runtimeData.currentStage.requiredItemId == 0 || Game.runtimeData.isPlayedAnyStoryStage) return true; 
				return PlayerPrefs.GetInt("IS_SEEN_NEW_ITEM_FLOW_01", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("IS_SEEN_NEW_ITEM_FLOW_01", value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public bool isSeenNewItemFlow02
		{
			get
			{
				if (Game.runtimeData.currentStage == null || Game.runtimeData.currentStage.requiredItemId == 0 || Game.runtimeData.currentStage.itemCollected == 0 || clearedStoryStageCount > 1) return true;
				// The flows are ordered: flow 02 reports as seen, and so stays hidden, until flow
				// 01 has actually been seen.
				if (!isSeenNewItemFlow01) return true;
				return PlayerPrefs.GetInt("IS_SEEN_NEW_ITEM_FLOW_02", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("IS_SEEN_NEW_ITEM_FLOW_02", value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public bool isSeenNewItemFlow03
		{
			get
			{
				if (Game.runtimeData.currentStage == null || Game.runtimeData.currentStage.requiredItemId == 0 || !Game.runtimeData.currentStage.isChallengeAvailable || Game.runtimeData.isPlayedAnyStoryChallenge) return true;
				// Flow 03 waits for both earlier flows in the same way. It also needs a stage that
				// has a challenge available and no challenge played yet.
				if (!isSeenNewItemFlow01 || !isSeenNewItemFlow02) return true;
				return PlayerPrefs.GetInt("IS_SEEN_NEW_ITEM_FLOW_03", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("IS_SEEN_NEW_ITEM_FLOW_03", value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public List<Card> galleryMonsters
		{
			get
			{
				// Makes a fresh Card for each monster with a positive id on every read. The query
				// is enumerated once to count and again to build the list.
				var availableMonster = Game.database.monsters.Values.Where(item => item.monsterId > 0).Select(item => new Card(item.monsterId));
				return availableMonster.Count() > 0 ? availableMonster.ToList() : new List<Card>();
			}
		}
		
		public List<Zone> availableZones
		{
			get
			{
				var availableZones = Game.database.zones.Values.Where(item => item.isAvailable == true);
				return availableZones.Count() > 0 ? availableZones.ToList() : new List<Zone>();
			}
		}
		
		public List<Story> availableStory
		{
			get
			{
				var availableStories = Game.database.stories.Values.Where(item => item.isAvailable == true);
				return availableStories.Count() > 0 ? availableStories.ToList() : new List<Story>();
			}
		}

		/// <summary>
		/// An override team wins by returning 5. Otherwise the saved index is read once from
		/// GameStateManager, and a missing or unparsable value falls back to 0. The result is
		/// clamped to the user's team slots without being written back, so with 3 slots a stored 7
		/// reads as 2.
		/// </summary>
		public int currentTeamIndex
		{
			get
			{
				if (overrideTeam.cards.Count > 0)
				{
					return 5;
				}
				else
				{
					if (_currentTeamIndex == -1)
					{
						try
						{
							_currentTeamIndex = int.Parse(GameStateManager.Read("RUNTIME_DATA_CURRENT_TEAM_INDEX", false));
						}
						catch
						{
							_currentTeamIndex = 0;
						}
					}
					return Mathf.Clamp(_currentTeamIndex, 0, user.teamRoom - 1);
				}
			}
			
			internal set
			{
				_currentTeamIndex = value;
			}
		}
		
		public Team currentTeam
		{
			// Returns overrideTeam when the index is 5. Otherwise it indexes user.teams.
			get
			{
				if (currentTeamIndex == 5)
				{
					return overrideTeam;
				}
				else
				{
					return user.teams[currentTeamIndex];	
				}
			}
		}
		
		public List<TeamSkill> currentTeamSkills
		{
			get
			{
				// Includes the helper card with the team cards, so team skills that depend on the
				// helper are matched too. A skill is kept when its isAvailable accepts the full
				// card array.
				var teamSkills = new List<TeamSkill>();
				var cards = currentTeam.cards.Values.ToList();
				if (currentSelectedHelper != null && currentSelectedHelper.helperCard != null)
				{
					cards.Add(currentSelectedHelper.helperCard);
				}
				
				foreach (var teamSkill in Game.database.teamSkills.Values)
				{
					if (teamSkill.isAvailable(cards.ToArray()))
					{
						teamSkills.Add(teamSkill);
					}
				}
				
				return teamSkills;
			}
		}

		public string lastFloorHash
		{
			// Writes the hash to PlayerPrefs and then calls GameStateManager.Flush(true) to
			// persist it. Reads return an empty string when the key has never been written.
			set
			{
				PlayerPrefs.SetString("STORED_LAST_FLOOR_HASH", value);
				GameStateManager.Flush(true);
			}
			get
			{
				return PlayerPrefs.HasKey("STORED_LAST_FLOOR_HASH") ? PlayerPrefs.GetString("STORED_LAST_FLOOR_HASH") : string.Empty;
			}
		}

		public List<int> appearedChallengeFloorIds
		{
			// Parsed again on every read and never cached. Empty and non-numeric entries are
			// skipped.
			get
			{
				var floorIds = new List<int>();
				var challengeFloors = PlayerPrefs.GetString("APPEARED_CHALLENGE_FLOORS", string.Empty).Split(',');
				foreach (var challengeFloor in challengeFloors)
				{
					if (challengeFloor != string.Empty)
					{
						var i = 0;
						if (int.TryParse(challengeFloor, out i)) floorIds.Add(i);
					}
				}
				
				return floorIds;
			}
		}
		
		/// <summary>
		/// Sort modes persisted in PlayerPrefs. Missing keys default to 1, except friends, which
		/// defaults to 10, and ally, which defaults to 2.
		/// </summary>
		public class CurrentSortingType
		{
			public CurrentSortingType()
			{
			}

			public int inventory_previous
			{
				get { return PlayerPrefs.HasKey("SORTING_TYPE__INVENTORY_PREV") ? PlayerPrefs.GetInt("SORTING_TYPE__INVENTORY_PREV") : 1; }
				set { PlayerPrefs.SetInt("SORTING_TYPE__INVENTORY_PREV", value); }
			}

			public int inventory
			{
				get { return PlayerPrefs.HasKey("SORTING_TYPE__INVENTORY") ? PlayerPrefs.GetInt("SORTING_TYPE__INVENTORY") : 1; }
				set { PlayerPrefs.SetInt("SORTING_TYPE__INVENTORY", value); }
			}
			
			public int team
			{
				get { return PlayerPrefs.HasKey("SORTING_TYPE__TEAM") ? PlayerPrefs.GetInt("SORTING_TYPE__TEAM") : 1; }
				set { PlayerPrefs.SetInt("SORTING_TYPE__TEAM", value); }
			}
			
			public int helper
			{
				get { return PlayerPrefs.HasKey("SORTING_TYPE__HELPER") ? PlayerPrefs.GetInt("SORTING_TYPE__HELPER") : 1; }
				set { PlayerPrefs.SetInt("SORTING_TYPE__HELPER", value); }
			}
			
			public int sell
			{
				get { return PlayerPrefs.HasKey("SORTING_TYPE__SELL") ? PlayerPrefs.GetInt("SORTING_TYPE__SELL") : 1; }
				set { PlayerPrefs.SetInt("SORTING_TYPE__SELL", value); }
			}
			
			public int upgrade
			{
				get { return PlayerPrefs.HasKey("SORTING_TYPE__UPGRADE") ? PlayerPrefs.GetInt("SORTING_TYPE__UPGRADE") : 1; }
				set { PlayerPrefs.SetInt("SORTING_TYPE__UPGRADE", value); }
			}

			public int friends
			{
				get { return PlayerPrefs.HasKey("SORTING_TYPE__FRIENDS") ? PlayerPrefs.GetInt("SORTING_TYPE__FRIENDS") : 10; }
				set { PlayerPrefs.SetInt("SORTING_TYPE__FRIENDS", value); }
			}
			
			public int ally
			{
				get { return PlayerPrefs.HasKey("SORTING_TYPE__ALLY") ? PlayerPrefs.GetInt("SORTING_TYPE__ALLY") : 2; }
				set { PlayerPrefs.SetInt("SORTING_TYPE__ALLY", value); }
			}
		}
		
		/// <summary>
		/// Diamond costs used until other values are assigned.
		/// </summary>
		public class DiamondConsume
		{
			public int luckydraw = 30;
			public int staminaRestore = 6;
			public int boxExtend = 6;
			public int friendExtend = 6;
			public int nextRetryCost = 6;

		}
		
		public class DataBeforeGamePlay
		{
			public Helper helper;
			public User user;
			public Stage stage;
			public Floor floor;
			public List<int> collectedMonstersId;
		}

		public enum LaunchType
		{
			NORMAL,
			QQ_HALL
		}
	}
	
	/// <summary>
	/// Describes one data request: the target file, API, parameters and type. requestResult stays
	/// null until something stores the response.
	/// </summary>
	public class GameDataRequest
	{
		public string fileName;
		public string api;
		public string requestResult;
		public Dictionary<string, object> param;
		public string type;
		
		public GameDataRequest(string fileName, string api, Dictionary<string, object> param, string type)
		{
			this.fileName = fileName;
			this.api = api;
			this.param = param;
			this.type = type;
		}
	}
	
	public class UI
	{
		public UI() {
		}

		public class Patcher
		{
			public Patcher()
			{
			}

			/// <summary>
			/// Shows a progress dialog that the static SetProgress and HideProgress calls then
			/// update and close.
			/// </summary>
			public static void ShowProgress()
			{
				var dialog = new DialogBuilder();
				dialog.SetTitle(Locale.t("DIALOG_189"));
				dialog.SetMessage(Locale.t("DIALOG_222"));
				dialog.AddProgress();
				dialog.Show(false);			
			}
			
			public static void SetProgress(int downloaded, int total, string name)
			{
				DialogBuilder.SetProgress(downloaded, total, name);
			}
			
			public static void HideProgress()
			{
				DialogBuilder.HideProgressDialog();
			}
			
			/// <summary>
			/// Logs every error. Only HASH_ERROR and UNKNOWN get a title, a message and a retry
			/// button that sends the same request again. Other errors show the dialog without any
			/// of these being set here.
			/// </summary>
			public static void ShowError(BundleDownloader.Error error, URLRequest request)
			{
				Watchdog.LogError("Patch Error: " + error.ToString());
				
				var dialog = new DialogBuilder();
		
				switch (error)
				{
					case BundleDownloader.Error.HASH_ERROR:
					case BundleDownloader.Error.UNKNOWN:
						dialog.SetTitle(Locale.t("DIALOG_186"));
						dialog.SetMessage(Locale.t("DIALOG_187"));
						dialog.AddButton(Locale.t("LABEL_6"), request.Send);				
					break;
				}
				
				dialog.Show(false);
			}
			
			/// <summary>
			/// onConfirm runs from the dialog's single button.
			/// </summary>
			public static void ShowDiskFull(Action onConfirm)
			{
				var dialog = new DialogBuilder();
				dialog.SetTitle(Locale.t("DIALOG_218"));				
				dialog.AddButton(Locale.t("LABEL_6"), onConfirm);
				dialog.Show(false);	
			}
		}
	}
	
	public class Config
	{
		public static bool isGradationTest = false;
		
		public Config()
		{
		}

		/// <summary>
		/// Backing field for isMyFavChanged. It lives only in memory and is not saved to
		/// PlayerPrefs.
		/// </summary>
		static bool _isMyFavChanged = false;
		/// <summary>
		/// Raised through Game.RunAction after every Config setter writes its preference, so
		/// listeners read the new value.
		/// </summary>
		public static event Action onGameConfigChanged;
		
		public static bool drawCardDialogCheckState
		{
			get
			{
				return PlayerPrefs.GetInt("UserConfig_drawCardDialogCheckState", 1) == 1 ? true : false;
			}
			set
			{
				PlayerPrefs.SetInt("UserConfig_drawCardDialogCheckState", (value ? 1 : 0));
				Game.RunAction(onGameConfigChanged);
			}
		}

		public static bool drawCard10DialogCheckState
		{
			get
			{
				return PlayerPrefs.GetInt("UserConfig_drawCard10DialogCheckState", 1) == 1 ? true : false;
			}
			set
			{
				PlayerPrefs.SetInt("UserConfig_drawCard10DialogCheckState", (value ? 1 : 0));
				Game.RunAction(onGameConfigChanged);
			}
		}

		public static int drawCardDialogTimeStamp
		{
			get
			{
				return PlayerPrefs.GetInt("UserConfig_drawCardDialogTimeStamp", 0);
			}
			set
			{
				PlayerPrefs.SetInt("UserConfig_drawCardDialogTimeStamp", value);
				Game.RunAction(onGameConfigChanged);
			}
		}

		public static int drawCard10DialogTimeStamp
		{
			get
			{
				return PlayerPrefs.GetInt("UserConfig_drawCard10DialogTimeStamp", 0);
			}
			set
			{
				PlayerPrefs.SetInt("UserConfig_drawCard10DialogTimeStamp", value);
				Game.RunAction(onGameConfigChanged);
			}
		}

		public static float bgmVolume
		{
			get
			{
				return PlayerPrefs.GetFloat("UserConfig_bgmVolume", 0.8f);
			}
			set
			{
				// Clamped before saving, so 1.3 is stored as 1. The volume is then pushed to the
				// live bgm channel as both its default and its current volume.
				value = Mathf.Clamp(value, 0f, 1f);
				PlayerPrefs.SetFloat("UserConfig_bgmVolume", value);
				Game.RunAction(onGameConfigChanged);
				AudioController.bgm.defaultVolume = value;
				AudioController.bgm.volume = value;
			}
		}
		
		public static float sfxVolume
		{
			get
			{
				return PlayerPrefs.GetFloat("UserConfig_sfxVolume", 1);
			}
			set
			{
				// Same clamp and live update as bgmVolume, applied to the sfx channel.
				value = Mathf.Clamp(value, 0f, 1f);
				PlayerPrefs.SetFloat("UserConfig_sfxVolume", value);
				Game.RunAction(onGameConfigChanged);
				AudioController.sfx.defaultVolume = value;
				AudioController.sfx.volume = value;
			}
		}
		
		public static bool bgmOn
		{
			get
			{
				return PlayerPrefs.GetInt("UserConfig_bgmOn", 1) == 1 ? true : false;
			}
			set
			{
				PlayerPrefs.SetInt("UserConfig_bgmOn", (value ? 1 : 0));	
				Game.RunAction(onGameConfigChanged);
			}
		}
		
		public static bool sfxOn
		{
			get
			{
				return PlayerPrefs.GetInt("UserConfig_sfxOn", 1) == 1 ? true : false;
			}
			set
			{
				PlayerPrefs.SetInt("UserConfig_sfxOn", (value ? 1 : 0));
				Game.RunAction(onGameConfigChanged);
			}
		}
		
		public static bool attributeGraphOn
		{
			get
			{
				return PlayerPrefs.GetInt("UserConfig_attributeGraphOn", 0) == 1 ? true : false;
			}
			set
			{
				PlayerPrefs.SetInt("UserConfig_attributeGraphOn", (value ? 1 : 0));
				Game.RunAction(onGameConfigChanged);
			}
		}

		public static bool skillConfirmOn
		{
			get
			{
				return PlayerPrefs.GetInt("UserConfig_skillConfirmOn", 1) == 1 ? true : false;
			}
			set
			{
				PlayerPrefs.SetInt("UserConfig_skillConfirmOn", (value ? 1 : 0));
				Game.RunAction(onGameConfigChanged);
			}
		}
		
		public static bool socialFeedOn 
		{ 
			get
			{
				// && binds tighter than ?:, so this is true only when feed publishing is enabled
				// globally and the preference is 1. With publishing disabled it always reads
				// false, whatever is stored.
				return Core.Config.enableFeedPublishing && PlayerPrefs.GetInt("UserConfig_socialFeedOn", 1) == 1 ? true : false;
			}
			set
			{
				PlayerPrefs.SetInt("UserConfig_socialFeedOn", (value ? 1 : 0));
				Game.RunAction(onGameConfigChanged);
			}
		}
		
		public static bool notificationOn
		{
			get
			{
				return PlayerPrefs.GetInt("UserConfig_notificationOn", 1) == 1 ? true : false;
			}
			set
			{
				// Compares with the stored value before writing. Remote registration runs on every
				// true assignment, but GameSetting_Updated is posted only when the value actually
				// changed.
				var notificationChanged = (notificationOn != value);
				if (value)
				{
					Game.RegisterForRemoteNotifcation();
				}
				PlayerPrefs.SetInt("UserConfig_notificationOn", (value ? 1 : 0));
				Game.RunAction(onGameConfigChanged);
				if (notificationChanged) MNotificationController.Instance().PostNotification(MNotificationIndex.GameSetting_Updated, null, "notificationOn");
			}
		}

		/// <summary>
		/// Always reads false, and assigning it does nothing.
		/// </summary>
		public static bool isHelperBindLeader
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public static bool isMyFavChanged
		{
			get
			{
				return _isMyFavChanged;
			}

			// Each change is logged through Watchdog before it is stored.
			set 
			{
				Watchdog.Log("isMyFavChanged set to " + value);
				_isMyFavChanged = value;
			}
		}
	}
}
