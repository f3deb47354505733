/*
 * Routes trigger exits at the end marker: the cutting marker's exit goes to CutScreenOutText and
 * the content label's exit goes to OnExitEndPoint. Other colliders are ignored.
 */
using UnityEngine;

public class RollingMessageEnd : MonoBehaviour {
	public TextMesh contentLabel;
	public GameObject cuttingMarker;
	public RollingMessage rollingMessageArea;

	private void OnTriggerExit(Collider c) {
		if (c.gameObject == cuttingMarker) {
			rollingMessageArea.CutScreenOutText(c);
		}

		// Match [left] on this scene
		if (c.gameObject == contentLabel.gameObject) {
			rollingMessageArea.OnExitEndPoint(c);
		}
	}
}
