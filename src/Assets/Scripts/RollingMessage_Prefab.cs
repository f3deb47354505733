/*
 * Holds the references RollingMessager uses: the controller, the slide container and two
 * background sprites.
 */
using UnityEngine;

public class RollingMessage_Prefab : MonoBehaviour {
	public RollingMessage rm;
	public GameObject container;
	public tk2dBaseSprite bgSprite;
	public tk2dBaseSprite bgSprite2;
}
