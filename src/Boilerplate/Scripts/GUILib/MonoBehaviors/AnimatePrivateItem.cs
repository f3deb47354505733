/*
 * Declares a component whose Start and Update are empty.
 */
using UnityEngine;

public class AnimatePrivateItem : MonoBehaviour{

	
	void Start(){}
	void Update(){}
}
