using System.Collections.Generic;
using GameJSON;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Player's information
/// </summary>
public class User : BaseUser
{
    /// <summary>
    /// The maximum stamina.
    /// </summary>
    public int maxStamina;

    /// <summary>
    /// The last time the user recharges their stamina.
    /// </summary>
    public DateTime lastStaminaRecharge;

    /// <summary>
    /// The amount of coin the user have
    /// </summary>
    public int coin;

    /// <summary>
    /// The friend points of the user
    /// </summary>
    public int friendPoint;

    /// <summary>
    /// The maximum cost a team can have
    /// </summary>
    public int teamSize;

    /// <summary>
    /// The team room of the current user
    /// </summary>
    public int teamRoom = 1;

    /// <summary>
    /// The friends of the user
    /// </summary>
    public List<Helper> friends = new List<Helper>();

    /// <summary>
    /// The friend requests of the user
    /// </summary>
    public List<Helper> friendRequests = new List<Helper>();

    /// <summary>
    /// The teams
    /// </summary>
    public Team[] teams = new[]
    {
        new Team(), new Team(), new Team(), new Team(),
        new Team()
    };

    /// <summary>
    /// The items of the user
    /// </summary>
    public Dictionary<string, int> items = new Dictionary<string, int>();

    /// <summary>
    /// The time zone of the user
    /// </summary>
    public int timeZone;

    /// <summary>
    /// 玩家是否被Banned
    /// </summary>
    public bool banned = false;

    /// <summary>
    /// 玩家是否显示某个图案（用于tutorial）
    /// This came from server settings.
    /// </summary>
    public bool newRewardIcon;
    public bool newMissionIcon;
    public bool newShopIcon;

    public bool firstRewardClaimed;

    /// <summary>
    /// Set to -1 when the player has a new friend, otherwise 0.
    /// </summary>
    public int newFriend;

    public int newFriendRequest;

    public int newReward;

    public int dailyUpdateExpire;

    /// <summary>
    /// Cards are set before SetInfo, which resolves team slots through inventory.GetCard.
    /// </summary>
    public User(BaseJson json)
    {
        SetCards(json.cards);
        SetItems(json.items);
        SetInfo(json.user);
    }

    /// <summary>
    /// The user's exp to reach next level
    /// </summary>
    public int nextLevelExp
    {
        // Needs an expTable entry at level + 1.
        get { return Game.database.expTable[level + 1]; }
    }

    /// <summary>
    /// The user's exp gained within the current level
    /// </summary>
    public int currentLevelExp
    {
        // Treats expTable as cumulative thresholds: table[level] 100 and exp 130 give 30.
        get { return exp - Game.database.expTable[level]; }
    }

    /// <summary>
    /// The maximum exp for the user current level
    /// </summary>
    public int currentLevelMaxExp
    {
        // With thresholds 100 and 250 this gives 150.
        get { return nextLevelExp - Game.database.expTable[level]; }
    }

    /// <summary>
    /// The exp since the game start
    /// </summary>
    public int accumulativeLevelExp
    {
        get { return exp; }
        set { exp = value; }
    }


    /// <summary>
    /// The maximum exp since the game start
    /// </summary>
    public int accumulativeLevelMaxExp
    {
        // Same lookup as nextLevelExp.
        get { return Game.database.expTable[level + 1]; }
    }

    /// <summary>
    /// The current user stamina
    /// Set a new stamina value to the user.
    /// Also it will cancel the user notification if the user stamina already full
    /// </summary>
    public int currentStamina
    {
        // Clamped on read too, because maxStamina can change after _currentStamina was stored.
        get { return Mathf.Max(0, Mathf.Min(maxStamina, _currentStamina)); }
        set
        {
            // Clamps to 0..maxStamina; when the result is full, the stamina notification is
            // cancelled.
            _currentStamina = Mathf.Max(0, Mathf.Min(maxStamina, value));

            if (maxStamina == _currentStamina)
            {
                Game.CancelStaminaNotification();
            }
        }
    }

    /// <summary>
    /// The user diamond, with a bonus of 30 until the user has drawn once
    /// </summary>
    public int diamond
    {
        // The 30 is added only on read, so writing back a read value while totalDraw is 0 stores
        // the extra 30.
        get { return totalDraw == 0 ? _diamond + 30 : _diamond; }
        set { _diamond = value; }
    }

    /// <summary>
    /// The user inventory capacity
    /// Setting new user inventory capacity will resize the user inventory
    /// </summary>
    public int inventoryCapacity
    {
        get { return _inventoryCapacity; }
        set
        {
            // The inventory is resized before the stored capacity changes.
            inventory.SetCapacity(value);
            _inventoryCapacity = value;
        }
    }

    /// <summary>
    /// Returns the over used cost team index.
    /// Returns -1 if no team overcost
    /// </summary>
    public int teamOverCost
    {
        get
        {
            // Bounded by Game.runtimeData.user.teamRoom, not this instance's teamRoom; returns the
            // first over-cost index.
            for (int i = 0; i < Game.runtimeData.user.teamRoom; i++)
            {
                if (teams[i].totalCost > teamSize)
                    return i;
            }
            return -1;
        }
    }


