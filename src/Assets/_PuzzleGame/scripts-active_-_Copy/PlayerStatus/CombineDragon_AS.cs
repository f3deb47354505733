/*
 * Pools dragon attack into the caster for a number of turns. Activate sums the mAttack of every
 * Dragon-race monster, halves each dragon's mAttack, and sets the caster's mAttack to that sum.
 * Each change is recorded in addedDamage so DeActivate can subtract it back out. While active,
 * AlterPlayerAttackFunc splits later attack changes on the other dragons between them and the
 * caster. Save stores only turns, id and the caster's array index.
 */
using UnityEngine;

public class CombineDragonDamage_AS : PlayerStatusActiveSkill {
	
	public CombineDragonDamage_AS(int numOfTurn, int id)
	{
		_numOfTurn = numOfTurn;
		_id = id;
		_grouping = StackGroupIdx.StackGroupIdx28;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		
		SkillInstance.lab.AddStatus(new CombineDragonDamage_ASStatus(_numOfTurn, _id, playerMonsterInstance), true);
	}
}

public class CombineDragonDamage_ASStatus : PlayerStatus
{
	/// <summary>
	/// This holds each monster's offset from its original attack, indexed by arrayIndex; DeActivate
	/// subtracts it.
	/// </summary>
	float [] addedDamage;
	
	public CombineDragonDamage_ASStatus(int numOfTurn, int id, PlayerMonsterInstance playerMonsterInstance)
	{
		turnLeft = numOfTurn;
		this.id = id;
		_playerMonsterInstance = playerMonsterInstance;
	}
	
	public CombineDragonDamage_ASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		// The caster is found by its saved array index. addedDamage is not saved, so Activate
		// rebuilds it from the attacks current at that time.
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
	}
	
	public override void Activate()
	{
		iconIndex = IconIndex.CombineDragonDamage_AS;
		grouping = StackGroupIdx.StackGroupIdx28;
		
		float temp = 0;
		addedDamage = new float[Labyrinth.LevelPlayerMonster.Count];
		for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if(Labyrinth.LevelPlayerMonster[i].mData.race == RaceType.Dragon)
			{
				temp += Labyrinth.LevelPlayerMonster[i].mData.mAttack;
				addedDamage[i] = -Labyrinth.LevelPlayerMonster[i].mData.mAttack/2;
			}
		}
		// This overwrites the caster's entry, so a dragon caster's offset is the sum minus its
		// full attack. Example: caster dragon 100, dragon 200, other 50 gives a sum of 300 and
		// offsets +200, -100, 0. Attacks become 300, 100, 50, and DeActivate restores 100 and 200.
		addedDamage[_playerMonsterInstance.arrayIndex] = temp - _playerMonsterInstance.mData.mAttack;
		
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Labyrinth.LevelPlayerMonster[i].mData.race == RaceType.Dragon)
			{
				Labyrinth.LevelPlayerMonster[i].mData.mAttack = Labyrinth.LevelPlayerMonster[i].mData.mAttack/2;
				Labyrinth.LevelPlayerMonster[i].mData.alterPlayerAttackEvent += AlterPlayerAttackFunc;
			}
		}
		// The caster's attack is set directly, so it must not run the split. Removing a delegate
		// that was never added, as for a non-dragon caster, has no effect.
		_playerMonsterInstance.mData.alterPlayerAttackEvent -= AlterPlayerAttackFunc;
		_playerMonsterInstance.mData.mAttack = temp;
	}
	
	public override void DeActivate()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			Labyrinth.LevelPlayerMonster[i].mData.alterPlayerAttackEvent -= AlterPlayerAttackFunc;
			Labyrinth.LevelPlayerMonster[i].mData.mAttack -= addedDamage[i];
		}
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = StatusSaveEnumIdx.CombineDragonDamage_PlayerStatusIdx;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
	}
	
	public  void AlterPlayerAttackFunc(ref float alterValue,  PlayerMonsterInstance  playerMonster)
	{
		// temp is the proposed change; the dragon keeps half and the caster gains all of it.
		// Example: a dragon at 100 raised to 150 ends at 125 and the caster gains 50. The offsets
		// move by -25 and +50, so DeActivate leaves the dragon at its original plus 50 and the
		// caster at its original.
		float temp = alterValue - playerMonster.mData.mAttack;
		addedDamage[playerMonster.arrayIndex] -= temp/2;
		_playerMonsterInstance.mData.mAttack += temp;
		addedDamage[_playerMonsterInstance.arrayIndex] += temp;
		alterValue = playerMonster.mData.mAttack + temp/2;
	}
}
