/*
 * Shows a single owl that slides in over a bottom gradient and slides back out. Create rebuilds
 * the gradient and the owl and places the owl one sprite width left of the dialog layer's x. It
 * then starts Run, which waits a frame, moves the owl right by its width and raises alpha from 0.3
 * to 1, both over 0.2 s. Kill reverses the move and fade, then destroys both the owl and the
 * gradient.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Owl : MonoBehaviour {
	public static Owl instance;
	public tk2dAnimatedSprite sprite;

	public static Owl Create(bool noDisplay = false) 
    {
		BottomGradient.Create(noDisplay);
		if(instance != null)
		{
			Destroy(instance.gameObject);
		}
		instance = (Instantiate(Core.globalPrefab.Owl) as GameObject).GetComponent<Owl>();
		instance.Setup();
		instance.StartCoroutine(instance.Run());
		if(noDisplay) {
			instance.transform.localScale = new Vector3(.01f, .01f, .01f);
		}
		return instance;
	}
	
	public void Kill()
	{
		// Depends on BottomGradient.instance, which Create sets before making the owl.
		BottomGradient.instance.Kill();
		if(instance == null)
		{
			return;
		}
		iTween.ValueTo (gameObject, iTween.Hash ("from", 1f, "to", 0.3f, 
												 "time", 0.2f, "easetype", iTween.EaseType.easeInOutQuad, 
												 "onupdate", (System.Action<object>)delegate(object newVal) {
			instance.sprite.color = new Color(1f, 1f, 1f, (float)newVal);
		}));
		iTween.MoveTo(gameObject, iTween.Hash("x", transform.localPosition.x - renderer.bounds.size.x, "time", 0.2f, "oncomplete", (System.Action<object>)((object newVal) => {
			iTween.Stop(gameObject);
			Destroy(gameObject);
			Destroy(BottomGradient.instance.gameObject);
		} )));
	}
	
	private void Setup() 
    {
		transform.position = MenuLayer.dialogLayer_T.position + new Vector3(0 - renderer.bounds.size.x, -960, 100);
	}
	
	private IEnumerator Run() 
    {
		yield return null;
		iTween.ValueTo (instance.gameObject, iTween.Hash ("from", 0.3f, "to", 1f, 
				"time", 0.2f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", (System.Action<object>)delegate(object newVal) {
			instance.sprite.color = new Color(1f, 1f, 1f, (float)newVal);
		}));
		iTween.MoveTo (instance.gameObject, iTween.Hash ("x", instance.transform.localPosition.x + instance.renderer.bounds.size.x, "time", 0.2f));
	}
	
	/// <summary>
	/// Builds an owl and its gradient at 1% scale, pushes both to z -7000, and destroys them right
	/// away, so nothing stays in the scene.
	/// </summary>
	public static void CreateOnce() 
    {
		GameObject g = Create(true).gameObject;
		g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y, -7000);
		Destroy(g);
		g = BottomGradient.instance.gameObject;
		g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y, -7000);
		Destroy(g);
	}
}
