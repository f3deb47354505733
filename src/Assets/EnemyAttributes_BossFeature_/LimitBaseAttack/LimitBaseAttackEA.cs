/*
 * Limits the combined damage that attack types 2 and 4 can deal to this one enemy in each whole
 * round. Activate hooks the round-end and finger-up events. Each finger-up subscribes the damage
 * filter, which clips each hit against a running total. Reset, run at round end, zeroes the total
 * and removes the filter again.
 */
using UnityEngine;

/// <summary>
/// 每回合玩家普通及特殊攻擊對此敵人造成的傷害總和，不能超過其最大血量的指定比例
/// </summary>
public class LimitBaseAttackEA:EnemyAttribute 
{
	EnemyInstance _enemyInstance;
	float _damageLimit;
	float _damageTotal;
	float _hpPercent;
	

	public LimitBaseAttackEA(float hpPercent){_hpPercent=hpPercent;}
	
    public override void Activate(EnemyInstance enemyInstance)
    {
		enemyInstance.DisplayBossIcon(IconIndex.ICON143);
			
		_enemyInstance=enemyInstance;	
		
		SkillInstance.endWholeRoundEvent += Reset;
		SkillInstance.fingerUpEvent += FingerUpFunc;
		
		//死亡時
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}
		
	void FingerUpFunc()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceEvent;	
	}
	public void DeActivate()
	{
		// While the enemy data has evolution, the round-end and finger-up handlers stay
		// subscribed.
		if(_enemyInstance.mData.haveEvolution) return;
		
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceEvent;
		SkillInstance.endWholeRoundEvent -= Reset;
		SkillInstance.fingerUpEvent -= FingerUpFunc;
	}
	
	void AlterToEnemyDamageAfterDefenceEvent (PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting=false, int attackType=-1)
	{
		if(enemyInstance==_enemyInstance)
		{
			if(AttackType.IsAttackType(2, attackType) || AttackType.IsAttackType(4, attackType))
			{
				// The limit is max HP times the percent, plus one. For example, 1000 HP at 0.2
				// gives 201. With 150 already dealt, a 100 hit is cut to 51.
				_damageLimit=_enemyInstance.mData.mMaxHP*_hpPercent+1;
				if(_damageTotal + damage>=_damageLimit)
				{
					damage=_damageLimit-_damageTotal;
				}
				
				// Test calculations still clip the value but are not added to the round total.
				if(!isTesting)
					_damageTotal+=damage;
			}
		}
	}
	
	/// <summary>
	/// Called at the end of each whole round; the next finger-up subscribes the filter again.
	/// </summary>
	void Reset()
	{
		_damageTotal=0;
		
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceEvent;
	}
}
