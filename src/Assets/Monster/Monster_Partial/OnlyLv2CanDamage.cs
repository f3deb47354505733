/*
 * Makes a boss enemy take at most 1 damage per hit unless the hit's element has had a level-2
 * erase this round and the attack is not of type 1. With _useDiablo, that element must also be
 * better than the enemy's own element. Shield visuals appear when an attack skill is used or a gem
 * attack starts, are set to stage 2 after a delay, and break when a hit gets through. A marker
 * effect is built one second after activation. DeActivate keeps all hooks and effects while the
 * enemy has an evolution.
 */
using System.Collections;
using UnityEngine;

public class OnlyLv2CanDamage : EnemyAttribute
{
    private EnemyInstance _enemyInstance;
    private Vector3 _enemyPosGUI;
    private Vector3 effectPos;
    /// <summary>
    /// heightPortion / 4, capped at 1: heightPortion 2 gives 0.5, heightPortion 6 gives 1.5, capped
    /// to 1.
    /// </summary>
    private float effectScale;
    private GameObject sheild;
    private GameObject lv2CanAttack_go;
    private bool _useDiablo;
    /// <summary>
    /// Set by _theFunction when a hit gets through and consumed in the same call, and also cleared
    /// by RemoveSheild.
    /// </summary>
    private bool canDamage;

    private GameObject sheild_preb = Resources.Load("SheildEffectSet") as GameObject;
    private GameObject lv2CanAttack_preb = Resources.Load("Lv2CanHitEffect") as GameObject;

    public OnlyLv2CanDamage(bool useDiablo)
    {
        _useDiablo = useDiablo;
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON087);

        _enemyInstance = enemyInstance;

        SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction;
        SkillInstance.useSkillEvent += Effect;
        SkillInstance.performPlayerAttackEvent += Effect3;
        SkillInstance.finishDamageEnemyEvent += Effect2;

        CoroutineControl.instance.StartCoroutine(BuildEffect());

        SkillInstance.endBattleZoneEvent += DeActivate;
        enemyInstance.dieEvent += DeActivate;
        SkillInstance.exitGameplayEvent += DeActivate;

        _enemyPosGUI = GUILib.cameraPosToGUICameraPos(enemyInstance.monsterFaceT.position);
        effectPos = GUILib.cameraPosToGUICameraPos(BriviriaParticleBank.instance.EffectPos_T.position);

        // The scale is computed again in DeActivate from the current heightPortion.
        effectScale = (_enemyInstance.mData.heightPortion / 4.0f) + 0.0f; 

