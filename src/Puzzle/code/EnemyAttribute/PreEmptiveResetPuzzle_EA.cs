/*
 * When battle starts, shows a rune effect picked by the enemy's element, half the enemy's height
 * below its face. After 0.6 seconds it plays a sound, reseeds Unity's random generator from the
 * saved seed, and rebuilds the puzzle board's elements. Control then returns to the player while
 * the effect is still fading out.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 彈珠盤重置
/// </summary>
public class PreEmptiveResetPuzzle_EA:PreEmptive_EA 
{
	protected override void SecondActivate (EnemyInstance enemyInstance)
	{
		enemyInstance.DisplayBossIcon(IconIndex.ICON096);
	}

    protected override void EnterBattleZoneFunction()
    {
        CoroutineControl.instance.StartCoroutine(RandomPuzzle());
    }

    IEnumerator RandomPuzzle()
    {
        GameObject effect = null;
        // Elements 1 to 5 each map to their own rune prefab. All of them share the same position
        // and take their rotation from the particle bank's effect transform.
        switch (_enemyInstance.mData.mElement)
        {
            case 1:
                effect = GameObject.Instantiate(Resources.Load("BossResources/Boss rune 12"),
                    _enemyInstance.monsterFaceT.position + new Vector3(0f, -_enemyInstance.height / 2f, 0f),
                    Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles)) as GameObject;
                break;
            case 2:
                effect = GameObject.Instantiate(Resources.Load("BossResources/Boss rune 13"),
                    _enemyInstance.monsterFaceT.position + new Vector3(0f, -_enemyInstance.height / 2f, 0f),
                    Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles)) as GameObject;
                break;
            case 3:
                effect = GameObject.Instantiate(Resources.Load("BossResources/Boss rune 14"),
                    _enemyInstance.monsterFaceT.position + new Vector3(0f, -_enemyInstance.height / 2f, 0f),
                    Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles)) as GameObject;
                break;
            case 4:
                effect = GameObject.Instantiate(Resources.Load("BossResources/Boss rune 15"),
                    _enemyInstance.monsterFaceT.position + new Vector3(0f, -_enemyInstance.height / 2f, 0f),
                    Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles)) as GameObject;
                break;
            case 5:
                effect = GameObject.Instantiate(Resources.Load("BossResources/Boss rune 16"),
                    _enemyInstance.monsterFaceT.position + new Vector3(0f, -_enemyInstance.height / 2f, 0f),
                    Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles)) as GameObject;
                break;
        }
        effect.transform.Translate(0f, 0f, 0.25f);  //使寶珠不會跑到puzzle背後
		
        yield return new WaitForSeconds(0.6f);

        // The effect is destroyed three seconds later, so it is still visible while the board is
        // rebuilt.
        GameObject.Destroy(effect, 3);
        AudioController.sfx.Play(Sound1.instance.skill_changeElement);

        // The seed is set just before the rebuild, so any UnityEngine.Random draws made by
        // ReInitElement2 follow the saved seed, for example after a restored game.
        Random.seed = RestoreGameplay.randomSeed;
        Puzzle.instance.ReInitElement2();
		
        // Called straight after the rebuild call, which lifts the input blocker and marks this
        // action done so later entries skip it.
        ReturnControlToPlayer();
    }
}
