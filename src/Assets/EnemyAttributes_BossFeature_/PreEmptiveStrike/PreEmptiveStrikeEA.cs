/*
 * When battle starts, spins a particle effect tinted with the enemy's element colour around the
 * enemy's centre for one second. It then lets the enemy attack, clears the damage display after
 * 0.5 seconds, and returns control.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 擋在螢幕前看到元素能量累積，不會受到玩家觸碰寶珠影響
/// </summary>
public class PreEmptiveStrikeEA:PreEmptive_EA 
{
	ParticleSystem effectPS;
	Transform effectT;
	Vector3 oriEffectPos;

	protected override void SecondActivate(EnemyInstance enemyInstance)
	{
		enemyInstance.DisplayBossIcon(IconIndex.ICON084);
	}
	
	protected override void EnterBattleZoneFunction ()
	{			
		CoroutineControl.instance.StartCoroutine(EnemyAttack());
	}

    IEnumerator EnemyAttack()
	{
		effectPS=(Resources.Load("BossResources/PreemptiveStrikePS") as GameObject).particleSystem;
		effectPS=(ParticleSystem)GameObject.Instantiate(effectPS);
		
		effectPS.startColor=Element.ELEMENTCOLOR[_enemyInstance.mData.mElement];

		// Sets the GUI depth before the effect is added at the enemy's centre.
		GUI3DLib.changeDepth(4.5f);
		
		effectT=GUI3DLib.addGO(_enemyInstance.centerX,_enemyInstance.centerY,effectPS.transform);
		oriEffectPos=effectT.position;
		
        UpdateControl.myEvent += UpdateRotation;

        yield return new WaitForSeconds(1.0f);
		
		GameObject.Destroy(effectT.gameObject);
        UpdateControl.myEvent -= UpdateRotation;
		
		// The attack runs only when gameState is 0.
		if(RestoreGameplay.gameState==0)
			Labyrinth.instance.EnemyStartAttack(_enemyInstance);

        yield return new WaitForSeconds(0.5f);
		
		Labyrinth.playerDamageDisplayHandler.EndAllDamage();
		
		// If every enemy is dead by now, GUI buttons are disabled before the blocker is lifted.
		if(Labyrinth.IsAllEnemyDead())
		{
			GUILibObject.DisableGUIButton();
		}
		
		ReturnControlToPlayer();
	}

    /// <summary>
    /// Orbits the start position at 360 degrees per second, making one full turn during the
    /// one-second wait.
    /// </summary>
    void UpdateRotation()
    {
        effectT.RotateAround(oriEffectPos, Vector3.forward, 360 * Time.deltaTime);
    }
}
