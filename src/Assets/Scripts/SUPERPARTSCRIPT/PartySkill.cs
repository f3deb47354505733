/*
 * The base for party skills. Each subclass applies its effect in Activate, given a count num
 * (which many subclasses use as an index into seven-slot tables), a list of card ids and a skill
 * id, and it removes event hooks in DeActivate. A static table of factories turns a party skill
 * number into a new configured instance. GetValidPlayerMonster maps card ids to party monster
 * instances for skills that act later in events.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PartySkill : SkillInstance
{
	public int id;

	public abstract void Activate(int num, List<int> cardIDs, int id);

	public abstract void DeActivate();

	protected PartySkill()
	{
	}

	/// <summary>
	/// The table is indexed by party skill number, and each call builds a fresh instance. Index 0
	/// gives null, so callers need to check for it.
	/// </summary>
	public static PartySkillDelegate[] initPartySkill = new PartySkillDelegate[]
	{
		() => null,
		() => new AddIDRecoverTeamSkill(1f, 1.3f, 1.4f, 1.5f, 1f),
		() => new AddIDAttackTeamSkill(1f, 1.3f, 1.4f, 1.5f, 1f),
		() => new AddIDHPTeamSkill(1f, 1.3f, 1.4f, 1.5f, 1f),
		() => new AddIDCriticalHitTeamSkill(0f, 0.15f, 0.2f, 0.25f, 0f),
		() => new AddAttackToNonLeader(5f),
		() => new AddAttackToNonLeader(10f),
		() => new IncreaseLeaderAttackWhenHighComboPS(8, 2f),
		() => new IncreaseChanceOfDropElementPS(3, 4),
		() => new IgnoreAttackPS(0f, 0.05f, 0.1f, 0.15f, 0.2f),
		() => new AddAttackToAllTeamSkill(2f),
		() => new IncreaseAttackWhenLowHPPS(1f, 2f, 2.5f, 3f, 3.5f),
		() => new AddAttackToNonLeader(15f),
		() => new AddIDAttackCriticalHPPS(3f, 2f, true),
		() => new IncreaseAttackWhenLowHPPS(1f, 1.5f, 1.75f, 2f, 2f),
		() => new IncreaseLv2GemEffectPS(0.05f),
		() => new AddAttackToAllTeamSkill(2f),
		() => new IncreaseLv2GemEffectPS(0.1f),
		() => new AddAttackToAllTeamSkill(1.5f),
		() => new IncreaseChanceOfDropElementPS(4, 4),
		() => new ReduceCDRoundToNonLeaderPS(1),
		() => new ChangeToLeaderElementPS(),
		() => new AddIDAttackTeamSkill(1.5f, 1.5f, 1.5f, 1.5f, 1.5f),
		() => new AddIDAttackTeamSkill(2f, 2f, 2f, 2f, 2f),
		() => new AddIDAttackTeamSkill(1.3f, 1.3f, 1.3f, 1.3f, 1.3f),
		() => new CanSurviveWhenHPOverTS(0.7f),
		() => new RecoverAttackTS(1f, false),
		() => new RecoverAttackTS(1f, true),
		() => new CanSurviveWhenHPOverTS(0.5f),
		() => new CanSurviveWhenHPOverTS(1f),
		() => new DuckSkill()
	};

	public static PartySkill GetSkillByID(int id_in)
	{
		// This returns the first match, or null when no party skill has that id, and every
		// partySkills entry must be non-null.
		for (int i = 0; i < PlayerData.partySkills.Length; i++)
		{
			if (PlayerData.partySkills[i].id == id_in)
			{
				return PlayerData.partySkills[i];
			}
		}
		return null;
	}

	protected PlayerMonsterInstance[] GetValidPlayerMonster(List<int> cardIDs)
	{
		// The array holds at most six matches, and the result is trimmed to the number found.
		PlayerMonsterInstance[] array = new PlayerMonsterInstance[6];
		int num = 0;
		for (int i = 0; i < cardIDs.Count; i++)
		{
			for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
			{
				if (cardIDs[i] == Labyrinth.LevelPlayerMonster[j].mData.mData.cardId)
				{
					array[num++] = Labyrinth.LevelPlayerMonster[j];
					break;
				}
			}
		}
		PlayerMonsterInstance[] array2 = new PlayerMonsterInstance[num];
		for (int k = 0; k < num; k++)
		{
			array2[k] = array[k];
		}
		return array2;
	}
}
