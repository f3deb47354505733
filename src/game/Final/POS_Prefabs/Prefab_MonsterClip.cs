/*
 * An empty MonoBehaviour that has only a parameterless constructor and holds no state.
 */
using UnityEngine;

public class Prefab_MonsterClip : MonoBehaviour
{
	public Prefab_MonsterClip()
	{
	}
}
