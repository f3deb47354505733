using System.Collections.Generic;
using System.Linq;

// A story of the story zone: storyId|name. Game.SetStagesData fills its stages (the story-zone stages whose storyId is this story's).
public class Story
{
	public int storyId;

	public string name;

	public Story(string[] data)
	{
		storyId = MParser.ArrayItemParseToInt(ref data, 0, 0);
		name = MParser.ArrayItemParseToString(ref data, 1, string.Empty);
	}

	public Dictionary<int, Stage> stages = new Dictionary<int, Stage>();

	public IEnumerable<Stage> availableStages
	{
		get { return stages.Values.OrderBy(stage => stage.displayOrder).ThenBy(stage => stage.stageId); }
	}

	public bool isAvailable
	{
		get { return availableStages.Any(); }
	}
}
