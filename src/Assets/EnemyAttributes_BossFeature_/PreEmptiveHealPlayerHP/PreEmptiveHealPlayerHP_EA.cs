/*
 * When battle starts, heals the player by the constructor amount, capped at max HP. A growing
 * effect plays under the enemy while the heal display shows three equal ticks. The full amount is
 * then applied in one call before control returns.
 */
using UnityEngine;
using System.Collections;

public class PreEmptiveHealPlayerHP_EA: PreEmptive_EA
{
    float _amount;
    Transform effectT;

    public PreEmptiveHealPlayerHP_EA(float amount)
    {
        _amount = amount;
    }

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON098);
    }

    protected override void EnterBattleZoneFunction()
    {
        CoroutineControl.instance.StartCoroutine(HealPlayer());
    }

    IEnumerator HealPlayer()
    {
        // The cap is written back to the field. For example, 5000 against a max of 3000 becomes
        // 3000, so each display tick shows 1000.
        if (_amount > PlayerData.mMaxHP)
            _amount = PlayerData.mMaxHP;

		// The effect is placed half the enemy's height below its face.
		effectT = ((GameObject)GameObject.Instantiate(Resources.Load("BossResources/HealHP_EA_Effect"), _enemyInstance.monsterFaceT.position + new Vector3(0f, -_enemyInstance.height / 2f, 0f), Quaternion.identity)).transform;
        UpdateControl.myEvent += UpdateEffectScale;

        yield return new WaitForSeconds(0.6f);

        Labyrinth.playerHealingDisplayHandler.GetHeal(_amount / 3f, false, true);
        yield return new WaitForSeconds(0.3f);
        Labyrinth.playerHealingDisplayHandler.GetHeal(_amount / 3f, false, true);
        yield return new WaitForSeconds(0.3f);
        Labyrinth.playerHealingDisplayHandler.GetHeal(_amount / 3f, false, true);

        yield return new WaitForSeconds(0.6f);
        
		// The whole capped amount is applied here, after the three display ticks.
		Labyrinth.instance.ApplyEffectToPlayer(_amount, true);

		// This is set before the last wait; ReturnControlToPlayer sets it again.
		alreadyAttacked=1;
		
        yield return new WaitForSeconds(0.1f);

        Labyrinth.playerHealingDisplayHandler.EndDisplay(null);
		GameObject.Destroy(effectT.gameObject);
        UpdateControl.myEvent -= UpdateEffectScale;
		
        ReturnControlToPlayer();
    }

    /// <summary>
    /// Each frame, the scale is multiplied by one plus widthPortion*1/6 times the frame time, so
    /// the growth speed follows the enemy's width portion.
    /// </summary>
    void UpdateEffectScale()
    {
        effectT.localScale *= 1 + (_enemyInstance.mData.widthPortion * 1/6) * Time.deltaTime;
    }
}
