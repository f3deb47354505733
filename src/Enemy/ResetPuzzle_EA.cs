using UnityEngine;

// Every given number of rounds the enemy draws the whole runestone board anew.
public class ResetPuzzle_EA : EveryNRoundEA
{
	public ResetPuzzle_EA(int everyNRound) : base(everyNRound, IconIndex.ICON096)
	{
	}

	protected override void Act()
	{
		AudioController.sfx.Play(Sound1.instance.skill_changeElement);
		Random.seed = RestoreGameplay.randomSeed;
		Puzzle.instance.ReInitElement2();
	}
}
