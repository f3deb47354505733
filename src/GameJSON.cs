/*
 * Declares field-only data classes that the game's messages and records are read into. Most
 * response types derive from BaseJson, which carries a numeric respond status, error text, an
 * optional User and card and item strings. Each adds a public data field whose nested Data class
 * usually extends BaseData, giving its own error_message and url. Entity records such as Monster,
 * Card, Floor, Enemy and Reward sit inside those payloads, either as objects or as string arrays.
 * Field initializers supply defaults that stand until a value is assigned. NewSpriteLabel's
 * property setters are the only members that do more than store a value: they also log and set a
 * flag.
 */
namespace GameJSON
{
	/// <summary>
	/// Envelope around a single RollingMsg; the field type RollingMessage.Data names the same
	/// nested class that the unqualified Data would.
	/// </summary>
	public class RollingMessage : BaseJson
	{
		public RollingMessage.Data data;

		public class Data : BaseData
		{
			public RollingMsg rollingMsg;
		}
	}

	/// <summary>
	/// Shared envelope for every response type below; any field a given response does not fill
	/// keeps the language default of 0 or null.
	/// </summary>
	public class BaseJson
	{
		// 1 is success; 2, 3, 7, 12-15, 18 and 20 are answers the callers handle themselves
		public const int RESPOND_FAILED = 0;
		public const int RESPOND_ERROR = 4;
		public const int RESPOND_FATAL = 5;
		public const int RESPOND_BAD = 6;
		public const int RESPOND_KICK = 8;
		public const int RESPOND_MAINTAIN = 9;
		public const int RESPOND_APP_UPDATE = 10;
		public const int RESPOND_OPEN_DIALOG = 11;
		public const int RESPOND_UNAVAILABLE = 16;
		public const int RESPOND_RECEIPT_ERROR = 17;
		public const int RESPOND_HEART_BEAT_ERROR = 19;

		/// <summary>
		/// An unassigned respond stays 0, which equals RESPOND_FAILED, so a response that never
		/// sets it reads as a failure rather than as the success value 1.
		/// </summary>
		public int respond;

		public string errorMessage;

		public string url;

		public int wait;

		public User user;

		public string[] cards;

		public string[] items;

		public serverMessage serverMessage;
	}

	public class NormalSkill
	{
		public int normalSkillId;

		public int minCoolDown;

		public int maxCoolDown;

		public int maxLevel;
	}

	public class LeaderSkill
	{
		public int leaderSkillId;
	}

	/// <summary>
	/// Defines a monster species; Card, Enemy, Floor and LootItem refer to a species through a
	/// monsterId field or an embedded Card. Card stats come as min/max pairs, while enemy stats
	/// come as a minimum plus an increment.
	/// </summary>
	public class Monster
	{
		public int monsterId;

		public int seriesId;

		public int levelType;

		public int type;

		public int attribute;

		public int star;

		public int rare;

		public int size;

		public float width;

		public float height;

		public float displaySize;

		public int maxLevel;

		public int expType;

		public int attackDuration;

		public int leaderSkill;

		public int normalSkill;

		public int baseMergeExp;

		public int incMergeExp;

		public int baseSellCoin;

		public int incSellCoin;

		public int baseKillCoin;

		public int incKillCoin;

		public int evolveCoin;

		public int minCardHP;

		public int maxCardHP;

		public int minCardAttack;

		public int maxCardAttack;

		public int minCardRecover;

		public int maxCardRecover;

		public int minEnemyHP;

		public int incEnemyHP;

		public int minEnemyAttack;

		public int incEnemyAttack;

		public int minEnemyDefense;

		public int incEnemyDefense;

		public int evolveMonsterId;

		public int monsterId1;

		public int monsterId2;

		public int monsterId3;

		public int monsterId4;

		public int monsterId5;

		public int shadowOffsetX;

		public int shadowOffsetY;

		/// <summary>
		/// Defaults to 1 rather than 0, so a definition that never sets it keeps shadow type 1.
		/// </summary>
		public int shadowType = 1;

		public int groupId;

		public int flags;

		public bool isUltimateEvolvable;
	}

	/// <summary>
	/// One owned instance of a species; monsterId selects the Monster, while exp, level and
	/// skillLevel belong to this card alone.
	/// </summary>
	public class Card
	{
		public int cardId;

		public int created;

		public int monsterId;