    /// <summary>
    /// Gets the completed stage ids.
    /// </summary>
    public List<int> completedStageIds
    {
        get { return Game.runtimeData.completedStageIds; }
    }

    /// <summary>
    /// Gets the completed floor ids.
    /// </summary>
    public List<int> completedFloorIds
    {
        get { return Game.runtimeData.completedFloorIds; }
    }

    /// <summary>
    /// Gets the played floor ids.
    /// </summary>
    public List<int> playedFloorIds
    {
        get { return Game.runtimeData.playedFloorIds; }
    }

    /// <summary>
    /// Gets the collected monster ids.
    /// </summary>
    public List<int> collectedMonsterIds
    {
        get { return Game.runtimeData.collectedMonsterIds; }
    }

    /// <summary>
    /// Gets the appeared monster ids.
    /// </summary>
    public List<int> appearedMonsterIds
    {
        get { return Game.runtimeData.appearedMonsterIds; }
    }

    /// <summary>
    /// The team currently being used
    /// </summary>
    public Team currentTeam
    {
        get { return Game.runtimeData.currentTeam; }
    }

    private int exp;

    //Having separated stamina variables because we need to do pre-check before modifying currentstamina.
    private int _currentStamina;
    private int _diamond;
    private int _inventoryCapacity;

    /// <summary>
    /// Increase every time the user draw
    /// Use to calculate the diamond buffer
    /// </summary>
    public int totalDraw { get; private set; }

    /// <summary>
    /// The user session
    /// </summary>
    private string _session = string.Empty;

    public string session
    {
        get { return _session; }
        set
        {
            _session = value;
            Game.Session = value;
        }
    }

    /// <summary>
    /// Set the latest amount of team slot the user will receive.
    /// When the user has received new slot they will be notified using an xp bar animation
    /// </summary>
    public int newSlot
    {
        // e.g. teamRoom 3 with a stored 1 (the default) gives 2; the setter stores a raw value,
        // not a difference.
        get { return teamRoom - PlayerPrefs.GetInt("GAME_USER_PREVIOUS_SLOT", 1); }
        set { PlayerPrefs.SetInt("GAME_USER_PREVIOUS_SLOT", value); }
    }

    /// <summary>
    /// Returns the number of LuckyDraw tickets the user can get
    /// </summary>
    public int newLuckyDraw
    {
        // One ticket per 200 friend points, rounded down: 450 gives 2.
        get { return Mathf.FloorToInt(friendPoint / 200f); }
    }

    /// <summary>
    /// Set the latest amount of new cards the user get.
    /// When the user has received new cards they will be notified using an xp bar animation
    /// </summary>
    public int newCard
    {
        // Recounted from the inventory on every read.
        get { return inventory.cards.Values.Where(card => card.isNew).Count(); }
    }

    /// <summary>
    /// mainly for CST show claim star when quest not yet purge but condition done
    /// </summary>
    public bool hasReward
    {
        get { return Game.runtimeData.hasReward; }
    }

    /// <summary>
    /// mainly for CST show claim star when quest not yet purge but condition done
    /// </summary>
    public bool hasPaymentRewardAny
    {
        get { return Game.runtimeData.hasPaymentRewardAny; }
    }

    /// <summary>
    /// Reset the teams back to when the user initially logged-in
    /// </summary>
    public void ResetTeam()
    {
        // Assumes 5 teams of 5 slots with keys 0..4 in each backup; cards are re-fetched by id
        // from the inventory.
        for (int i = 0; i < 5; i++)
        {
            for (int n = 0; n < 5; n++)
            {
                //Assign it to the previous one
                if (teamsBackUp[i].cards[n] != null)
                {
                    teams[i].cards[n] = inventory.GetCard(teamsBackUp[i].cards[n].cardId);
                }
                else
                {
                    teams[i].cards[n] = null;
                }
            }
        }
    }

    /// <summary>
    /// Filled by SetInfo with the login team layout; ResetTeam copies from it.
    /// </summary>
    private readonly Team[] teamsBackUp = new[]
    {
        new Team(), new Team(), new Team(), new Team(),
        new Team()
    };

