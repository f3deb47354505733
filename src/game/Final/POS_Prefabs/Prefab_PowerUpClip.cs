/*
 * A ContainerObject subclass that adds nothing but an empty constructor.
 */
using UnityEngine;

public class Prefab_PowerUpClip : ContainerObject
{
	public Prefab_PowerUpClip()
	{
	}

}
