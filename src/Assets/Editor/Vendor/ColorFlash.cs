/*
 * Flashes a tk2dTextMesh between color1 and color2. OnEnable starts an endless 0-to-1 ping-pong
 * tween, and fadeInUpdate, which iTween finds by name, uses each value to blend the colors.
 * OnDisable stops the tween and restores color1.
 */
using UnityEngine;

public class ColorFlash : MonoBehaviour {
	public tk2dTextMesh targetText;
	public Color color1;
	public Color color2;
	private Color _colorDiff;
	public float time;

	/// <summary>
	/// New colors take effect on the next OnEnable, because that is where the color difference is
	/// computed.
	/// </summary>
	public void SetUp (Color in_color1, Color in_color2) {
		color1 = in_color1;
		color2 = in_color2;
	}

	// Use this for initialization
	public void OnEnable () {
		targetText = GetComponent<tk2dTextMesh>();
		targetText.color = color1;
		_colorDiff = color2 - color1;
		iTween.Stop(this.gameObject);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", time, "onupdate", "fadeInUpdate", "easetype", "linear", "looptype", "pingPong" ));
	}

	public void OnDisable()
	{
		targetText.color = color1;
		targetText.Commit();
		iTween.Stop(this.gameObject);
	}

	void fadeInUpdate( float i ){
		// Linear blend with alpha forced to 1: red to blue at i = 0.5 gives (0.5, 0, 0.5, 1).
		Color newColor = new Color(color1.r + _colorDiff.r * i, color1.g + _colorDiff.g * i, color1.b + _colorDiff.b * i, 1.0f);
		targetText.color = newColor;
		targetText.Commit();
	}
}
