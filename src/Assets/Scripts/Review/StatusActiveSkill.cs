/*
 * Declares an empty Unity component class with no fields or behavior.
 */
using UnityEngine;

public class StatusActiveSkill : MonoBehaviour {
	
}
