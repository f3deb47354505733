/*
 * Takes over the hypnotised enemy's attack. When the separate-attack event fires for that enemy,
 * its normal attack is cancelled. Instead, a magic ball carrying the enemy's attack and element is
 * sent at the first other enemy in the battle zone that is not dead, dying or hidden. If there is
 * no such enemy, the ball goes back at the enemy itself. Activate stores the enemy and subscribes,
 * DeActivate unsubscribes, and New clones the status so each enemy can hold its own copy.
 */
using UnityEngine;

// Enemy status: the hypnotised enemy attacks another enemy (itself if it is alone) instead of the player.
public class HypnosisStatus : EnemyStatus
{
	EnemyInstance _enemyInstance;

	public HypnosisStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		iconIndex = IconIndex.ICON132;
		grouping = 48;
		SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
	}

	void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime)
	{
		// The event fires for every enemy, so only the stored enemy reacts. If the attack was
		// already cancelled by another handler, this one does nothing.
		if (enemyInstance != _enemyInstance || !enemyStillPerformAttack)
		{
			return;
		}
		enemyStillPerformAttack = false;
		// Starts as the enemy itself, so an enemy that is alone hits itself.
		EnemyInstance target = enemyInstance;
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			EnemyInstance other = Labyrinth.BattleZoneEnemy[i];
			if (other != enemyInstance && !other.isDead && !other.waitingToDie && !other.hided)
			{
				target = other;
				break;
			}
		}
		enemyInstance.Flash();
		(Object.Instantiate(BriviriaParticleBank.instance.demoBallEffect[enemyInstance.mData.mElement]) as GameObject).GetComponent<MagicBall>().InitEnemyAttackEnemy(
			GUILib.cameraPosToGUICameraPos(target.monsterFaceT.position), GUILib.cameraPosToGUICameraPos(enemyInstance.monsterFaceT.position),
			enemyInstance.mData.mAttack, enemyInstance.mData.mElement, target, null);
	}

	public override EnemyStatus New()
	{
		return (EnemyStatus)MemberwiseClone();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes type code 18, then turns and id, in the order the loading constructor reads them.
		saveArray[saveArrayCounter++] = 18;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
