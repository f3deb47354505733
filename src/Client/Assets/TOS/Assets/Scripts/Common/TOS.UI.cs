/*
 * Shared enums, one delegate and one struct used by UI and gameplay code, all declared outside any
 * namespace block, so they sit in the global namespace. Most enums rely on implicit numbering, so
 * their numeric values depend on member order. LinearSubView bundles a GameObject with the
 * callbacks and flags for one entry in a linear view. The ad size enum keeps its pixel sizes in
 * Description attributes rather than in its values.
 */
using P31RestKit;
using TOS.API.Response;
using TOS.Manager;
using TOS.UI;
using UnityEngine;
using System;
using System.ComponentModel;

	/// <summary>
	/// The values run NONE = 0, REWARD = 1, MISSION = 2 and PROMOTION = 3, so reordering the
	/// members changes any stored number.
	/// </summary>
	public enum QuestType
	{
		NONE = 0,
		REWARD,
		MISSION,
		PROMOTION,
	};
	
	/// <summary>
	/// Each value is set explicitly, so adding a member does not renumber the others; 22 to 98 are
	/// unused, and NONE sits apart at 99.
	/// </summary>
	public enum SortType
	{
		/// <summary>
		/// 自定義
		/// </summary>
		IN_USED = 0,
		/// <summary>自定義怪獸獲得時間排序</summary>
		NEW_GET = 1,

		/// <summary>按照屬性羅列</summary>
		ATTRIBUTE = 2,
		
		/// <summary>最優先把攻擊放前面</summary>
		ATTACK = 3,

		/// <summary>最優先把HP放前面</summary>
		HP = 4,

		/// <summary>最優先把回復力放前面</summary>
		RECOVER = 5,

		/// <summary>最優先把值得加成放前面</summary>
		PLUS = 6,

		/// <summary>親密度</summary>
		FAVOUR = 7,

		/// <summary>稀有度排序</summary>
		RARITY = 8,

		/// <summary>等級排序</summary>
		LEVEL = 9,
			
		/// <summary>上次玩的日期</summary>
		LAST_ONLINE = 10,

		/// <summary>按照名字排序</summary>
		ANONYMOUS = 11,

		/// <summary>根據ID</summary>
		MONSTERID = 12,
		CARDID = 13,

		/// <summary>是否可升級的排序</summary>
		CANUPGRADE = 14,

		/// <summary>是否可進化的排序</summary>
		CANEVOLVE = 15,

		/// <summary>給的怪獸幣</summary>
		SELL_COIN = 16,

		/// <summary>餵食的怪獸幣</summary>
		MERGE_EXP = 17,

		/// <summary>時間</summary>
		USED_TIME = 18,

		//種族排序
		RACE = 19,
		
		RECOMMAND_MERGE = 20,

		ID = 21,


		NONE = 99
	}

	/// <summary>
	/// Takes no arguments and returns nothing, so any handler must get its context from captured
	/// state.
	/// </summary>
	public delegate void OnWaveClearEvent();

	/// <summary>
	/// Because this is a struct, assigning it or reading it from a list gives a copy; changing a
	/// flag on that copy leaves the stored entry unchanged.
	/// </summary>
	public struct LinearSubView
	{
		public GameObject go;
		public System.Action action;
		public bool isPreSelected;
		public bool isCenter;
		public bool isBlocked;
		public System.Action blockAction;
	}

	/// <summary>
	/// NONE is last (2), so default(RewardDisplayType) is BASIC, not NONE.
	/// </summary>
	public enum RewardDisplayType
	{
		BASIC,
		DIAMOND_REWARD,
		NONE
	}

	/// <summary>
	/// The values are just 0, 1 and 2; the size strings can only be read by reflecting on each
	/// member's DescriptionAttribute.
	/// </summary>
	public enum TapjoyDisplayAdSize
	{
		[Description("320x50")]
		SIZE_320X50,

		[Description("640x100")]
		SIZE_640X100,

		[Description("768x90")]
		SIZE_768X90,
	}

	public enum TapjoyViewType
	{
		OFFERWALL,
		FULL_SCREEN_AD,
		DAILY_REWARD_AD,
		VIDEO_AD,
	}

    /// <summary>
    /// NONE is 0, so an unset field of this type reads as NONE.
    /// </summary>
    public enum SortCardsFor
    {
		NONE,
        INVENTORY,
        SET_TEAM,
		SET_HELPER,
        SELL,
        LEVEL_UP,
        GALLERY
    }

	/// <summary>
	/// Because NONE takes 0, each ICONnnn equals its own number, for example ICON001 = 1 and
	/// ICON150 = 150.
	/// </summary>
	public enum IconIndex
	{  
		NONE , //為了相容之前的Icon Enum, 最前面要加一個None!
		ICON001,
		ICON002,
		ICON003,
		ICON004,
		ICON005,
		ICON006,
		ICON007,
		ICON008,
		ICON009,
		ICON010,
		ICON011,
		ICON012,
		ICON013,
		ICON014,
		ICON015,
		ICON016,
		ICON017,
		ICON018,
		ICON019,
		ICON020,
		ICON021,
		ICON022,
		ICON023,
		ICON024,
		ICON025,
		ICON026,
		ICON027,
		ICON028,
		ICON029,
		ICON030,
		ICON031,
		ICON032,
		ICON033,
		ICON034,
		ICON035,
		ICON036,
		ICON037,
		ICON038,
		ICON039,
		ICON040,
		ICON041,
		ICON042,
		ICON043,
		ICON044,
		ICON045,
		ICON046,
		ICON047,
		ICON048,
		ICON049,
		ICON050,
		ICON051,
		ICON052,
		ICON053,
		ICON054,
		ICON055,
		ICON056,
		ICON057,
		ICON058,
		ICON059,
		ICON060,
		ICON061,
		ICON062,
		ICON063,
		ICON064,
		ICON065,
		ICON066,
		ICON067,
		ICON068,
		ICON069,
		ICON070,
		ICON071,
		ICON072,
		ICON073,
		ICON074,
		ICON075,
		ICON076,
		ICON077,
		ICON078,
		ICON079,
		ICON080,
		ICON081,
		ICON082,
		ICON083,
		ICON084,
		ICON085,
		ICON086,
		ICON087,
		ICON088,
		ICON089,
		ICON090,
		ICON091,
		ICON092,
		ICON093,
		ICON094,
		ICON095,
		ICON096,
		ICON097,
		ICON098,
		ICON099,
		ICON100,
		ICON101,
		ICON102,
		ICON103,
		ICON104,
		ICON105,
		ICON106,
		ICON107,
		ICON108,
		ICON109,
		ICON110,
		ICON111,
		ICON112,
		ICON113,
		ICON114,
		ICON115,
		ICON116,
		ICON117,
		ICON118,
		ICON119,
		ICON120,
		ICON121,
		ICON122,
		ICON123,
		ICON124,
		ICON125,
		ICON126,
		ICON127,
		ICON128,
		ICON129,
		ICON130,
		ICON131,
		ICON132,
		ICON133,
		ICON134,
		ICON135,
		ICON136,
		ICON137,
		ICON138,
		ICON139,
		ICON140,
		ICON141,
		ICON142,
		ICON143,
		ICON144,
		ICON145,
		ICON146,
		ICON147,
		ICON148,
		ICON149,
		ICON150,
		/// <summary>
		/// The named icons continue the count: this one is 151 and heartEmblemAS is 158. Inserting
		/// a member above them shifts all eight.
		/// </summary>
		AccumulateAttackToNextRoundAS,
		ChangeAtkDef_AS,
		CombineDragonDamage_AS,
		MaxAttackForRace,
		MaxAttackForRaceForDragonAndDevil,
		MaxAttackForRaceForGodAndMaterial,
		ReduceDragonDamage_AS,
		heartEmblemAS,
	}

	/// <summary>
	/// There is no NONE member, so default(IconPresetScaleType) is GAMEPLAY_UI_CORNER (0).
	/// </summary>
	public enum IconPresetScaleType
	{
		GAMEPLAY_UI_CORNER, //遊戲中左上角的隊長和助戰
		GAMEPLAY_PLAYER_STATUS, //遊戲中左下角的玩家狀態
		GAMEPLAY_ENEMY_STATUS, //遊戲中右上角的敵人狀態
		GAMEPLAY_ENEMY_SKILL, //遊戲中右上角的敵人技能
		GAMEPLAY_ATTACK_HINT, //遊戲中吃到怪獸的提示
		GAMEPLAY_BOSSDESCRIPION, //Boss遊戲中右上角的敵人技能説明
	}
