/*
 * Declares TestingM, a component with no fields or methods.
 */
using UnityEngine;

public class TestingM : MonoBehaviour {	
}
