/*
 * Creates one hidden text object per character under a new empty GameObject and reveals them one
 * after another, with no added motion.
 */
using UnityEngine;
using System.Collections;

public class AnimateLetter_Template : MonoBehaviour
{
	public Transform parent;
	public Transform[] childT;
	
	private int _letterCount;
	
	public AnimateLetter_Template Init(float x, float y, string text, float fontSize, float letterWidth, float time = 1)
	{
		GUILibObject.currentGUILayer = -1;
		parent = new GameObject().transform;
		
		childT = new Transform[text.Length];
		for (int i = 0; i < text.Length; i++) {
			childT[i] = GUILib.addTKText(x + i * letterWidth, y, 1 , fontSize, text[i].ToString());
			childT[i].parent = parent;
			childT[i].renderer.enabled = false;
			
			// Letter i appears after time*i/length seconds, so the last one shows before time has
			// passed.
			StartCoroutine(StartAnimateLetter(time*i/text.Length, childT[i]));
		}
		return this;
	}
	
	IEnumerator StartAnimateLetter(float time, Transform t)
	{
		yield return new WaitForSeconds(time);
		t.renderer.enabled = true;;
	}
}
