/*
 * On Awake, reads the "landing" Watchdog timer, starts the "gameplay" timer, then removes this
 * component.
 */
using UnityEngine;

public class TestLoadingBegin : MonoBehaviour {

	void Awake () {
		Watchdog.ReadTimer("landing");
		Watchdog.SetTimer("gameplay");
		Destroy(this);
	}
}
