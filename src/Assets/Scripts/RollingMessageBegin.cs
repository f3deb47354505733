/*
 * Passes the content label's exit from the begin marker's trigger to
 * RollingMessage.OnExitBeginPoint and ignores all other colliders.
 */
using UnityEngine;

public class RollingMessageBegin : MonoBehaviour {
	public TextMesh contentLabel;
	public RollingMessage rollingMessageArea;

	// Match [left] on this scene
	private void OnTriggerExit(Collider c) {
		if (c.gameObject == contentLabel.gameObject) {
			rollingMessageArea.OnExitBeginPoint(c);
		}
	}
}
