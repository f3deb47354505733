/*
 * Converts gems of the chosen element, hearts, and the element that Element.GetWorseElement gives
 * into the chosen element, then saves the game. The skill is usable only while the board holds at
 * least one gem it would change.
 */
using UnityEngine;

public class Change3ElementToLv2_AS : ActiveSkill {

	int _element;

	public Change3ElementToLv2_AS(int element)
	{
		_element = element;
	}

	public override void Activate(PlayerMonsterInstance playerMonserInstance)
	{
		AudioController.sfx.Play(Sound1.instance.skill_changeElement);
		
		Puzzle.SkillChangeElement(_element, _element, true);
		Puzzle.SkillChangeElement(Element.HEART, _element, true);
		Puzzle.SkillChangeElement(Element.GetWorseElement(_element), _element, true);
		RestoreGameplay.SaveGame(false);
	}

	public override bool CheckCanUse()
	{
		for (int i = 0; i < GameBoard.TOTAL_GEMS; i++) 
		{
			// && binds tighter than ||, so the level-1 test applies only to gems already of the
			// target element; hearts and worse-element gems qualify at any level.
			if (Puzzle.puzzleGems[i].element == Element.HEART ||
			    Puzzle.puzzleGems[i].element == Element.GetWorseElement(_element) ||
			    Puzzle.puzzleGems[i].element == _element && Puzzle.puzzleGems[i].lv == 1)
			{
				return true;
			}
		}
		return false;
	}
}
