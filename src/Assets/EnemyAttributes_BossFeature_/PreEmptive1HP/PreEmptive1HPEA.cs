/*
 * When battle starts, drops the player to one HP and attaches a particle effect to the HP bar's
 * loss sprite. An update hook moves the effect with the bar each frame. Control returns once the
 * bar's edge reaches the effect.
 */
using UnityEngine;

public class PreEmptive1HPEA : PreEmptive_EA
{
    GameObject RoundLimitDeadEffect;

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON102);
    }

    protected override void EnterBattleZoneFunction()
    {
        ForceGameOver();
    }

    void ForceGameOver()
    {
        RoundLimitDeadEffect = GameObject.Instantiate(Resources.Load("RoundLimitDeadEffect"), new Vector3(Labyrinth.newHPBar.loss_9SpriteR.transform.position.x+Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x, Labyrinth.newHPBar.loss_9SpriteR.transform.position.y, Labyrinth.newHPBar.loss_9SpriteR.transform.position.z - 12), Quaternion.Euler(0, 90, 270)) as GameObject;
        RoundLimitDeadEffect.transform.parent = Labyrinth.newHPBar.loss_9SpriteR.transform;

        UpdateControl.myEvent += RoundLimitDeadEffectUpdate;
        // The change is minus (current HP − 1). For example, at 850 HP the change is −849, which
        // leaves 1.
        Labyrinth.instance.ApplyEffectToPlayer(-(PlayerData.mCurrentHP - 1), false);
    }

    void RoundLimitDeadEffectUpdate()
    {
        // The effect is kept left of the loss sprite by its width plus 0.13, and 12 units nearer
        // on z.
        RoundLimitDeadEffect.transform.position = Labyrinth.newHPBar.loss_9SpriteR.transform.position - new Vector3(Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x + 0.13f, 0.05f, 12);

        // When the hp sprite's x plus 0.01 reaches the effect, the particles stop and the hook is
        // removed.
        if (Labyrinth.newHPBar.hp_9SprtieR.transform.position.x + 0.01f >= RoundLimitDeadEffect.transform.position.x)
        {
            RoundLimitDeadEffect.particleSystem.Stop();
            UpdateControl.myEvent -= RoundLimitDeadEffectUpdate;
            // The object is destroyed two seconds later, so particles can finish, and the field is
            // cleared at once.
            GameObject.Destroy(RoundLimitDeadEffect, 2);
            RoundLimitDeadEffect = null;
			
            ReturnControlToPlayer();
        }
    }

}
