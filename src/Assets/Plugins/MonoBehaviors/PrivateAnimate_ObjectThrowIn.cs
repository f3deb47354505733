/*
 * Declares a component with no fields or behaviour of its own.
 */
using UnityEngine;

public class PrivateAnimate_ObjectThrowIn : MonoBehaviour {
	
}
