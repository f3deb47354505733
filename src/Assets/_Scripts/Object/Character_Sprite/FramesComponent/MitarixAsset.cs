/*
 * Registers itself on the GamePlay instance in Awake, exposing two HP bar transforms.
 */
using UnityEngine;

public class MitarixAsset : MonoBehaviour {

	public Transform enemyHPBar;
	public Transform playerHPBar;
	
	void Awake()
	{
		GamePlay.getInstance().mitarixAsset = this;
	}
}
