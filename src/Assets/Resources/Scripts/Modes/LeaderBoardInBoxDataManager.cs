/*
 * Turns inbox records into display rows and replaces the stored list on each SetUsers call. It
 * formats each record's remaining time as a localized day, hour or minute label.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderBoardInBoxDataManager {
    private List<LeaderBoardInBoxData> users = new List<LeaderBoardInBoxData>();

    public LeaderBoardInBoxDataManager() {
    }

    /// <summary>
    /// A null inbox list still leaves an empty list, never null.
    /// </summary>
    public void SetUsers (TCInboxRecord[] inboxList) {
		if(inboxList == null) {
			users = new List<LeaderBoardInBoxData>();
			return;
		}

        users = new List<LeaderBoardInBoxData>();
        for(int i = 0; i < inboxList.Length; i++) {
			string userName = inboxList[i].DisplayName; //inbox info name
			int mainIconId = inboxList[i].monsterID; //inbox info monsterid
			int userUID = inboxList[i].fromUid; //inbox info fromUid
            int sendNum = inboxList[i].itemAmount; // inbox info itemAmount
            string userProfileIconUrl = inboxList[i].iconUrl; //inbox info iconUrl
			// Every row starts uncollected; LeaderBoardInBoxItem updates this flag after a claim.
			bool isCollected = false;
			int itemID = inboxList[i].itemInboxId; //inbox info itemInboxId
            // The days label is the default and is then overridden: 0 or less gives the expired
            // label, under 3600 gives minutes, under 86400 gives hours. Each rounds up, e.g. 5400
            // remaining shows 2 hours and 90000 shows 2 days.
            string timeLeft = Locale.t("LABEL_TC_83", new object[]{"@num", Mathf.CeilToInt(inboxList[i].RemainTimeInSecond() / (24 * 60 * 60))}); //convert inbox expireTimeStamp
            if(inboxList[i].RemainTimeInSecond() <= 0) {
                timeLeft = Locale.t("LABEL_TC_91");
            } else if(inboxList[i].RemainTimeInSecond() < 60 * 60) {
                timeLeft = Locale.t("LABEL_TC_90", new object[]{"@num", Mathf.CeilToInt(inboxList[i].RemainTimeInSecond() / (60))});
            } else if(inboxList[i].RemainTimeInSecond() < 24 * 60 * 60) {
                timeLeft = Locale.t("LABEL_TC_89", new object[]{"@num", Mathf.CeilToInt(inboxList[i].RemainTimeInSecond() / (60 * 60))});
            }
            LeaderBoardInBoxData temp = new LeaderBoardInBoxData();
			temp.SetupUser(userUID, userName, userProfileIconUrl, mainIconId, sendNum, timeLeft, itemID, isCollected);
			users.Add (temp);
		}
    }
	
	public List<LeaderBoardInBoxData> GetUsers () {
	    return users;
	}
}
