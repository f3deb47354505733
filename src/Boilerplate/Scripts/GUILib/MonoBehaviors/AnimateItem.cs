/*
 * Declares a component whose Start and Update are empty.
 */
using UnityEngine;

public class AnimateItem : MonoBehaviour{

	
	void Start(){}
	void Update(){}
}
