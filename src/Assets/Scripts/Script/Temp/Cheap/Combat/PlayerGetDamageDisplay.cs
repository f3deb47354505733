/*
 * Damage number. Each GainDamage adds to the total, shows it with a pulse and fades it in if it is
 * hidden. EndAllDamage then makes it rise, fade out and return to its start position, hidden and
 * reset. Update drives the count, the pulse and the rise each frame.
 */
using UnityEngine;

public class PlayerGetDamageDisplay : PlayerChangeHPDisplay {

	float risingSpeed = 0.6f;
	public Vector3 oPos,oScal;
	Vector3 currentPos;
	bool rising = false, disappearing = false;
	float risingCount=0;
	
	public float scalingCount=0, aimScaling = 0.15f;
	public bool isScaling=false;
	
	bool endedDamage = true;
	
	void Awake () {
		Init();
		currentPos = oPos = myT.position;
		oScal = myT.localScale;
	}
	
	public void GainDamage (int damage) {
		myR.enabled = true;
		enabled = true;
		GainAmount(damage);
		isScaling = true;
		scalingCount = 0;
		endedDamage = false;
		// Fade in only when the number is fully transparent, so hits during a visible display
		// don't restart the fade.
		if (myR.material.color.a == 0) {
			myPhaseInOutHandler.init( 1f,TimeConfig.LOND_HPCHNAGEPAHSEINOUT ,AniEndAction.disableScript,null);
		}
	}
	
	public void EndAllDamage () {
		// This guard lets the rise start only once per run of hits, since GainDamage clears the
		// flag.
		if (endedDamage) {
			return;
		}
		endedDamage = true;
		rising = true;
		disappearing = false;
		risingCount = 0;
	}
	
	public void UpdateRising (float dT) {
		if (!rising) return;	
		risingCount += Time.deltaTime;
		currentPos.y += risingSpeed*dT;
		myT.position = currentPos;
		// After the rise time, the fade-out starts once, and EndDisplay runs when it ends.
		if (risingCount > TimeConfig.LOND_DISPLAYDAMAGERISINGTIME && !disappearing) {
			myPhaseInOutHandler.init( 0f,TimeConfig.LOND_HPCHNAGEPAHSEINOUT ,AniEndAction.disableScript,EndDisplay);
			disappearing = true;
		}
	}
	
	public void UpdateScaling (float dT) {
		if (!isScaling) return;
		scalingCount += dT;
		float factor = scalingCount / TimeConfig.LOND_HPCHNAGESCALING;
		// The zoom falls from 2 at factor 0 to about 1 at factor 1 (3.14 stands for pi), so each
		// hit starts at double size.
		float zoom = 1+Mathf.Cos(factor * 3.14f / 2f);
		transform.localScale = oScal * zoom;
		
		if (factor > 1) {
			EndScaling();
		}	
	}
	
	public void EndScaling () {
		isScaling = false;
		// Ending the pulse also snaps the count to the full total.
		currentDisplay = aimDisplay;
	}
	
	void EndDisplay (Transform t = null) {
		currentPos = oPos;
		myT.position = currentPos;
		Reset();
		rising = false;
		enabled = false;
		myR.enabled = false;
	}
	
	void Update () {
		float dT = Time.deltaTime;
		UpdateDamp();
		UpdateScaling(dT);
		UpdateRising (dT);
	}
}
