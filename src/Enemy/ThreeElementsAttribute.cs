/*
 * Keeps the enemy's element on a three-entry cycle. Activate starts the index at the enemy's
 * original element, unless Load or an earlier Activate already set it, and then colours the HP
 * bar. Each end of round where the player moved, or a restore reduces an enemy round, steps the
 * index. A change-element status on the enemy pauses the cycle. Save and Load carry the index, so
 * a restored battle resumes on the same element.
 */
using UnityEngine;

// The enemy's element changes at the end of every round in which the player moved: water, fire, wood in turn.
public class ThreeElementsAttribute : EnemyAttribute
{
	protected int[] elements = new int[] {Element.WATER, Element.FIRE, Element.GRASS};
	protected int index = -1;
	EnemyInstance _enemyInstance;

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON091);
		if (index < 0)
		{
			// IndexOf gives -1 for an element outside the list, and Max turns that into 0, so such
			// an enemy starts on water.
			index = Mathf.Max(0, System.Array.IndexOf(elements, enemyInstance.mData.mOriElement));
		}
		SetElement();
		SkillInstance.endWholeRoundEvent += EndWholeRound;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.endWholeRoundEvent -= EndWholeRound;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	void EndWholeRound()
	{
		if ((Puzzle.haveMoved || RestoreGameplay.reduceEnemyRound) && !_enemyInstance.haveChangeElementStatus)
		{
			// Wraps from 2 back to 0, so grass goes back to water.
			index = (index + 1) % elements.Length;
			SetElement();
		}
	}

	void SetElement()
	{
		_enemyInstance.mData.mElement = elements[index];
		Color color = Element.ELEMENTCOLOR[elements[index]];
		// Keeps the bar's current transparency; only the hue follows the element.
		color.a = _enemyInstance.newHPBar.hp_9Sprtie.color.a;
		_enemyInstance.newHPBar.hp_9Sprtie.color = color;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes a count of 1 ahead of the single saved value.
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = index;
	}

	public override void Load(int[] saveArray)
	{
		if (saveArray != null)
		{
			index = saveArray[0];
			SetElement();
		}
	}
}
