/*
 * Heal number. GetHeal adds to the total and fades the number in. A normal heal stays until an
 * EndDisplay call, while a directHeal ends itself 0.1 s after its fade-in finishes. If a heal
 * arrives while a self-ending heal is pending, blockEnd holds off any ending for 0.2 s, and
 * CheckCanEnd polls every 0.1 s until the block lapses.
 */
using UnityEngine;
using System.Collections;

public class PlayerGetHealDisplay : PlayerChangeHPDisplay {

	public Vector3 oScal;
	
	public float scalingCount=0, aimScaling = 0.15f;
	public bool isScaling=false;
	public bool haveCoroutineToEnd = false;
	
	public bool blockEnd = false;
	
	void Awake () {
		Init();
		oScal = myT.localScale;
	}
	
	public void GetHeal (float amount,bool directHeal = false, bool forceHeal = false) {

		// Zero, or a positive heal while heals are blocked and forceHeal is false, becomes a tiny
		// amount. The number still appears, but its int value doesn't change, so an amount under 1
		// writes the current count straight away.
		if (amount == 0 || (amount > 0 && Labyrinth.blockHealCounter > 0 && !forceHeal) ) {
			amount = 0.00001f;
		}
		
		if (amount < 1) {
			myText.text = "+" + (int)currentDisplay;
		}
		
		myR.enabled = true;
		enabled = true;
		GainAmount(amount);
		isScaling = true;
		scalingCount = 0;
		if (!haveCoroutineToEnd) {
			if (!directHeal) {
				myPhaseInOutHandler.init( 1f,TimeConfig.LOND_HPCHNAGEPAHSEINOUT ,AniEndAction.disableScript,null);
			}
			else {
				haveCoroutineToEnd = true;
				myPhaseInOutHandler.init( 1f,TimeConfig.LOND_HPCHNAGEPAHSEINOUT ,AniEndAction.disableScript,EndDisplayWithWait);
			}
		}
		else {
			blockEnd = true;
			// Started on CoroutineControl rather than here, so StopAllCoroutines on this object
			// cannot cancel the unblock.
			CoroutineControl.instance.StartCoroutine(UnBlockEnd());
		}
	}

	IEnumerator UnBlockEnd () {
		yield return new WaitForSeconds(0.2f);
		blockEnd = false;
	}

	public void UpdateScaling (float dT) {
		if (!isScaling) return;
		scalingCount += dT;
		float factor = scalingCount / TimeConfig.LOND_HPCHNAGESCALING;
		float zoom = 1+Mathf.Cos(factor * 3.14f / 2f);
		transform.localScale = oScal * zoom;
		
		if (factor > 1) {
			EndScaling();
		}	
	}
	
	public void EndScaling () {
		isScaling = false;
	}
	
	public void EndDisplay (Transform t = null) {
		if (!blockEnd) {
			if (haveCoroutineToEnd) {
				// Cancel the delayed end started here, so it doesn't fire again after this
				// fade-out.
				StopAllCoroutines();
				haveCoroutineToEnd = false;
			}
			myPhaseInOutHandler.init( 0f , TimeConfig.LOND_HPCHNAGEPAHSEINOUT ,AniEndAction.disableScript,ResetAll);
		}
		else {
			CoroutineControl.instance.StartCoroutine(CheckCanEnd());
		}
	}
	
	/// <summary>
	/// Hides and resets at once, with no fade.
	/// </summary>
	public void ForceEndDisplay () {
		if (haveCoroutineToEnd) {
			StopAllCoroutines();
			haveCoroutineToEnd = false;
		}
		ResetAll();
	}
	
	IEnumerator CheckCanEnd () {
		while (blockEnd) {
			yield return new WaitForSeconds(0.1f);
		}
		if (haveCoroutineToEnd) {
			StopAllCoroutines();
			haveCoroutineToEnd = false;
		}
		myPhaseInOutHandler.init( 0f , TimeConfig.LOND_HPCHNAGEPAHSEINOUT ,AniEndAction.disableScript,ResetAll);
	}
	
	public void EndDisplay (float time) {
		StartCoroutine(_EndDisplay(time));
	}
	public IEnumerator _EndDisplay (float time) {
		yield return new WaitForSeconds(time);
		EndDisplay();
	}
	
	/// <summary>
	/// The fade-in end callback for a directHeal waits 0.1 s and then calls EndDisplay; the
	/// Transform argument is unused.
	/// </summary>
	public void EndDisplayWithWait (Transform t) {
		StartCoroutine(_EndDisplay(0.1f));
	}
	public void ResetAll (Transform t = null) {
		Reset();
		myT.localScale = oScal;
		enabled = false;
		myR.enabled = false;
	}
	void Update () {
		float dT = Time.deltaTime;
		UpdateScaling(dT);
		UpdateDamp();
	}
}
