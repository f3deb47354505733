/*
 * Shows a boss icon, turns off the passive skill and hands back control when battle starts, and
 * turns the skill back on at deactivation.
 */
using UnityEngine;

public class DisablePassiveSkillEA:PreEmptive_EA 
{

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON084);
    }

    protected override void EnterBattleZoneFunction()
    {
        PassiveSkill2.DeactivatePassiveSkill();
		
		ReturnControlToPlayer();
    }

    protected override void SecondDeActivate()
    {
        PassiveSkill2.ReActivatePassiveSkill();
    }
}
