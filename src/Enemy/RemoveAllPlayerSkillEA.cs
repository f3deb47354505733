// Every given number of rounds the enemy empties the charge of all the player's active skills.
public class RemoveAllPlayerSkillEA : EveryNRoundEA
{
	public RemoveAllPlayerSkillEA(int everyNRound) : base(everyNRound, IconIndex.ICON108)
	{
	}

	protected override void Act()
	{
		AudioController.sfx.Play(Sound1.instance.skill_changeElement);
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			Labyrinth.LevelPlayerMonster[i].ResetSkill();
		}
	}
}
