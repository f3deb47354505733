/*
 * Copies the shared aura rotation every frame, so every selected aura turns in step.
 */
using UnityEngine;

public class IconSelectedAura : iMonoBehaviour {
	void Update(){
		transform.localEulerAngles = PresetAnimation.selectedAura_V3;
	}
}
