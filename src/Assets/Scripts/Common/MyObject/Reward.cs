// A reward of the player's reward list, built from the server's GameJSON.Reward.
public class Reward
{
	public enum Type
	{
		NONE = 0,
		CARD,
		COIN,
		DIAMOND,
		FRIENDPOINT,
		RECOVERY,
		FRIEND_SLOT,
		INVENTORY,
		LUCKYDRAW,
		RENTAL_HELPER,
		SPECIFIC_MONSTER
	}

	public int rewardId;

	public string category;

	public Type rewardType;

	public int rewardValue;

	public int extraValue;

	public string title;

	public bool isLocked;

	public int lockedCurrent;

	public int lockedTarget;

	public Reward(GameJSON.Reward reward)
	{
		rewardId = reward.rewardId;
		category = reward.category;
		// The server's number is cast straight to Type, so a number outside the enum falls to the
		// default branch and gives an empty message.
		rewardType = (Type)reward.rewardType;
		// Both values are parsed to ints, with 0 when they cannot be read.
		rewardValue = MParser.ParseToInt(ref reward.rewardValue, 0);
		extraValue = MParser.ParseToInt(ref reward.extraValue, 0);
		title = reward.title;
		isLocked = reward.isLocked;
		lockedCurrent = reward.lockedCurrent;
		lockedTarget = reward.lockedTarget;
	}

	public string message
	{
		get { return GetRewardDetailByType(rewardType, rewardValue); }
	}

	// What the player gets, in words: the value is the monster id for CARD, else the amount.
	public static string GetRewardDetailByType(Type type, int value)
	{
		switch (type)
		{
		// A level-1 card is built only to read the monster's localized name.
		case Type.CARD: return new Card(value).name;
		// The coin label is followed by the formatted amount. Diamonds use a plural label, and
		// friend points replace "@num" with the number.
		case Type.COIN: return Locale.t("LABEL_112") + Common.number(value);
		case Type.DIAMOND: return Locale.plural(value, "LABEL_111", string.Empty);
		case Type.FRIENDPOINT: return Locale.t("LABEL_84_1", "@num", Common.number(value));
		// From here on, each type shows a fixed label and ignores the value.
		case Type.RECOVERY: return Locale.t("MENU_8");
		case Type.LUCKYDRAW: return Locale.t("LABEL_109");
		case Type.SPECIFIC_MONSTER: return Locale.t("LABEL_173");
		case Type.FRIEND_SLOT: return Locale.t("MENU_119");
		case Type.INVENTORY: return Locale.t("MENU_118");
		case Type.RENTAL_HELPER: return Locale.t("LABEL_TC_132");
		default: return string.Empty;
		}
	}
}
