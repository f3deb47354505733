/*
 * Declares an empty MonoBehaviour with no members or behaviour.
 */
using UnityEngine;
using TOS;

public class MenuLayerTouchEventListener : MonoBehaviour {
}