        if (effectScale > 1.0f) effectScale = 1.0f; 
    }

    public override void DeActivate(ref bool skipEnd)
    {
        DeActivate();
    }

    public void DeActivate()
    {
        if (_enemyInstance != null && _enemyInstance.mData != null)
        {
            effectScale = (_enemyInstance.mData.heightPortion / 4.0f) + 0.0f;
            if (effectScale > 1.0f) effectScale = 1.0f; 
        }

        // With an evolution pending, the subscriptions and marker effect are kept.
        if (_enemyInstance.mData.haveEvolution) return;

        RemoveEffect();

        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction;
        SkillInstance.useSkillEvent -= Effect;
        SkillInstance.performPlayerAttackEvent -= Effect3;
        SkillInstance.finishDamageEnemyEvent -= Effect2;
        SkillInstance.endBattleZoneEvent -= DeActivate;
        SkillInstance.exitGameplayEvent -= DeActivate;
    }

    private void _theFunction(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage,
        int element, EnemyInstance enemyInstance, bool isTesting = false,
        int attackType = -1)
    {
        if (_enemyInstance == null)
        {
            DeActivate();
            return;
        }

        if (_useDiablo)
        {
            if (enemyInstance == _enemyInstance)
            {
                // Any element without a level-2 erase this round, or any type-1 attack, is clamped
                // to 1 for both damage and oldDamage.
                if (!Puzzle.haveErasedLv2EachRound[element] ||
                    AttackType.IsAttackType(1, attackType))
                {
                    if (damage > 1 || oldDamage > 1)
                        oldDamage = damage = 1;
                }
                else if (Puzzle.haveErasedLv2EachRound[element] &&
                         Element.IsBetterThan(element, enemyInstance.mData.mElement))
                {
                    canDamage = true;
                }
            }
        }
        else
        {
            if (enemyInstance == _enemyInstance)
            {
                if (!Puzzle.haveErasedLv2EachRound[element] ||
                    AttackType.IsAttackType(1, attackType))
                {
                    if (damage > 1 || oldDamage > 1)
                        oldDamage = damage = 1;
                }
                else if (Puzzle.haveErasedLv2EachRound[element])
                {
                    canDamage = true;
                }
            }
        }

        if (canDamage && enemyInstance == _enemyInstance)
        {
            // Stage 3 is the value DestroySheild sets, so a shield already breaking is not broken
            // again.
            if (sheild != null && sheild.GetComponent<SheildControl>().stage != 3)
            {
                CoroutineControl.instance.StartCoroutine(DestroySheild(enemyInstance, damage));
            }
            
            canDamage = false;
        }

        // The marker effect is removed when this hit would take HP to 0 or below or is an instant
        // kill, unless the enemy has an evolution.
        if (enemyInstance == _enemyInstance)
        {
            if ((enemyInstance.mData.mCurrentHP - damage <= 0 || enemyInstance.isInstantKill))
            {
                if (!_enemyInstance.mData.haveEvolution)
                    RemoveEffect();
            }
        }
    }

    private void Effect(ActiveSkill activeSkill = null)
    {
        // Only non-null attack skills that find no shield already present create one.
        if (activeSkill.isAttackSkill && sheild == null)
        {
            sheild = Object.Instantiate(sheild_preb,
                new Vector3(_enemyPosGUI.x, _enemyPosGUI.y, effectPos.z), Quaternion.identity) as GameObject;

            sheild.GetComponent<SheildControl>().SetEffect(0, false);
            sheild.transform.position = new Vector3(sheild.transform.position.x, sheild.transform.position.y, GUILib.getLayerZPos(-14));
            // The shield is scaled by effectScale on x and y and by half of it on z.
            sheild.transform.localScale = new Vector3
            (
                sheild.transform.localScale.x * effectScale,
                sheild.transform.localScale.y * effectScale,
                sheild.transform.localScale.z * effectScale / 2
            );

            CoroutineControl.instance.StartCoroutine(RemoveSheild(1.3f));
        }
    }

    private void Effect3()
    {
        if (Puzzle.haveEatenGem)
        {
            // Unlike Effect, this does not check for an existing shield, so sheild is replaced by
            // the new instance.
            sheild = Object.Instantiate(sheild_preb,
                new Vector3(_enemyPosGUI.x, _enemyPosGUI.y, effectPos.z), Quaternion.identity) as GameObject;

            sheild.GetComponent<SheildControl>().SetEffect(0, false);
            sheild.transform.position = new Vector3(sheild.transform.position.x, sheild.transform.position.y,
                GUILib.getLayerZPos(-14));
            sheild.transform.localScale = new Vector3
            (
                sheild.transform.localScale.x * effectScale,
                sheild.transform.localScale.y * effectScale,
                sheild.transform.localScale.z * effectScale / 2
            );

            // A gem attack keeps the shield for 2.0 seconds before stage 2, against 1.3 for an
            // attack skill and 1.0 after damage is finished.
            CoroutineControl.instance.StartCoroutine(RemoveSheild(2.0f));    
        }
    }

    private void Effect2(ref float delayTime)
    {
        CoroutineControl.instance.StartCoroutine(RemoveSheild(1.0f));
    }

    IEnumerator RemoveSheild(float time)
    {
        yield return new WaitForSeconds(time);
        
        if (sheild != null)
        {
            sheild.GetComponent<SheildControl>().stage = 2;
        }

        // canDamage is cleared 1.5 seconds after the stage change.
        yield return new WaitForSeconds(1.5f);

        canDamage = false;
    }

    IEnumerator BuildEffect()
    {
        yield return new WaitForSeconds(1.0f);

        lv2CanAttack_go =
            Object.Instantiate(lv2CanAttack_preb, new Vector3(_enemyPosGUI.x, _enemyPosGUI.y, effectPos.z), Quaternion.identity) as
            GameObject;
        lv2CanAttack_go.transform.position = new Vector3(lv2CanAttack_go.transform.position.x, lv2CanAttack_go.transform.position.y, GUILib.getLayerZPos(-14));
        // The marker is scaled the opposite way to the shield: half of effectScale on x and y, the
        // full value on z.
        lv2CanAttack_go.transform.localScale = new Vector3
        (
            lv2CanAttack_go.transform.localScale.x * effectScale / 2,
            lv2CanAttack_go.transform.localScale.y * effectScale / 2,
            lv2CanAttack_go.transform.localScale.z * effectScale
        );
        lv2CanAttack_go.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
    }

    private void RemoveEffect()
    {
        if (lv2CanAttack_go != null)
        {
            // Removing the marker only enables its Lv2CanHitEffect component; the object itself is
            // not destroyed here.
            lv2CanAttack_go.GetComponent<Lv2CanHitEffect>().enabled = true;
        }
    }

    IEnumerator DestroySheild(EnemyInstance enemyInstance, float damage)
    {
        // The break is delayed 0.25 seconds after the hit that got through.
        yield return new WaitForSeconds(0.25f);

        if (sheild.gameObject != null)
        {
            sheild.GetComponent<SheildControl>().stage = 3;
            sheild.GetComponent<SheildControl>().ChangeRender();
            sheild.GetComponent<SheildControl>().sheild_go.animation.Play("Break");
        }
    }
}
