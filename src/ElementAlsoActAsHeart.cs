/*
 * Lets gems of one element also act as hearts, tracking at most two such skills in static slots
 * shared by every instance. Activate takes the first free slot and publishes the element to
 * Element. DeActivate clears the slot holding its element, and ReInit resets the shared state.
 */
using UnityEngine;

public class ElementAlsoActAsHeart : PassiveSkill2
{
	int	_element;

	public ElementAlsoActAsHeart(int element)
	{
		_element = element;
	}

	static int[] activatedElement = new int[]{-1, -1};
	static PlayerMonsterInstance[] _caster = new PlayerMonsterInstance[2];
	public override void Activate(PlayerMonsterInstance caster)
	{
		if(activatedElement[0] == -1)
		{
			activatedElement[0] = _element;
			Element.elementAlsoActAsHeart = _element;
			_caster[0] = caster;
		}
		else
		{
			activatedElement[1] = _element;
			Element.elementAlsoActAsHeart2 = _element;
			_caster[1] = caster;
		}

		SkillInstance.startProcessPlayerRoundEvent += effectanimation;
		SkillInstance.eatComboEvent +=  _jump;
		// The 0.5 bonus is added for the first skill, and for a second one only if it names the
		// same element. Two skills on element 2 give 1.0, while elements 2 and 3 give 0.5.
		if(activatedElement[1] == -1)
			Labyrinth.alsoActAsHeartIncreasePercent += 0.5f;
		else
		{
			if(activatedElement[0] == activatedElement[1])
				Labyrinth.alsoActAsHeartIncreasePercent += 0.5f;
		}
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{		
		// Mirrors the Activate bonus rule so paired calls restore the percent; with two different
		// elements only the last removal subtracts.
		if(activatedElement[0] == activatedElement[1])
			Labyrinth.alsoActAsHeartIncreasePercent -= 0.5f;
		else if(activatedElement[0] == -1 || activatedElement[1] == -1)
			Labyrinth.alsoActAsHeartIncreasePercent -= 0.5f;
	
		if(activatedElement[0] == _element)
		{
			Element.elementAlsoActAsHeart = -1;
			activatedElement[0] = -1;
		}	
		else
		{
			Element.elementAlsoActAsHeart2 = -1;
			activatedElement[1] = -1;
		}
		
		SkillInstance.startProcessPlayerRoundEvent -= effectanimation;
		SkillInstance.eatComboEvent -= _jump;
	}

	void effectanimation()
	{
		if (Puzzle.haveErasedEachRound[_element])
			Labyrinth.instance.HpRecoverEffectPlay();
	}
	/// <summary>
	/// Counts a passive use for each slot whose element matches the eaten combo, so two skills on
	/// the same element both fire.
	/// </summary>
	void _jump(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (element == activatedElement[0])
			_caster[0].UsePassiveSkill();
		if (element == activatedElement[1])
			_caster[1].UsePassiveSkill();
	}
	
	public override void ReInit()
	{
		activatedElement = new int[]{-1, -1};
		Element.elementAlsoActAsHeart = -1;
		Element.elementAlsoActAsHeart2 = -1;
		Labyrinth.alsoActAsHeartIncreasePercent = 0f;

	}
}
