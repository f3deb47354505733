/*
 * Represents one leaderboard entry as public fields that round-trip through a pipe-separated
 * string. The display name comes from the social platform when it has a nickname. IsOwner and
 * IsIMFriend compare the entry against the current runtime user and platform friend data, and
 * SetupRandom fills every field with random values.
 */
using UnityEngine;
using OBDEZA;
using System;
using SN;

public class TCRankingRecord
{
	public int uid;
	private string name;
	public int level;
	private string iconUrl;
	
	public int floorID;
	public int stageID;
	public int rounds;
	public string floorName;
	public string floorDescription;
	public int floorIndex;
	public int maxDamage;
    public int monsterID;
    public int monsterLevel;
    public bool hasSent;

    private string platformOpenID;
    public bool notifyDisabled;


    public TCRankingRecord()
	{
	}

	/// <summary>
	/// Same fallback as the inbox record: platform nickname when present, otherwise the serialized
	/// name.
	/// </summary>
	public string displayName
	{
		get
		{
			SN.UserInfo _userInfo=SocialPlatformManager.GetInstance().GetUserInfoByUid(uid);

			if (_userInfo!=null&&!string.IsNullOrEmpty(_userInfo.nickname))
			{
			return _userInfo.nickname;
			}
			return name;
		}
	}

	public void Setup(string serializedString)
	{
		this.deserialize(serializedString);
	}

    /// <summary>
    /// False when runtime data or its user is missing; otherwise a plain uid comparison.
    /// </summary>
    public bool IsOwner()
    {
        if(Game.runtimeData != null && Game.runtimeData.user != null) {
            return Game.runtimeData.user.uid == this.uid;
        } else {
            return false;
        }
    }

	/// <summary>
	/// Needs the isPlatformFriend flag to be set, not just a known user as in TCInboxRecord.
	/// </summary>
	public bool IsIMFriend()
	{
	SN.UserInfo _userInfo=SocialPlatformManager.GetInstance().GetUserInfoByUid(uid);
	return (_userInfo!=null)?_userInfo.isPlatformFriend:false;
	}

	
    /// <summary>
    /// Integer Random.Range excludes its upper bound, so uid falls in 1000000 to 9999999 and the
    /// name key runs from MONSTER_1 to MONSTER_117.
    /// </summary>
    public void SetupRandom()
    {
        this.uid = UnityEngine.Random.Range(1000000, 10000000);
        this.name = "Random Player: " + Locale.t("MONSTER_" + UnityEngine.Random.Range(1, 118));
        this.level = UnityEngine.Random.Range(1, 200);
        this.monsterID = UnityEngine.Random.Range(1, 300);
        this.monsterLevel = UnityEngine.Random.Range(1, 200);
        this.floorID = UnityEngine.Random.Range(1, 20);
        this.stageID = UnityEngine.Random.Range(1, 10);
        this.rounds = UnityEngine.Random.Range(10, 20);
        this.maxDamage = UnityEngine.Random.Range(1, 2000);
        this.floorIndex = UnityEngine.Random.Range(1, 200);
        this.floorName = "Floor " + this.floorID;
        this.floorDescription = "Description " + this.floorID;
        this.hasSent = false;
        this.iconUrl = string.Empty;
        this.platformOpenID = string.Empty;
        this.notifyDisabled = false;
    }

	/// <summary>
	/// The first twelve fields are indexed directly, so a string with fewer than twelve parts
	/// throws; the last four are read through the ArrayItemParse helpers. level, monsterID and
	/// monsterLevel default to 1, the other numbers to 0.
	/// </summary>
	public bool deserialize(string serializedString)
	{		
		string[] valueArray = serializedString.Split("|" [0]);

		int index = 0;
		uid=MParser.ParseToInt(ref valueArray[index++], 0);
		name=MParser.ParseToString(ref valueArray[index++], string.Empty);
		level=MParser.ParseToInt(ref valueArray[index++], 1);
		monsterID=MParser.ParseToInt(ref valueArray[index++], 1);
		monsterLevel=MParser.ParseToInt(ref valueArray[index++], 1);
		floorID=MParser.ParseToInt(ref valueArray[index++], 0);
		stageID=MParser.ParseToInt(ref valueArray[index++], 0);
		rounds=MParser.ParseToInt(ref valueArray[index++], 0);
		maxDamage=MParser.ParseToInt(ref valueArray[index++], 0);
		floorIndex=MParser.ParseToInt(ref valueArray[index++], 0);
		floorName=MParser.ParseToString(ref valueArray[index++], string.Empty);
		floorDescription=MParser.ParseToString(ref valueArray[index++], string.Empty);
		hasSent=MParser.ArrayItemParseToBool(ref valueArray,index++, false);
		iconUrl=MParser.ArrayItemParseToString(ref valueArray,index++, string.Empty);
        platformOpenID = MParser.ArrayItemParseToString(ref valueArray, index++, string.Empty);
        notifyDisabled = MParser.ArrayItemParseToBool(ref valueArray, index++, false);
		return true;
	}

	public string serialize()
	{
		// Field order must match deserialize; the two bools are written in their text form, True
		// or False.
		string seraializedString=uid + "|" + name + "|" + level + "|" + monsterID + "|" + monsterLevel + "|" + floorID + "|" + stageID + "|" + rounds + "|" + maxDamage + "|" + floorIndex + "|" + floorName + "|" + floorDescription + "|" + hasSent + "|" + iconUrl + "|" + platformOpenID + "|" + notifyDisabled;

		return seraializedString;
	}
}
