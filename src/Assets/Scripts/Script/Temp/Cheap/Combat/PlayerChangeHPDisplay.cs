/*
 * Base for the floating HP-change number. Init places it in the lower middle of the screen on the
 * text layer, hides it and attaches an alpha fader. GainAmount raises the target, and UpdateDamp,
 * called each frame by a subclass, eases the shown integer toward that target.
 */
using UnityEngine;

public abstract class PlayerChangeHPDisplay : MonoBehaviour {
	
	public float currentDisplay = 0;
	public float aimDisplay = 0;
	public float changeRate;
	
	public Renderer myR;
	public Transform myT;
	public JText myText;
	
	protected AnimateOnce_Alpha myPhaseInOutHandler;
	
	protected void Init () {
		myR = renderer;
		myT = transform;
		myT.position = new Vector3(GUILibObject.width/2f , -0.42244f*GUILibObject.height , GUILib.getLayerZPos(GUIDepthLayer.textLayer));
		myText = GetComponent<JText>();
		myPhaseInOutHandler = gameObject.AddComponent<AnimateOnce_Alpha>().init(0f , 0.01f ,AniEndAction.disableScript,null) as AnimateOnce_Alpha;
		currentDisplay = 0;
		aimDisplay = 0;
		myR.enabled = false;
		enabled = false;
	}
	
	protected void GainAmount (float amount) {
		aimDisplay += amount;
		// The rate is recomputed from the whole remaining gap on every gain, so the count always
		// catches up in LOND_HPCHNAGESCALING seconds; e.g. shown 10 and target 56 gives 46 / 0.46
		// = 100 per second.
		changeRate = (aimDisplay - currentDisplay) / TimeConfig.LOND_HPCHNAGESCALING;
	}

	public void UpdateDamp () {
		if (currentDisplay == aimDisplay) {
			return;
		}
		currentDisplay += changeRate * Time.deltaTime;
		// Clamp in the direction of travel so a long frame cannot carry the count past the target.
		if (changeRate > 0 && currentDisplay > aimDisplay) {
			currentDisplay = aimDisplay;
		}
		else if (changeRate < 0 && currentDisplay < aimDisplay) {
			currentDisplay = aimDisplay;
		}
		
		if (changeRate > 0) {
			myText.text = "+" + (int)currentDisplay;
		}
		else {
			myText.text = "" + (int)currentDisplay;
		}
	}
	
	public void Reset () {
		currentDisplay = 0;
		aimDisplay = 0;
	}
	
	public int GetCurrentValue () {
		return (int)currentDisplay;
	}
}
