/*
 * A timed player status that, on each player attack, finds the highest aim power among monsters
 * whose race is in _race. It gives every such monster that value times _damagePercent. Activate
 * picks an icon from the listed race ids and subscribes the handler, and DeActivate unsubscribes
 * it. Save writes turns, id, the percent as truncated hundredths, then the race count and ids, and
 * the int[] constructor reads them back in that order.
 */
using UnityEngine;

public class MaxAttackForRacePlayerStatus : PlayerStatus {
	
	int[] _race; //race that affected.
	float _damagePercent;
	
	public MaxAttackForRacePlayerStatus(int[] race, float damagePercent, int numOfTurn, int id)
	{
		turnLeft = numOfTurn;
		this.id = id;
		this._damagePercent = damagePercent;
		_race = race;
	}
	
	public MaxAttackForRacePlayerStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		_damagePercent = saveArray[saveArrayCounter++]/100f;
		_race = new int[saveArray[saveArrayCounter++]];
		for (int i = 0; i < _race.Length; i++)
		{
			_race[i] = saveArray[saveArrayCounter++];
		}
	}
	
	public override void Activate()
	{
		// A one-race list other than 4 leaves iconIndex as it was. The two-race branch reads only
		// the first two entries and accepts either order.
		if (_race.Length == 1)
		{
			if (_race[0] == 4)
			{
				iconIndex = IconIndex.MaxAttackForRace;
			}
		}
		else //assume there are 2 races.
		{
			if ((_race[0] == 4 || _race[0] == 1) && (_race[1] == 4 || _race[1] == 1))
			{
				iconIndex = IconIndex.MaxAttackForRaceForGodAndMaterial;
			}
			else if ((_race[0] == 5 || _race[0] == 8) && (_race[1] == 5 || _race[1] == 8))
			{
				iconIndex = IconIndex.MaxAttackForRaceForDragonAndDevil;
			}
		}
		grouping = StackGroupIdx.StackGroupIdx22;
		
		SkillInstance.performPlayerAttack2Event += PerformPlayerAttack2Func;
	}
	
	public override void DeActivate()
	{
		SkillInstance.performPlayerAttack2Event -= PerformPlayerAttack2Func;
	}
	
	void PerformPlayerAttack2Func()
	{
		// The maximum starts at 0, so if no listed monster has positive aim power, every listed
		// monster is set to 0.
		float temp = 0;
		int counter = 0;
		
		for(int alpha = 0; alpha < Labyrinth.LevelPlayerMonster.Count; alpha++)
		{
			for(int i = 0; i < _race.Length; i++)
			{
				if(Labyrinth.LevelPlayerMonster[alpha].mData.race == _race[i])
				{
					if(Labyrinth.LevelPlayerMonster[alpha].mData.mAimPower > temp)
						temp = Labyrinth.LevelPlayerMonster[alpha].mData.mAimPower;
					// The break keeps a monster from being matched twice when the race list
					// repeats an id.
					break;
				}
			}
		}
		
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			for (int j = 0; j < _race.Length; j++)
			{
				if(Labyrinth.LevelPlayerMonster[i].mData.race == _race[j])
				{
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower = temp;
					// Example: listed monsters at 100 and 300 with _damagePercent 1.2 both become
					// 360.
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercent;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
					counter++;
					break;
				}
			}
		}
		// The sound and attack delay happen only when more than one monster matches. A single
		// match is still scaled, silently.
		if (counter > 1)
		{
			AudioController.sfx.Play(Sound1.instance.skill_multiplyDamage);
			Labyrinth.delayPlayerAttack = true;
		}
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = StatusSaveEnumIdx.MaxAttackForRacePlayerStatus;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = (int)(_damagePercent * 100);
		saveArray[saveArrayCounter++] = _race.Length;
		for(int i = 0; i < _race.Length; i++)
		{
			saveArray[saveArrayCounter++] = _race[i];
		}
	}
	
}
