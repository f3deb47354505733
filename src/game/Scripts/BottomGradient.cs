/*
 * Keeps a single gradient overlay placed below the dialog layer. Create destroys any earlier
 * instance, positions the new one through Setup, and tweens alpha from 0 to 1 in 0.2 s. With
 * noDisplay it is shrunk to 1% scale.
 */
using UnityEngine;
using System;

public class BottomGradient : MonoBehaviour {
	public static BottomGradient instance;
	public tk2dSlicedSprite sprite;

    public static BottomGradient Create(bool noDisplay = false)
	{
		if(instance != null)
		{
			Destroy(instance.gameObject);
		}
		instance = (Instantiate(Core.globalPrefab.BottomGradient) as GameObject).GetComponent<BottomGradient>();
		instance.Setup();
		iTween.ValueTo (instance.gameObject, iTween.Hash ("from", 0f, "to", 1f, 
				"time", 0.2f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", (System.Action<object>)delegate(object newVal) {
			instance.sprite.color = new Color(1f, 1f, 1f, (float)newVal);
		}));
		if(noDisplay) {
			instance.transform.localScale = new Vector3(.01f, .01f, .01f);
		}
		return instance;
	}
	
	/// <summary>
	/// Only fades alpha to 0 and leaves the object alive; Owl.Kill destroys it once the owl's exit
	/// tween completes.
	/// </summary>
	public void Kill()
	{
		if(instance == null)
		{
			return;
		}
		iTween.ValueTo (gameObject, iTween.Hash ("from", 1f, "to", 0f, 
												 "time", 0.2f, "easetype", iTween.EaseType.easeInOutQuad, 
												 "onupdate", (System.Action<object>)delegate(object newVal) {
			instance.sprite.color = new Color(1f, 1f, 1f, (float)newVal);
		}));
	}
	
	public void Setup()
	{
		transform.position = MenuLayer.dialogLayer_T.position + new Vector3(0, -960, 200);
		instance.sprite.color = new Color(1f, 1f, 1f, 0f);
	}
}
