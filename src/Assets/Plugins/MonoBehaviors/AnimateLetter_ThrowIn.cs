/*
 * Lays out one hidden text object per character and reveals them in turn, each then gaining an
 * Animate_ThrowIn that removes itself when done. The colour overload also tints every letter
 * before hiding it.
 */
using UnityEngine;
using System.Collections;

public class AnimateLetter_ThrowIn : AnimateEffect {
	public Transform[] childT;
	
	private int _letterCount;
	
	public AnimateLetter_ThrowIn Init(float x, float y, string text, float fontSize, float letterWidth,Color color, float time = 1)
	{
		
		GUILibObject.currentGUILayer = -1;
		
		childT = new Transform[text.Length];
		for (int i = 0; i < text.Length; i++) {
			childT[i] = GUILib.addTKText(x + i * letterWidth, y, 1 , fontSize, text[i].ToString());
			
			tmpTKText = childT[i].GetComponent<tk2dTextMesh>();
			
			
			tmpTKText.color = color;
			// Commit rebuilds the tk2d mesh so the new colour actually shows.
			tmpTKText.Commit();
		
			childT[i].renderer.enabled = false;
			// Delays run time*i/length, so two letters with time 1 appear at 0 and 0.5 seconds.
			StartCoroutine(StartAnimateLetter(time*i/text.Length, childT[i]));
		}
		
		return this;
	}
	
	public AnimateLetter_ThrowIn Init(float x, float y, string text, float fontSize, float letterWidth, float time = 1)
	{
		GUILibObject.currentGUILayer = -1;
		childT = new Transform[text.Length];
		for (int i = 0; i < text.Length; i++) {
			childT[i] = GUILib.addTKText(x + i * letterWidth, y, 1 , fontSize, text[i].ToString());
		
			childT[i].renderer.enabled = false;
		
			StartCoroutine(StartAnimateLetter(time*i/text.Length, childT[i]));
		}
		
		return this;
	}
	
	IEnumerator StartAnimateLetter(float time, Transform t)
	{
		
		yield return new WaitForSeconds(time);
		t.renderer.enabled = true;
		
		t.gameObject.AddComponent<Animate_ThrowIn>().init(0.3f,  0.2f,  -1, 5, AniEndAction.destroyScript);
	}
}
