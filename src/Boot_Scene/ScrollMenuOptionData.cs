/*
 * Plain data for one menu entry: a title, an action id, and a list of child entries, which lets
 * entries nest into a tree.
 */
using System.Collections.Generic;

public class ScrollMenuOptionData {
    /// <summary>
    /// Ids are grouped in blocks of a thousand: 1001 to 1010, 2001 to 2004, 3001 to 3003, 4001 to
    /// 4002 and 5001 to 5009, with NONE as 0.
    /// </summary>
    public enum ActionId {
        NONE =  0,
        NEWS = 1001,
        CARDS_COLLECTION = 1002,
        GAME_CENTER = 1003,
        SETTING = 1004,
        GUIDES = 1005,
        SIGN_OUT = 1006,
        OFFICAL_SITE = 1007,
        USERNAME_CHANGE = 1008,
        THANKS = 1009,
        CREDITS = 1010,

        FRIEND_LIST = 2001,
        MY_UID = 2002,
        MESSAGE_BOX = 2003,
        SEND_MESSAGE = 2004,

        CAST_STORE = 3001,
        STAMINA_RECOVERY = 3002,
        ENHANCE_INVENTORY = 3003,

        FRIENDS_BONUS = 4001,
        GASHAPON = 4002,

        TEAM_SETTING = 5001,
        POWER_UP = 5002,
        EVOLUTION = 5003,
        SELLING = 5004,
        BOX = 5005,
        MODIFY_MONSTER = 5006,
        MONSTER_STATUS = 5007,
        BACK = 5008,
        SET_FAVOURITY = 5009,
    }

    public readonly string title;
    public readonly ActionId actionId;
    /// <summary>
    /// The list starts empty. addSubToolsOption appends to it without checking for duplicates.
    /// </summary>
    public List<ScrollMenuOptionData> subScrollMenuOptionData = new List<ScrollMenuOptionData>();

    public ScrollMenuOptionData(string title, ActionId actionId) {
        this.title = title;
        this.actionId = actionId;
    }

    public void addSubToolsOption(ScrollMenuOptionData scrollMenuOptionData) {
        subScrollMenuOptionData.Add(scrollMenuOptionData);
    }
}
