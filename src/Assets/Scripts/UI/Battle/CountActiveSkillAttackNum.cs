/*
 * Tracks, for each of six player slots, the distinct enemies hit by active skills, up to eight per
 * slot, and raises RestoreGameplay.activeAttackNumMax when a slot's count passes it. Reset clears
 * the lists and counters but leaves that maximum as it is.
 */
using UnityEngine;

public class CountActiveSkillAttackNum : MonoBehaviour
{
    static EnemyInstance[][] enemyInstanceAttack = {new EnemyInstance[8], new EnemyInstance[8], new EnemyInstance[8], new EnemyInstance[8], new EnemyInstance[8], new EnemyInstance[8]};
    static int[] counter = {0, 0, 0, 0, 0, 0};

    public static void Add(int playerIndex, EnemyInstance enemyInstance)
    {
        // An enemy already in the slot's list is not counted again.
        if (System.Array.IndexOf(enemyInstanceAttack[playerIndex], enemyInstance) < 0)
        {
            enemyInstanceAttack[playerIndex][counter[playerIndex]++] = enemyInstance;
            if (counter[playerIndex] > RestoreGameplay.activeAttackNumMax[playerIndex])
                RestoreGameplay.activeAttackNumMax[playerIndex] = counter[playerIndex];
        }
    }

    public static void Reset()
    {
        for (int i = 0; i < enemyInstanceAttack.Length; i++)
            enemyInstanceAttack[i] = new EnemyInstance[8];
        counter = new int[6]{0, 0, 0, 0, 0, 0};
    }
}
