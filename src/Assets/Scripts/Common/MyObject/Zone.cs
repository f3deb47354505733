/*
 * Works out a zone's type, localized name and availability from its id: a story zone is available
 * only when one of its stories has stages, and any other zone when its own stages dictionary is
 * not empty.
 */
using System.Collections.Generic;
using System.Linq;

// A zone of the world map; its id is its Type. Game.SetStagesData and SetStoriesData fill its stages and stories.
public class Zone
{
	public enum Type
	{
		NONE = 0,
		WATER = 1,
		FIRE = 2,
		EARTH = 3,
		LIGHT = 4,
		DARK = 5,
		TOWER = 6,
		SPECIAL = 7,
		STORY = 8
	}

	public int zoneId;

	public Dictionary<int, Stage> stages = new Dictionary<int, Stage>();

	public Dictionary<int, Story> stories = new Dictionary<int, Story>();

	public Zone(int zoneId)
	{
		this.zoneId = zoneId;
	}

	public Type type
	{
		// No range check: an id outside 0..8 gives an unnamed Type, which is never STORY.
		get { return (Type)zoneId; }
	}

	public string name
	{
		get { return Locale.t("ZONE_" + zoneId); }
	}

	public bool isStoryZone
	{
		get { return type == Type.STORY; }
	}

	public IEnumerable<Stage> availableStages
	{
		get { return stages.Values.OrderBy(stage => stage.displayOrder).ThenBy(stage => stage.stageId); }
	}

	public IEnumerable<Story> availableStory
	{
		get { return stories.Values.Where(story => story.isAvailable).OrderBy(story => story.storyId); }
	}

	public bool isAvailable
	{
		get { return isStoryZone ? availableStory.Any() : stages.Count > 0; }
	}
}
