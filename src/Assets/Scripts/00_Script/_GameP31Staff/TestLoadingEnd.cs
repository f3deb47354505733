/*
 * On Start, reads the "gameplay" Watchdog timer, sets GUILibObject.currentGUILayer to 27, then
 * removes this component.
 */
using UnityEngine;

public class TestLoadingEnd : MonoBehaviour {
	public TestLoadingEnd instance;
	
	void Awake () {
		instance = this;
	}
	
	void Start () {
		Watchdog.ReadTimer("gameplay");
		GUILibObject.currentGUILayer = 27;
		Destroy(this);
	}
}