		public int exp;

		public int level;

		public int skillLevel;
	}

	public class Item
	{
		public int itemId;

		public int created;
	}

	/// <summary>
	/// Profile fields shared by its three subclasses User, RankingUser and Helper.
	/// </summary>
	public class BaseUser
	{
		public int uid;

		public string name;

		public string loginType;

		public int lastLogin;

		public int attribute;

		public string language;

		public string locale;

		public int timezone;

		public int level;

		public int totalFriends;

		public int friendsCapacity;

		public int helperCardId;

		/// <summary>
		/// Starts as a card of monster 1 at level 1 and skill level 1, so helperCard is non-null
		/// even when no helper was assigned; its cardId stays 0.
		/// </summary>
		public Card helperCard = new Card
		{
			monsterId = 1,
			level = 1,
			skillLevel = 1
		};
	}

	public class User : BaseUser
	{
		public int exp;

		public int coin;

		public int diamond;

		public int friendPoint;

		public int currentStamina;

		public int maxStamina;

		public int lastStaminaRecharge;

		public int inventoryCapacity;

		public int teamSize;

		/// <summary>
		/// Defaults to 1, not 0, when a response leaves it out.
		/// </summary>
		public int teamRoom = 1;

		/// <summary>
		/// Each of the five team strings holds five comma-separated values, all "0" by default;
		/// they are plain strings, separate from the Team class and its cardIds array.
		/// </summary>
		public string team0Array = "0,0,0,0,0";

		public string team1Array = "0,0,0,0,0";

		public string team2Array = "0,0,0,0,0";

		public string team3Array = "0,0,0,0,0";

		public string team4Array = "0,0,0,0,0";

		public string session;

		public int servertime;

		public int dailyUpdateExpire;

		public int banned;

		public int totalDraw;

		public int newFriend;

		public int newRequest;

		public int newReward;

		/// <summary>
		/// Defaults to -1 instead of 0, so an unassigned value can be told apart from an explicit
		/// 0; hasPaymentRewardAny below follows the same rule.
		/// </summary>
		public int hasReward = -1;

		public int hasPaymentRewardAny = -1;

		public int[] bookmarks;

		public int[] completedStageIds;

		public int[] completedFloorIds;

		public int[] playedFloorIds;

		public int[] lockedFloorIds;

		public int[] collectedMonsterIds;

		public int[] appearedMonsterIds;

		/// <summary>
		/// May be null; when present, its DataArray constructor already fills both members.
		/// </summary>
		public DataArray dataArray;
	}

	public class RankingUser : BaseUser
	{
		public int maxAttack;

		public int rounds;

		public int currentStageId;

		public int currentFloorId;

		public string currentFormattedFloor = string.Empty;

		public bool notifyDisabled;
	}

	public class Helper : BaseUser
	{
		public int anonymous;

		public int earnFriendPoint;
	}

	public class Team
	{
		public int index;

		public int[] cardIds;
	}

	public class Guild
	{
		public int gid;

		public int name;

		public int description;
	}

	public class PurchaseOption
	{
		public int itemId;

		public string title;

		public int diamonds;

		public string productIdentifier;

		public string currencySymbol;

		public float price;
	}

	public class Reward
	{
		public int rewardId;

		public string category;

		public int rewardType;

		public string rewardValue;

		public string title;

		public int claimed;

		public string extraValue;

		public bool isLocked;

		public int lockedCurrent;

		public int lockedTarget;
	}

	/// <summary>
	/// Base for most nested payloads; its snake_case error_message is a separate field from
	/// BaseJson.errorMessage, so one can be set while the other stays null.
	/// </summary>
	public class BaseData
	{
		public string error_message;

		public string url;
	}

	/// <summary>
	/// Client settings. Every string from heartbeatUrl on defaults to an empty string instead of
	/// null. The earlier strings default to null.
	/// </summary>
	public class Config
	{
		public string patch_url_android;

		public string api_url;

		public string analytics_id;

		public string dfp_id;

		public string dfp_android_low;

		public string dfp_android_high;

		public int showFacebook;

		public int showTwitter;

		public int showWeibo;

		public int showEmail;

		public int showFeedPublish;

		public string support_url;

		public string[] acsi;

		public string website_url;

		public string community_url;

		public int logoutBtnDisable;

		public int purchaseBtnDisable;

		public int isTestingPayment;

