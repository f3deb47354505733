// Every given number of rounds the enemy turns 5 runestones of other elements into the given element
// (enhanced ones if toLv2).
public class ChangePuzzleGem_EA : EveryNRoundEA
{
	const int numOfGemChanged = 5;
	int _element;
	bool _toLv2;

	public ChangePuzzleGem_EA(int element, int everyNRound, bool toLv2) : base(everyNRound, IconIndex.ICON114)
	{
		_element = element;
		_toLv2 = toLv2;
	}

	protected override void Act()
	{
		int[] others = new int[Puzzle.numOfPuzzleGem];
		int count = 0;
		for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
		{
			if (Puzzle.puzzleGems[i].element != _element)
			{
				others[count++] = i;
			}
		}
		if (count == 0)
		{
			return;
		}
		AudioController.sfx.Play(Sound1.instance.skill_changeElement);
		Puzzle.SkillChangeElement(RandLib.Rand(others, count, count < numOfGemChanged ? count : numOfGemChanged, 1), _element, _toLv2);
	}
}
