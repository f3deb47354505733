/*
 * Lets a GameObject carry the EnemyInstance set in its public field.
 */
using UnityEngine;

public class EnemyInstanceReference : MonoBehaviour
{
    public EnemyInstance enemyInstance;
}
