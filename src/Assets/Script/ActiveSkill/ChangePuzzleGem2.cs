/*
 * Turns up to a set number of the 30 puzzle gems into one target element, choosing the gems by
 * priority. Activate sorts every gem index into four pools. It then fills finalPool from those
 * pools in order: it takes a whole pool while more gems are still wanted, and makes a random pick
 * from the pool where the quota runs out. The result goes to Puzzle.SkillChangeElement. An
 * optional skill outcome is activated alongside and deactivated when the monster's skill use ends;
 * it is the only state Save and Load touch.
 */
using UnityEngine;

public class ChangePuzzleGem2AS : ActiveSkill
{
	/// <summary>
	/// Each pool holds gem indices 0–29 and is sized for the whole board, and its matching counter
	/// says how many entries are valid for the current activation.
	/// </summary>
	int[] firstPriorityPool = new int[30];
	int[] secondPriorityPool = new int[30];
	int[] thirdPriorityPool = new int[30];
	int[] forthPriorityPool = new int[30];
	int[] finalPool = new int[30];
	
	int _priorityRemoveThisElement;
	int _lowPriorityRemoveThisElement;
	int _changeToThisElement;
	/// <summary>
	/// Gems still to choose during Activate; -1 marks the quota as filled, and it is reset to
	/// _maxNumChangeGem at the end.
	/// </summary>
	int round;
	int _maxNumChangeGem;
	
	int firstPriorityPoolCounter, secondPriorityPoolCounter, 
	thirdPriorityPoolCounter, forthPriorityPoolCounter, finalPoolCounter;
	
	private SkillOutcome _skillOutcome;
	
	public ChangePuzzleGem2AS(int priorityRemoveThisElement, int lowPriorityRemoveThisElement, 
	                          int changeToThisElement, int maxNumChangeGem,
	                          SkillOutcome skillOutCome= null){
		_priorityRemoveThisElement = priorityRemoveThisElement;
		_changeToThisElement = changeToThisElement;
		round = maxNumChangeGem;
		_maxNumChangeGem = maxNumChangeGem;
		_lowPriorityRemoveThisElement = lowPriorityRemoveThisElement;
		_skillOutcome = skillOutCome;
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		if(_skillOutcome!=null)
			((SO_ChanceToResetCDImmediately)_skillOutcome).Save(saveArray, ref saveArrayCounter);
	}
	
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		if(_skillOutcome!=null)
			((SO_ChanceToResetCDImmediately)_skillOutcome).Load(saveArray, ref saveArrayCounter);
	}
	
	public override bool CheckCanUse(){
		// Usable as long as at least one gem is not already the target element.
		for(int i=0; i< 30; i++){
			if(Puzzle.puzzleGems[i].element != _changeToThisElement)
			{
				return true;
			}
		}
		return false;
	}
	
	private void EndUseSkillFunc()
	{
		_skillOutcome.DeActivate();
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster){
		if(_skillOutcome != null)
		{
			_skillOutcome.Activate(null, playerMonster);
			playerMonster.endUseSkillEvent += new VoidDelegate(EndUseSkillFunc);
		}
		// Counters are reset so pool contents from an earlier activation are overwritten rather
		// than appended to.
		finalPoolCounter = firstPriorityPoolCounter = secondPriorityPoolCounter = thirdPriorityPoolCounter = forthPriorityPoolCounter = 0;
		for(int i=0; i<30; i++){
			if(Puzzle.puzzleGems[i].element == _priorityRemoveThisElement)
			{
				firstPriorityPool[firstPriorityPoolCounter++] = i;
			}else
			{
				if(Puzzle.puzzleGems[i].element == _lowPriorityRemoveThisElement||
				   Puzzle.puzzleGems[i].element == _changeToThisElement )
				{
					// Low-priority and target-element gems go to the third pool unless their
					// element is 6, which is kept for the fourth, last pool.
					if(Puzzle.puzzleGems[i].element == 6)
					{
						forthPriorityPool[forthPriorityPoolCounter++] = i;
					}else
					{
						thirdPriorityPool[thirdPriorityPoolCounter++] = i;
					}
				}else
				{
					secondPriorityPool[secondPriorityPoolCounter++] = i;
				}
			}
		}
		
		AudioController.sfx.Play(Sound1.instance.skill_changeElement);
		// Example: with 5 gems wanted and 2 in the first pool, both are taken and round drops to
		// 3. If the second pool has 10, 3 of them are picked at random and round becomes -1, so
		// later pools are skipped. When round equals a pool's size, the random branch runs instead
		// of the copy loop.
		if(round > firstPriorityPoolCounter){

		for(int i=0; i<firstPriorityPoolCounter; i++)
		{
			finalPool[finalPoolCounter++] = firstPriorityPool[i];
		}
		round -= firstPriorityPoolCounter;
		}else
		{
			int[] temp = RandLib.Rand(firstPriorityPool, firstPriorityPoolCounter, round, 4);
			for(int i=0; i<temp.Length; i++)
			{
				finalPool[finalPoolCounter++] = temp[i];
			}
			round = -1;
		}
		if(round > secondPriorityPoolCounter){
			for(int i=0; i<secondPriorityPoolCounter; i++)
			{
				finalPool[finalPoolCounter++] = secondPriorityPool[i];
			}
			round -= secondPriorityPoolCounter;
		}else if(round!=-1)
		{
			int[] temp = RandLib.Rand(secondPriorityPool, secondPriorityPoolCounter, round, 4);
			for(int i=0; i<temp.Length; i++)
			{
				finalPool[finalPoolCounter++] = temp[i];
			}
			round = -1;
		}
		if(round > thirdPriorityPoolCounter){
			for(int i=0; i<thirdPriorityPoolCounter; i++)
			{
				finalPool[finalPoolCounter++] = thirdPriorityPool[i];
			}
			round -= thirdPriorityPoolCounter;
		}else if(round!=-1)
		{
			int[] temp = RandLib.Rand(thirdPriorityPool, thirdPriorityPoolCounter, round, 4);
			for(int i=0; i<temp.Length; i++)
			{
				finalPool[finalPoolCounter++] = temp[i];
			}
			round = -1;
		}
		if(round > forthPriorityPoolCounter){
			for(int i=0; i<forthPriorityPoolCounter; i++)
			{
				finalPool[finalPoolCounter++] = forthPriorityPool[i];
			}
			round -= forthPriorityPoolCounter;
		}else if(round!=-1)
		{
			int[] temp = RandLib.Rand(forthPriorityPool, forthPriorityPoolCounter, round, 4);
			for(int i=0; i<temp.Length; i++)
			{
				finalPool[finalPoolCounter++] = temp[i];
			}
			round = -1;
		}
		// If every pool runs out before the quota is met, finalPoolCounter ends below
		// _maxNumChangeGem and only that many gems change.
		round = _maxNumChangeGem;
		Puzzle.SkillChangeElement(finalPool, _changeToThisElement, false, finalPoolCounter);
	}
}
