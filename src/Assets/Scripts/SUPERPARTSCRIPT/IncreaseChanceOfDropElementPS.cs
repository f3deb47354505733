/*
 * A party skill that rebuilds the puzzle element pool in a coroutine after one yield. Entries that
 * differ from the leader's element are repeated multiplyPoolBy times. Leader-element entries are
 * kept, and increaseTargetBy more are added. It acts only when the pool has exactly six entries.
 */
using System.Collections;
using UnityEngine;

public class IncreaseChanceOfDropElementPS : PartySkill
{
	private int _multiplyPoolBy;

	private int _increaseTargetBy;

	public IncreaseChanceOfDropElementPS(int multiplyPoolBy, int increaseTargetBy)
	{
		this._multiplyPoolBy = multiplyPoolBy;
		this._increaseTargetBy = increaseTargetBy;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		CoroutineControl.instance.StartCoroutine(this.Activate2());
	}

	private IEnumerator Activate2()
	{
		yield return new WaitForSeconds(0f);
		if (Puzzle.canOnlyHaveThisElement.Length != 6)
		{
			yield break;
		}
		int targetElement = Labyrinth.LevelPlayerMonster[0].mData.mElement;
		int targetElementNum = 0;
		int k = 0;
		while (k < Puzzle.canOnlyHaveThisElement.Length)
		{
			if (Puzzle.canOnlyHaveThisElement[k] == targetElement)
			{
				targetElementNum++;
			}
			k++;
		}
		// With six distinct elements, a multiplier of 3 and a bonus of 4, the pool becomes (6-1)*3
		// + 1 + 4 = 20 entries, and 5 of them are the leader's element.
		int[] newCanOnlyHaveThisElement = new int[(Puzzle.canOnlyHaveThisElement.Length - targetElementNum) * this._multiplyPoolBy + targetElementNum + this._increaseTargetBy];
		int newArrayCounter = 0;
		int i = 0;
		while (i < this._multiplyPoolBy)
		{
			int j = 0;
			while (j < Puzzle.canOnlyHaveThisElement.Length)
			{
				if (Puzzle.canOnlyHaveThisElement[j] != targetElement)
				{
					int num = newArrayCounter;
					newArrayCounter = num + 1;
					newCanOnlyHaveThisElement[num] = Puzzle.canOnlyHaveThisElement[j];
				}
				j++;
			}
			i++;
		}
		for (i = 0; i < this._increaseTargetBy + targetElementNum; i++)
		{
			int num = newArrayCounter;
			newArrayCounter = num + 1;
			newCanOnlyHaveThisElement[num] = targetElement;
		}
		Puzzle.canOnlyHaveThisElement = newCanOnlyHaveThisElement;
		yield break;
	}

	public override void DeActivate()
	{
	}
}