		public string heartbeatUrl = string.Empty;

		public string weChatServerUrl = string.Empty;

		public string qqServerUrl = string.Empty;

		public string heartbeatWXUrl = string.Empty;

		public string heartbeatQQUrl = string.Empty;

		public string logoutBtnDisableVersion = string.Empty;

		public string purchaseBtnDisableVersion = string.Empty;

		public string logoutBtnVersion = string.Empty;

		public string purchaseBtnVersion = string.Empty;

		/// <summary>
		/// Defaults to 300 when no value is assigned.
		/// </summary>
		public float heartBeatInterval = 300f;
	}

	/// <summary>
	/// Both members are created with the object, so they are null only if something replaces them.
	/// </summary>
	public class DataArray
	{
		public NewSpriteLabel newFlag = new NewSpriteLabel();

		public ClaimedReward reward = new ClaimedReward();
	}

	public class ClaimedReward
	{
		public int firstRewardClaimed;
	}

	/// <summary>
	/// Holds three counters behind properties. Assigning any of them, even to the value it already
	/// has, logs the same text and sets serverUpdated to true. Nothing in this class sets
	/// serverUpdated back to false.
	/// </summary>
	public class NewSpriteLabel
	{
		public bool serverUpdated;

		private int _reward;

		private int _mission;

		private int _shop;

		public int reward
		{
			get
			{
				return _reward;
			}
			set
			{
				// All three setters log the identical text, so the log line does not show which
				// counter changed.
				Watchdog.Log("Current set int ");
				// Set before the backing field is stored; it then stays true for the life of the
				// object unless outside code clears it.
				serverUpdated = true;
				_reward = value;
			}
		}

		public int mission
		{
			get
			{
				return _mission;
			}
			set
			{
				Watchdog.Log("Current set int ");
				serverUpdated = true;
				_mission = value;
			}
		}

		public int shop
		{
			get
			{
				return _shop;
			}
			set
			{
				Watchdog.Log("Current set int ");
				serverUpdated = true;
				_shop = value;
			}
		}
	}

	/// <summary>
	/// One floor of a stage, linked to it by stageId; stamina and waves are plain counts for that
	/// floor.
	/// </summary>
	public class Floor
	{
		public int floorId;

		public int stageId;

		public string title;

		public int floorIndex;

		public int monsterId;

		public int stamina;

		public int waves;

		public string tutorial;
	}

	public class Wave
	{
		public bool alert;

		public Enemy[] enemies;
	}

	/// <summary>
	/// An enemy in a wave. child is another Enemy, so enemies can nest to any depth, and a null
	/// child ends the chain.
	/// </summary>
	public class Enemy
	{
		public class Extras
		{
			public bool cdLock;

			/// <summary>
			/// Each override defaults to -1, so an explicit 0 from a response can be told apart
			/// from an override that was never set.
			/// </summary>
			public int HP = -1;

			public int attack = -1;

			public int defense = -1;

			public int attackDuration = -1;
		}

		public int monsterId;

		public int level;

		public int characteristic;

		public Extras extras;

		public Enemy child;

		public LootItem lootItem;
	}

	/// <summary>
	/// One drop. It carries both an itemId and a Card, with type as a free-form string alongside
	/// them.
	/// </summary>
	public class LootItem
	{
		public string type;

		public int itemId;

		public Card card;

		public int amount;
	}

	/// <summary>
	/// Bonus periods for a zone; each entry ties a stageId and a bonusType to an integer start and
	/// end time.
	/// </summary>
	public class StageBonus
	{
		public class StageBonusItem
		{
			public int stageId;

			public int bonusType;

			public int startTime;

			public int endTime;

			public string title;
		}

		public int zone;

		public StageBonusItem[] stages;
	}

	public class BonusData
	{
		public int type;

		public int startTime;

		public int endTime;

		public string message;
	}

