/*
 * Turns one split line of the floor list into a floor, with a default for each missing or
 * unreadable field. Its locked, cleared and played state is read from the runtime data. Its stage
 * is found by stageId on each use, and the item-unlock checks compare that stage's collected item
 * count with requiredItemAmount. The waves list starts empty.
 */
using System;
using System.Collections.Generic;

// A floor (one battle) of a stage, read from one line of the floor list:
// floorId|stageId|floorIndex|name|monsterId|stamina|waveCount|suggestLevel|maxTeamCost|limitedTurns|diamondRequire|
// maxPlayCount|requiredItemAmount|isChallengeFloor|isRankingAvailable|isNoRetry|battleMusic|bossMusic|tutorialStep|description
// Its waves are filled when the player enters it (Game.SetCurrentFloorWaves).
public class Floor
{
	public int floorId;

	public int stageId;

	public int floorIndex;

	public string name;

	public int monsterId;

	public int stamina;

	public int waveCount;

	public int suggestLevel;

	public int diamondRequire;

	public int maxTeamCost;

	public int limitedTurns;

	public int maxPlayCount;

	public int remainCount;

	public int requiredItemAmount;

	public bool isChallengeFloor;

	public bool isRankingAvailable;

	public bool isNoRetry;

	public TOS.BgmId battleMusic;

	public TOS.BgmId bossMusic;

	public TutorialController.Step turorialStep = TutorialController.Step.PHASE_OVER;

	public string description;

	public List<Wave> waves = new List<Wave>();

	public Floor(string[] data)
	{
		floorId = MParser.ArrayItemParseToInt(ref data, 0, 0);
		stageId = MParser.ArrayItemParseToInt(ref data, 1, 0);
		floorIndex = MParser.ArrayItemParseToInt(ref data, 2, 0);
		name = MParser.ArrayItemParseToString(ref data, 3, string.Empty);
		monsterId = MParser.ArrayItemParseToInt(ref data, 4, 0);
		stamina = MParser.ArrayItemParseToInt(ref data, 5, 0);
		waveCount = MParser.ArrayItemParseToInt(ref data, 6, 0);
		suggestLevel = MParser.ArrayItemParseToInt(ref data, 7, 0);
		maxTeamCost = MParser.ArrayItemParseToInt(ref data, 8, 0);
		limitedTurns = MParser.ArrayItemParseToInt(ref data, 9, 0);
		diamondRequire = MParser.ArrayItemParseToInt(ref data, 10, 0);
		maxPlayCount = MParser.ArrayItemParseToInt(ref data, 11, 0);
		// The play count left starts at the full maxPlayCount.
		remainCount = maxPlayCount;
		requiredItemAmount = MParser.ArrayItemParseToInt(ref data, 12, 0);
		isChallengeFloor = MParser.ArrayItemParseToBool(ref data, 13, false);
		isRankingAvailable = MParser.ArrayItemParseToBool(ref data, 14, false);
		isNoRetry = MParser.ArrayItemParseToBool(ref data, 15, false);
		battleMusic = (TOS.BgmId)MParser.ArrayItemParseToInt(ref data, 16, (int)TOS.BgmId.BATTLE);
		bossMusic = (TOS.BgmId)MParser.ArrayItemParseToInt(ref data, 17, (int)TOS.BgmId.BOSS);
		// With no field 18, "PHASE_OVER" is parsed. If the text is not a Step name, Enum.TryParse
		// sets the field to the enum's zero value.
		Enum.TryParse(MParser.ArrayItemParseToString(ref data, 18, "PHASE_OVER"), out turorialStep);
		description = MParser.ArrayItemParseToString(ref data, 19, string.Empty);
	}

	public Stage stage
	{
		get { return Game.FindStageById(stageId); }
	}

	public bool isLimitedCost
	{
		// A missing or zero field means the floor has no team cost limit.
		get { return maxTeamCost > 0; }
	}

	public bool isLocked
	{
		get { return Game.runtimeData.lockedFloorIds.Contains(floorId); }
	}

	public string lockedMessage
	{
		get { return Locale.t("LABEL_117"); }
	}

	public bool isCleared
	{
		get { return Game.runtimeData.completedFloorIds.Contains(floorId); }
	}

	public bool isPlayed
	{
		get { return Game.runtimeData.playedFloorIds.Contains(floorId); }
	}

	public bool isNew
	{
		get { return !isPlayed && !isLocked; }
	}

	// A floor that costs the stage's items opens once the player has collected enough of them.
	public int requiredItemId
	{
		get { return stage != null ? stage.requiredItemId : 0; }
	}

	public bool unlockByItem
	{
		get { return requiredItemAmount > 0; }
	}

	public bool unlocked
	{
		// This is false when the stage is not found. With requiredItemAmount 0, any found stage
		// counts as unlocked. With an amount of 3 and 2 items collected, it is false.
		get { return stage != null && stage.itemCollected >= requiredItemAmount; }
	}

	public int floorInfoIndex
	{
		get { return floorIndex; }
	}

	public string floorInfoSplitA
	{
		// Keeps the text after the first "- ". For example, "3-2 - Lava Cave" becomes "Lava Cave",
		// because "3-2" holds no "- ". A name without "- " is returned whole.
		get { return name.Contains("- ") ? name.Substring(name.IndexOf("- ") + 2) : name; }
	}

	public string floorInfoSplitB
	{
		get { return description; }
	}
}
