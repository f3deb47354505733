using UnityEngine;

// Base of the boss shields: while the enemy lives, the damage dealt to it (to every enemy if coverAll) is
// multiplied by DamageFactor; a factor of 0 leaves 1 point. Counts the runestone groups dissolved each round.
public abstract class DamageShieldEA : EnemyAttribute
{
	protected EnemyInstance _enemyInstance;
	protected bool coverAll;
	protected int[] groupsEaten = new int[7];
	protected int[] largestGroupEaten = new int[7];
	IconIndex _icon;

	protected DamageShieldEA(IconIndex icon)
	{
		_icon = icon;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(_icon);
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterDamage;
		SkillInstance.eatComboEvent += EatCombo;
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
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterDamage;
		SkillInstance.eatComboEvent -= EatCombo;
		SkillInstance.endWholeRoundEvent -= EndWholeRound;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	protected abstract float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType);

	// called at the end of each round in which the player moved, before the counts are cleared
	protected virtual void EndRound()
	{
	}

	void AlterDamage(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int element, EnemyInstance enemyInstance, bool isTesting, int attackType)
	{
		if (enemyInstance != _enemyInstance && !(coverAll && !_enemyInstance.isDead))
		{
			return;
		}
		float factor = DamageFactor(attacker, element, enemyInstance, attackType);
		if (factor >= 1)
		{
			return;
		}
		if (damage > 1)
		{
			damage = Mathf.Max(1f, damage * factor);
		}
		if (oDamage > 1)
		{
			oDamage = Mathf.Max(1f, oDamage * factor);
		}
	}

	void EatCombo(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		groupsEaten[element]++;
		if (numEaten > largestGroupEaten[element])
		{
			largestGroupEaten[element] = numEaten;
		}
	}

	void EndWholeRound()
	{
		if (Puzzle.haveMoved || RestoreGameplay.reduceEnemyRound)
		{
			EndRound();
		}
		for (int i = 0; i < 7; i++)
		{
			groupsEaten[i] = 0;
			largestGroupEaten[i] = 0;
		}
	}
}