    /// <summary>
    /// Set the user information based on the sent json.
    /// </summary>
    /// <param name="user">The user json object</param>
    public void SetInfo(GameJSON.User user)
    {
        // Base fields are applied first.
        SetInfo((GameJSON.BaseUser) user);

        exp = user.exp;

        maxStamina = user.maxStamina;
        // maxStamina is assigned first so this clamp uses the new maximum.
        currentStamina = user.currentStamina;
        lastStaminaRecharge = Common.getDateTime(user.lastStaminaRecharge);
        coin = user.coin;
        // Goes through the setter, so the raw server amount is stored without the bonus.
        diamond = user.diamond;
        friendPoint = user.friendPoint;
        teamSize = user.teamSize;
        teamRoom = user.teamRoom;
        inventory.SetCapacity(user.inventoryCapacity);
        inventoryCapacity = user.inventoryCapacity;
        friendsCapacity = user.friendsCapacity;
        session = user.session;

        banned = (user.banned == 1);

        dailyUpdateExpire = user.dailyUpdateExpire;

        //set the timezone
        timeZone = user.timezone;

        /* The order of the if statement is important! If the players data array has
         * not been created, we need to let the server add them in before the players
         * logs in. Thus the below section is meant for a pre-existing user that
         * has an array, but not the new flags.
         */

        //fix the user's tutorial settings
        if (user.dataArray != null && user.dataArray.newFlag != null)
        {
            //this bool stuff is used to determine where to set them.
            if (user.dataArray.newFlag.serverUpdated)
            {
                //this is bool deciding what to do for them on CST Home Menu
                newRewardIcon = user.dataArray.newFlag.reward == 1;
                newMissionIcon = user.dataArray.newFlag.mission == 1;
                newShopIcon = user.dataArray.newFlag.shop == 1;
            }
        }
        else
        {
            Debug.Log("Data array is empty");
        }

        if (user.dataArray != null && user.dataArray.reward != null)
        {
            firstRewardClaimed = user.dataArray.reward.firstRewardClaimed == 1;
        }

        //if user has saved bookmarks, set it.
        if (user.bookmarks != null)
        {
            Game.SetStar(user.bookmarks);
        }

        // Any positive count becomes the -1 flag.
        newFriend = (user.newFriend > 0) ? -1 : 0;
        newFriendRequest = (user.newRequest > 0) ? -1 : 0;
        newReward = (user.newReward > 0) ? -1 : 0;

        //mainly for CST show claim star when quest not yet purge but condition done
        if (user.hasReward != -1)
        {
            // A server value of -1 leaves the previous runtime flag untouched.
            Game.runtimeData.hasReward = (user.hasReward > 0);
        }

        //mainly for CST show claim star when quest not yet purge but condition done
        if (user.hasPaymentRewardAny != -1)
        {
            Game.runtimeData.hasPaymentRewardAny = (user.hasPaymentRewardAny > 0);
        }

        // totalDraw decides whether diamond reads include the 30 bonus.
        totalDraw = user.totalDraw;

        //set the data
        if (user.completedStageIds != null) Game.SetCompletedStage(user.completedStageIds, false);

        if (user.completedFloorIds != null) Game.SetCompletedFloor(user.completedFloorIds, false);

        if (user.playedFloorIds != null) Game.SetPlayedFloor(user.playedFloorIds, false);

        if (user.lockedFloorIds != null) Game.SetLockedFloor(user.lockedFloorIds, false);

        if (user.collectedMonsterIds != null) Game.SetCollectedMonster(user.collectedMonsterIds, false);

        if (user.appearedMonsterIds != null) Game.SetAppearedMonster(user.appearedMonsterIds, false);

        Game.SetTeamCardIds(user);

        //Create the teams
        for (var i = 0; i < 5; i++)
        {
            // Get the team card ids
            string[] cardIds = new string[5];
            const char splitChar = ',';

            //to allow 15 slots team (3 rows), needs to change the array size to 15 and update the team0Array
            switch (i)
            {
                case 0:
                    // Each entry must parse as an int and there must be at least 5, or Parse or
                    // indexing throws.
                    cardIds = user.team0Array.Split(splitChar);
                    break;

                case 1:
                    cardIds = user.team1Array.Split(splitChar);
                    break;

                case 2:
                    cardIds = user.team2Array.Split(splitChar);
                    break;

                case 3:
                    cardIds = user.team3Array.Split(splitChar);
                    break;

                case 4:
                    cardIds = user.team4Array.Split(splitChar);
                    break;
            }

            for (var n = 0; n < 5; n++)
            {
                // Teams and backups get separate GetCard calls with the same id.
                teams[i].cards[n] = inventory.GetCard(int.Parse(cardIds[n]));
                teamsBackUp[i].cards[n] = inventory.GetCard(int.Parse(cardIds[n])); //Create backups
            }
        }
    }

    public User Clone()
    {
        // Shallow copy: the clone shares the teams array, friend lists and items dictionary with
        // the original.
        return (User) MemberwiseClone();
    }

    public override string ToString()
    {
        // Reads the exp properties, so it needs the same expTable entries.
        return base.ToString() + "\n\n" +
               string.Format(
                   "[User: nextLevelExp={0}, currentLevelExp={1}, currentLevelMaxExp={2}, accumulativeLevelExp={3}, accumulativeLevelMaxExp={4}, currentStamina={5}, inventoryCapacity={6}, teamOverCost={7}, completedStageIds={8}, completedFloorIds={9}, playedFloorIds={10}, collectedMonsterIds={11}, appearedMonsterIds={12}, currentTeam={13}, newSlot={14}, newLuckyDraw={15}, newCard={16}]",
                   nextLevelExp, currentLevelExp, currentLevelMaxExp, accumulativeLevelExp, accumulativeLevelMaxExp,
                   currentStamina, inventoryCapacity, teamOverCost, completedStageIds, completedFloorIds,
                   playedFloorIds, collectedMonsterIds, appearedMonsterIds, currentTeam, newSlot, newLuckyDraw, newCard);
    }
}
