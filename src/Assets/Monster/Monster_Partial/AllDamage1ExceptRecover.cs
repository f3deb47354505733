/*
 * Makes a boss enemy take at most 1 damage per hit, and turns any healing that would push the
 * player's HP over its maximum into damage against that enemy. Activate subscribes to
 * SkillInstance events, disables a party skill found by ID while the attribute is active, and
 * places a particle effect. _theFunction clamps incoming hits, and _theFunction2 queues the
 * overflow heal in _magnitude and launches a MagicBall whose callback, PlayEffect, applies the
 * oldest queued amount. Input is held back (GUI buttons or the round counter) from the overheal
 * until PlayEffect runs, and DeActivate undoes the subscriptions and re-enables the party skill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllDamage1ExceptRecover : EnemyAttribute
{
    private GameObject HealBossEffect_Preb = Resources.Load("HealCanAttackBossEffect") as GameObject;
    private GameObject HealBossEffect_Preb2;
    private ParticleSystem HealBossEffect_PS;

    /// <summary>
    /// _adjustedMultiplier and _considerOtherSkill are copied from the party skill when one is
    /// found, otherwise 1.0 and false.
    /// </summary>
    private bool _haveRecoverAttackPassiveSkill;
    private float _adjustedMultiplier;
    private bool _considerOtherSkill;
    private RecoverAttackTS recoverAttackTS;
    private EnemyInstance _enemyInstance;
    /// <summary>
    /// FIFO queue of pending overflow damage: appended in _theFunction2 and consumed from index 0
    /// in PlayEffect, one entry per MagicBall.
    /// </summary>
    private List<float> _magnitude = new List<float>();
    /// <summary>
    /// Raised by PlayEffect around its own Hurt call so that its damage is not clamped to 1 if
    /// _theFunction is reached during it.
    /// </summary>
    public bool blockMakeDamage1;

    public AllDamage1ExceptRecover()
    {
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        // Looks up skill 27 and falls back to 26; the found skill is disabled here and re-enabled
        // in DeActivate.
        PartySkill recoverAttackTS = PartySkill.GetSkillByID(27);

        if (recoverAttackTS == null)
        {
            recoverAttackTS = PartySkill.GetSkillByID(26);
        }
        if (recoverAttackTS != null)
        {
            this.recoverAttackTS = (RecoverAttackTS)recoverAttackTS;
            this.recoverAttackTS.Disable();
            _adjustedMultiplier = this.recoverAttackTS._adjustedMultiplier;
            _considerOtherSkill = this.recoverAttackTS._considerOtherSkill;
        }
        else
        {
            _adjustedMultiplier = 1.0f;
            _considerOtherSkill = false;
        }

        enemyInstance.DisplayBossIcon(IconIndex.ICON085);

        _enemyInstance = enemyInstance;

        SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction;
        SkillInstance.getAlterPlayerHPEvent += _theFunction2;
        SkillInstance.endBattleZoneEvent += DeActivate;

        HealBossEffect_Preb2 =
            Object.Instantiate(HealBossEffect_Preb, GUILib.cameraPosToGUICameraPos(BriviriaParticleBank.instance.EffectPos_T.position), Quaternion.identity) as
            GameObject;
        HealBossEffect_PS = HealBossEffect_Preb2.particleSystem;
        HealBossEffect_PS.transform.position = new Vector3(HealBossEffect_PS.transform.position.x, HealBossEffect_PS.transform.position.y, GUILib.getLayerZPos(GUIDepthLayer.nonBatched));
        HealBossEffect_PS.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
    }

    public override void DeActivate(ref bool skipEnd)
    {
        DeActivate();
    }

    public void DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction;
        SkillInstance.getAlterPlayerHPEvent -= _theFunction2;
        SkillInstance.endBattleZoneEvent -= DeActivate;
        CoroutineControl.instance.StartCoroutine(RemoveEffect());

        if (recoverAttackTS != null)
        {
            recoverAttackTS.Enable();
        }
    }

    IEnumerator RemoveEffect()
    {
        // The effect object is destroyed 1.5 seconds after deactivation.
        yield return new WaitForSeconds(1.5f);
        Object.Destroy(HealBossEffect_PS.gameObject);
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

        // Only this enemy is clamped; for example, a hit of 250 sets both damage and oldDamage to
        // 1.
        if (enemyInstance == _enemyInstance && !blockMakeDamage1)
        {
            if (damage > 1 || oldDamage > 1)
                oldDamage = damage = 1;
        }

        // Uses the clamped damage, so the effect stops only when this hit would take HP to 0 or
        // below, the enemy has no evolution and this is not a test calculation.
        if (_enemyInstance.mData.mCurrentHP - damage <= 0 &&
            !_enemyInstance.mData.haveEvolution && !isTesting)
        {
            if (HealBossEffect_PS.isPlaying)
            {
                HealBossEffect_PS.Stop();
                Object.Destroy(HealBossEffect_PS.gameObject, 5.0f);
            }
        }
    }

    private void _theFunction2(float magnitude)
    {
        if (_enemyInstance.mData == null)
        {
            DeActivate();
            return;
        }

        // Example: heal 30, HP 80, max 100 gives 110 > 100.95, so (30 + 80 - 100) * multiplier, 10
        // at multiplier 1.0, is queued.
        if (magnitude + PlayerData.mCurrentHP > PlayerData.mMaxHP + 0.95f)
        {
            // Blocks the round from ending or disables buttons until PlayEffect reverses the
            // matching step.
            if (Puzzle.duringPuzzleRound)
            {
                Labyrinth.blockEndWholeRoundCounter++;
            }
            else
            {
                GUILibObject.DisableGUIButton();
            }

            _magnitude.Add((magnitude + PlayerData.mCurrentHP - PlayerData.mMaxHP) * _adjustedMultiplier);

            MagicBall magicBall =
                (Object.Instantiate(BriviriaParticleBank.instance.demoBallEffect[6],
                    Labyrinth.newHPBar.heartIconT.position, Quaternion.identity) as
                    GameObject).GetComponent<MagicBall>();

            magicBall.InitForUnDeadBoss(
                GUILib.cameraPosToGUICameraPos(_enemyInstance.monsterFaceT.position),
                Labyrinth.newHPBar.heartIconT.position,
                0.35000002f, true, 1);
            magicBall.theFunction = PlayEffect;
        }
    }

    public void PlayEffect(object obj)
    {
        if (_magnitude.Count <= 0) return;

        if (_considerOtherSkill)
        {
            blockMakeDamage1 = true;
            Labyrinth.DoSingleAttackPredit(
                _enemyInstance.Hurt(_magnitude[0], 0, null, true, null, true, true, true, true, 8), _enemyInstance);
            blockMakeDamage1 = false;
        }
        else
        {
            // Without _considerOtherSkill the raw queued amount is applied through Hurt2.
            _enemyInstance.Hurt2(_magnitude[0], _magnitude[0], 0,
                BriviriaParticleBank.instance.physicEffect_go, true, null, 8);
            Labyrinth.DoSingleAttackPredit(_magnitude[0], _enemyInstance);
        }

        _magnitude.RemoveAt(0);

        if (_enemyInstance.mData.mCurrentHP <= 0)
        {
            _enemyInstance.Die();
        }

        AudioController.sfx.Play(Sound1.instance.middleAttackEffect[1]);

        if (Puzzle.duringPuzzleRound)
        {
            Labyrinth.blockEndWholeRoundCounter--;
        }
        else if (_enemyInstance.mData.mCurrentHP > 0 ||
               Labyrinth.BattleZoneEnemy.Count > 1 ||
               (Labyrinth.BattleZoneEnemy.Count == 1 && Labyrinth.BattleZoneEnemy[0] != _enemyInstance))
        {
            GUILibObject.EnableGUIButton();
        }
    }
}
