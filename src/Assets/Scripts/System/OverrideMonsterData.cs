using System.Collections.Generic;

// The normal skills of the monsters made by merging (MonstersIntegrationAS) for the rest of the game, by
// monster id, with the cooldowns they start from (null: each skill's own).
public class OverrideMonsterData
{
	public static List<int> monsterID = new List<int>();
	public static List<NormalSkill[]> normalSkills = new List<NormalSkill[]>();
	public static List<int[]> startCooldowns = new List<int[]>();

	public static void Add(int monsterId, NormalSkill[] skills, int[] cooldowns)
	{
		int index = monsterID.IndexOf(monsterId);
		if (index == -1)
		{
			monsterID.Add(monsterId);
			normalSkills.Add(skills);
			startCooldowns.Add(cooldowns);
		}
		else
		{
			normalSkills[index] = skills;
			startCooldowns[index] = cooldowns;
		}
	}
}