	public class UserTeam : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public Team[] teams;
		}
	}

	public class Binding : BaseJson
	{
		public Data data;

		/// <summary>
		/// Unlike most payloads, this Data does not extend BaseData, so it has no error_message or
		/// url.
		/// </summary>
		public class Data
		{
			public string uniqueKey;
		}
	}

	public class Verify : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public bool exist;

			public Helper userInfo;

			public string uniqueKey;
		}
	}

	/// <summary>
	/// Login.Data extends NewLogin.Data, so it carries every NewLogin field plus monster, normal
	/// skill and team skill tables as string arrays. Register adds nothing to Login.
	/// </summary>
	public class Login : BaseJson
	{
		public Data data;

		public class Data : NewLogin.Data
		{
			public string[] monsters;

			public string[] normalSkills;

			public string[] teamSkills;
		}
	}

	public class Register : Login
	{
	}

	public class RollingMsg
	{
		public string message;

		public int startTime;

		public int endTime;
	}

	public class serverMessage
	{
		public int emergency;

		public int rolling;

		public string mail;
	}

	/// <summary>
	/// Payload holds at most one Emergency object and an array of rolling messages;
	/// BaseJson.serverMessage has only integer emergency and rolling fields, not these objects.
	/// </summary>
	public class newEmergency : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public class Emergency
			{
				public string message;

				public int endTime;

				public int lastUpdated;
			}

			public Emergency emergency;

			public RollingMsg[] rolling;
		}
	}

	public class CardMerge : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int coin;

			public int bonus;

			public Card card;
		}
	}

	public class CardEvolve : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public class UltimateEvolveData
			{
				public int stageId;

				public int floorId;

				public Team team;
			}

			public int evolveMonsterId;

			public int cardId;

			public int coin;

			public int level;

			public bool ultimateEvolve;

			public UltimateEvolveData ultimateEvolveData;
		}
	}

	public class CardSell : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int totalSellCoin;
		}
	}

	/// <summary>
	/// Declares no data field, so it carries only the shared envelope fields.
	/// </summary>
	public class DiamondRestoreStamina : BaseJson
	{
	}

	public class DiamondPurshaceOptions : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public PurchaseOption[] diamonds;
		}
	}

	public class UserRewardList : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public Reward[] rewards;

			public Card card;

			public int[] cardIds;

			public int diamondCompensated;

			public bool pendingDiamond;

			public int pendingDiamondAmt;

			public int pendingDiamondAmtTotal;
		}
	}

	public class FloorEnter : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public Wave[] waves;

			public string floorHash;

			public string[] startScript;

			public string[] bossScript;

			public string[] endScript;

			public int nextRetryCost;
		}
	}

	public class FloorRetry : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int nextRetryCost;
		}
	}

	public class FloorClear : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int friendpoint;

			public int expGain;

			public int coinGain;

			public bool stageClear;

			public bool levelUp;

			public int diamonds;

			public int[] levelUpCardIds;

			public LootItem[] loots;

			public bool breakRecord;

			public bool ultimateEvolved;

			public int ultimateEvolveMonsterId;

			public int ultimateEvolvedCardId;

			public bool isPassThrough;

			public int previousRanking;

			public int currentRanking;

			public RankingUser selfUser;

			public RankingUser passThroughUser;

			public bool isQQVip;

			public int qqVipCoinGain;

			public bool pendingDiamond;

			public int pendingDiamondAmt;

			public int pendingDiamondAmtTotal;

			public int remainFloorCount;

			public string[] stageList;

			public string[] floorList;

			/// <summary>
			/// Starts as an empty list, so it is non-null even when a response omits it. The other
			/// arrays in this payload default to null.
			/// </summary>
			public System.Collections.Generic.List<RankingUser> passThroughUserList = new System.Collections.Generic.List<RankingUser>();
		}
	}

	/// <summary>
	/// Uses BaseData directly, so the payload holds only error_message and url; Chat, Ranking and
	/// Url below do the same.
	/// </summary>
	public class FloorFail : BaseJson
	{
		public BaseData data;
	}

	public class LuckyDraw : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int[] cardIds;

			public int extraCardId;
		}
	}

	public class UserSearch : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public Helper user;
		}
	}

	public class UserFriendRequests : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public string[] friendRequestList;
		}
	}

	public class UserAcceptFriendRequest : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
		}
	}

	public class UserRemoveFriendRequest : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
		}
	}

	public class UserAcceptAllFriendRequest : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public string[] friendRequestList;
		}
	}

	public class UserRemoveAllFriendRequest : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public string[] friendRequestList;
		}
	}

	public class UserFriends : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public string[] friendList;
		}
	}

	public class FloorHelpers : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public string[] helperList;
		}
	}

	public class Chat : BaseJson
	{
		public BaseData data;
	}

	public class GooglePurchaseData
	{
		public string orderId;

		public string packageName;

		public string productId;

		public long purchaseTime;

		public int purchaseState;

		public string purchaseToken;
	}

	public class Notification
	{
		public string message;

		public int timestamp;
	}

	/// <summary>
	/// Gameplay summary built from four parts. Inside this class, Floor, User and Team name the
	/// nested types, not GameJSON.Floor, GameJSON.User or GameJSON.Team.
	/// </summary>
	public class GamePlayData
	{
		public class Stage
		{
			public string stageType;

			public int stageID;

			public string stageZone;
		}

		public class Floor
		{
			public int staminaCost;
		}

		public class User
		{
			public int staminaBeforeBattle;

			public int staminaAfterBattle;

			public int retryCount;
		}

		public class Team
		{
			public class TeamCard
			{
				public int monsterId;

				public int monsterLevel;

				public int attackCount;
			}

			public int maxHP;

			public int maxRecover;

			public int endHP;

			public int teamSize;

			public int helperUid;

			public int helperMonsterId;

			public int helperMonsterLevel;

			/// <summary>
			/// Starts empty, so per-card entries can be added straight away.
			/// </summary>
			public System.Collections.Generic.List<TeamCard> teamList = new System.Collections.Generic.List<TeamCard>();

			public int totalDamageByEnemy;

			public int totalDamageCountByEnemy;

			public int minDamageByEnemy;

			public int maxDamageByEnemy;

			public int totalDamageToEnemy;

			public int totalDamageCountToEnemy;

			public int minDamageToEnemy;

			public int maxDamageToEnemy;

			public float maxAttackPerRoundDuringBossWave;
		}

		public Stage stage;

		public Floor floor;

		public User user;

		public Team team;

		/// <summary>
		/// Creates all four parts up front, so callers can set nested fields such as team.maxHP
		/// without null checks.
		/// </summary>
		public GamePlayData()
		{
			stage = new Stage();
			floor = new Floor();
			user = new User();
			team = new Team();
		}
	}

	public class GamePlayTLData
	{
		public int a;

		public int b;

		public int c;

		public int d;

		public int e;

		public int f;

		public int g;

		public int[] h;

		public int[] i;

		public int[] j;

		public int[] k;

		public int[] l;

		public int m;

		public int n;

		public int o;

		public int p;

		public int[] q;

		public int r;

		public int[] s;

		public int t;

		public int[] u;

		public int[] v;

		public int w;

		public int x;

		public int y;
	}

	public class Ranking : BaseJson
	{
		public BaseData data;
	}

	public class UserPref : BaseJson
	{
		public Data data;

		/// <summary>
		/// Also skips BaseData; prefs maps string keys to string values and is null until assigned.
		/// </summary>
		public class Data
		{
			public System.Collections.Generic.Dictionary<string, string> prefs;
		}
	}

	public class Url : BaseJson
	{
		public BaseData data;
	}

	public class TencentPurchase : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public string token_id;
		}
	}

	/// <summary>
	/// Adds nothing to NewLogin, so a register response has the same shape as a login response.
	/// </summary>
	public class NewRegister : NewLogin
	{
	}

	public class NewLogin : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public class AdsData
			{
				public string url;

				public string text;

				public bool showAgain;
			}

			public class Limitations
			{
				public int level;

				public int inventoryCapacity;

				public int friendSlots;

				public int extraCostForCardBonus;

				public int cardBonus;
			}

			public class TimeRangeReward
			{
				public string rewardId;

				public string rewardType;

				public string rewardValue;

				public string category;

				public int startTime;

				public int endTime;
			}

			/// <summary>
			/// The initializer repeats the values DiamondConsume's own field defaults already give,
			/// so this object starts with luckydraw 30 and the four other costs at 6 even when a
			/// response leaves it out.
			/// </summary>
			public DiamondConsume diamondConsume = new DiamondConsume
			{
				luckydraw = 30,
				staminaRestore = 6,
				boxExtend = 6,
				friendExtend = 6,
				nextRetryCost = 6
			};

			public int uid;

			public string session;

			public string[] stageList;

			public string[] storyList;

			public string[] floorList;

			public StageBonus stageBonus;

			public string stageMessage;

			public string dailyMessage;

			public string luckyDrawMessage;

			public string rewardMessage;

			public string stageMessageCustom;

			public bool showMessage;

			public bool isNewUser;

			public int isCLoginRewardDialog;

			public AdsData ads;

			public string[] asci;

			public Notification[] notifications;

			public Limitations limitations;

			public int notificationOffset;

			public int loginVersion;

			public int expiryTimestamp;

			public int currentTimestamp;

			public TimeRangeReward timeRangeReward;

			public FloorRemainList[] floorRemainList;
		}
	}

	/// <summary>
	/// Carries an expiry and a current timestamp as plain integers inside its nested payload.
	/// </summary>
	public class CacheData : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int expiryTimestamp;

			public int currentTimestamp;
		}
	}

	public class GameStaticData : BaseJson
	{
		public Data data;

		/// <summary>
		/// This Data extends CacheData, which is itself a BaseJson. The payload therefore carries
		/// its own respond, errorMessage and other envelope fields. Its timestamps sit one level
		/// deeper, in its own data field.
		/// </summary>
		public class Data : CacheData
		{
			public string[] monsters;

			public string[] normalSkills;

			public string[] teamSkills;

			public string[] combineNormalSkills;
		}
	}

	/// <summary>
	/// Adds nothing to StageData.
	/// </summary>
	public class NewStagesData : StageData
	{
	}

	public class StageData : BaseJson
	{
		public Data data;

		/// <summary>
		/// Like GameStaticData.Data, this extends CacheData, so the stage and floor lists sit
		/// beside a second envelope. The timestamps are in that envelope's data field.
		/// </summary>
		public class Data : CacheData
		{
			public string[] allStageList;

			public string[] allFloorList;
		}
	}

	/// <summary>
	/// Adds nothing to ResultData.
	/// </summary>
	public class APIResultData : ResultData
	{
	}

	public class ResultData : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int code;

			/// <summary>
			/// Defaults to an empty string rather than null, while code defaults to 0.
			/// </summary>
			public string msg = string.Empty;
		}
	}

	public class FixedTimerewardTimeSlot
	{
		public int startTime;

		public int endTime;

		public int rewardID;
	}

	public class FixedTimeRewardTimeRangeData : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public FixedTimerewardTimeSlot[] timeslot;
		}
	}

	public class TencentRankingListData : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int sendBalance;

			public int sendMaximum;

			public string[] recordList;
		}
	}

	public class TencentSendStaminaData : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int sendMaximum;

			public int sendBalance;

			public int toUid;
		}
	}

	public class TencentClaimStaminaData : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int isClaimAll;

			public int claimMaximum;

			public int claimBalance;

			public string[] claimeditemId;
		}
	}

	public class SevenDaysListData : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public SevenDaysRewards[] rewards;

			public string heading;

			public string banner;

			public string description;

			public int currentDay;

			public int totalDays;
		}
	}

	/// <summary>
	/// One entry of the seven-day list. Unlike Reward, rewardValue here is an int and claimed is a
	/// string.
	/// </summary>
	public class SevenDaysRewards
	{
		public int rewardId;

		public int rewardType;

		public int rewardValue;

		public string title;

		public bool isChecked;

		public string rewardHeading;

		public string rewardImage;

		public string rewardImageMonster;

		public string rewardNotification;

		public int nthDay;

		public int rebuy;

		public bool isLastDay;

		public bool isRebuy;

		public string claimed;

		public int extraValue;
	}

	public class TencentInboxListData : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public int claimMaximum;

			public int claimBalance;

			public int claimExpiry;

			public int sendMaximum;

			public int sendBalance;

			public string[] inboxList;
		}
	}

	/// <summary>
	/// Like Card, it holds level and skillLevel; its single string field defaults to empty rather
	/// than null.
	/// </summary>
	public class RentalCard
	{
		public string monsterid_RentalDuration = string.Empty;

		public int level;

		public int skillLevel;
	}

	/// <summary>
	/// Diamond costs: luckydraw defaults to 30 and the other four to 6. NewLogin.Data assigns these
	/// same values in its own initializer.
	/// </summary>
	public class DiamondConsume
	{
		public int luckydraw = 30;

		public int staminaRestore = 6;

		public int boxExtend = 6;

		public int friendExtend = 6;

		public int nextRetryCost = 6;
	}

	/// <summary>
	/// One id and remain pair; NewLogin.Data holds these as an array.
	/// </summary>
	public class FloorRemainList
	{
		public int id;

		public int remain;
	}
}
