/*
 * Merges several team monsters into one new monster. Activate looks up the combination for this
 * skill's id, marks which team monsters are its ingredients and defers the merge until the
 * monster's skill use ends. EndUseSkillFunc then replaces the ingredient cards with one averaged
 * card, rebuilds the team's skills and saves the game. Both methods share the lookup results and
 * the alreadyActivatedPlayerMonster flags, so EndUseSkillFunc relies on Activate having found a
 * combination.
 */
using System.Linq;
using UnityEngine;
public class MonstersIntegrationAS : ActiveSkill
{
//MonstersIntegration
	private PlayerMonsterInstance playerMonsterInstance;
	int[] _integrationID;
	int _newMonsterID;
	bool[] alreadyActivatedIntegrationID;
	bool[] alreadyActivatedPlayerMonster;
	private int _overridePic;
	private int id;

	public MonstersIntegrationAS(int overridePic, int id)
	{
		this.id = id;
		_overridePic = overridePic;
	}

	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		this.playerMonsterInstance = playerMonsterInstance;

		#region

		bool found = false;
		for(int i=0; i<PlayerMonsterData.normalSkill2Condition.Length; i++)
		{
			if(PlayerMonsterData.normalSkill2Condition[i].combineNormalSkill.normalSkill.skillId == id)
			{
				_newMonsterID = PlayerMonsterData.normalSkill2Condition[i].combineNormalSkill.baseMonsterId;
				_integrationID = PlayerMonsterData.normalSkill2Condition[i].monsterID;
				found = true;
				// The new monster's skill list is registered without its first entry.
				OverrideMonsterData.Add(_newMonsterID, ArrayLib.RemoveAt(PlayerMonsterData.normalSkill2Condition[i].combineNormalSkill.normalSkills.ToArray(), 0), null);
				break;
			}
		}

		// Without a match nothing is subscribed and the GUI stays enabled, so no merge takes
		// place.
		if(!found)
			return;

		#endregion

		int numOfCombination = 0;

		alreadyActivatedIntegrationID = new bool[Labyrinth.LevelPlayerMonster.Count];
		alreadyActivatedPlayerMonster = new bool[Labyrinth.LevelPlayerMonster.Count];
		// Each ingredient id matches at most one monster, and the last LevelPlayerMonster entry is
		// not checked.
		for(int i=0; i<Labyrinth.LevelPlayerMonster.Count-1; i++)
		{
			for(int j=0; j<_integrationID.Length; j++)
			{
				if(alreadyActivatedIntegrationID[j])
					continue;
				
				if( Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId == _integrationID[j])
				{
					numOfCombination++;
					alreadyActivatedIntegrationID[j] = true;
					alreadyActivatedPlayerMonster[i] = true;
					break;
				}
			}
		}

		playerMonsterInstance.endUseSkillEvent += new VoidDelegate(EndUseSkillFunc);
		GUILibObject.DisableGUIButton();
	}

	private void EndUseSkillFunc()
	{
		#region Real code

		int flagLevel = 0, flagSkillLevel= 0, flagBonus= 0;
		int firstPosition = -1;

		// Unsubscribing first means the merge runs only once per activation.
		playerMonsterInstance.endUseSkillEvent -= new VoidDelegate(EndUseSkillFunc);


		Card[] flag = Game.runtimeData.user.currentTeam.cards.Values.ToArray();
		for(int i=0; i<alreadyActivatedPlayerMonster.Length; i++)
		{
			if(alreadyActivatedPlayerMonster[i])
			{
				if(firstPosition==-1)
				{
					firstPosition = i;
				}

				flagLevel += flag[i].level;
				flagSkillLevel += flag[i].skillLevel;
				flagBonus += flag[i].bonus;

				flag[i] = null;
			}
		}

		// Stats are averaged over the ingredient count with integer division: levels 10, 20 and 31
		// give 61/3 = 20. The new card takes the slot of the first merged monster.
		flag[firstPosition] = new Card(_newMonsterID, flagLevel/_integrationID.Length, 
			                flagSkillLevel/_integrationID.Length,flagBonus/_integrationID.Length);
		flag = ArrayLib.RemoveNull(flag);

		// Holds each remaining monster's skill cooldown in team order, with -1 for the new
		// monster, plus a final slot copied from the last LevelPlayerMonster entry.
		int[] activeCounter = new int[flag.Length+1];
		int activeCounterIndex1 = 0;
		for(int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if(!alreadyActivatedPlayerMonster[i])
			{
				activeCounter[activeCounterIndex1++] = Labyrinth.LevelPlayerMonster[i].mData.currentActiveSkillRound;
			}else if(i== firstPosition)
			{
				activeCounter[activeCounterIndex1++] = -1; //not using CD skill
			}
		}

		activeCounter[activeCounter.Length-1] =  Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count-1].mData.currentActiveSkillRound;

		int[] overridePic = new int[6];
		overridePic[firstPosition] =_overridePic;

		SkillInstance.ClearAllSkills(alreadyActivatedPlayerMonster);
		SkillInstance.ReInitSkills(flag, overridePic, activeCounter );


		#endregion

		#region saving
			// Override data is saved before the game state.
			RestoreGameplay.SaveOverrideData();
		RestoreGameplay.SaveGame(false);



		GUILibObject.EnableGUIButton();
		#endregion
	}
}
