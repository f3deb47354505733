using System.Collections.Generic;

// The normal skills of the monsters made by merging (MonstersIntegrationAS) for the rest of the game, by
// monster id. Start cooldowns are not kept: each skill starts from its own (the caller gives none).
public class OverrideMonsterData
{
	public static List<int> monsterID = new List<int>();
	public static List<NormalSkill[]> normalSkills = new List<NormalSkill[]>();

	public static void Add(int monsterId, NormalSkill[] skills, int[] cooldowns)
	{
		int index = monsterID.IndexOf(monsterId);
		if (index == -1)
		{
			monsterID.Add(monsterId);
			normalSkills.Add(skills);
		}
		else
		{
			normalSkills[index] = skills;
		}
	}
}
