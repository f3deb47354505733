/*
 * Spells a string as one text object per character, spaced letterWidth apart from x and parented
 * to this object. Every letter starts hidden, and one coroutine per letter waits, shows it and
 * attaches a PrivateAnimate_ObjectJump bounce. The first Init scales its jump values by
 * GUILibObject.height, while the second takes launch velocity, deceleration and bounce count from
 * the caller.
 */
using UnityEngine;
using System.Collections;

public class AnimateLetter_Jump : AnimateEffect
{
	private Transform myT;
	public Transform[] childT;
	
	private int _letterCount;
	
	public AnimateLetter_Jump Init(float x, float y, string text, float fontSize, float letterWidth,float time = 1)
	{
		myT = transform;
		
		GUILibObject.currentGUILayer = -1;
		childT = new Transform[text.Length];
		for (int i = 0; i < text.Length; i++) {
			childT[i] = GUILib.addTKText(x + i * letterWidth, y, 1 , fontSize, text[i].ToString());
			childT[i].parent = myT;
			childT[i].renderer.enabled = false;
			// Letter i waits time*i/length seconds, so with time 1 and "ABCD" the delays are 0,
			// 0.25, 0.5 and 0.75, and the last letter starts before time ends.
			StartCoroutine(StartAnimateLetter(time*i/text.Length, childT[i]));
		}
		return this;
	}
	
	public AnimateLetter_Jump Init(float x, float y, string text, float fontSize, float letterWidth, float time, float initVelocity, float gravity, int numOfBounce)
	{
		myT = transform;
		
		childT = new Transform[text.Length];
		for (int i = 0; i < text.Length; i++) {
			childT[i] = GUILib.addTKText(x + i * letterWidth, y, 1 , fontSize, text[i].ToString());
			childT[i].parent = myT;
			childT[i].renderer.enabled = false;
			StartCoroutine(StartAnimateLetter(time*i/text.Length, childT[i], initVelocity, gravity, numOfBounce));
		}
		return this;
	}
	
	IEnumerator StartAnimateLetter(float time, Transform t)
	{
		yield return new WaitForSeconds(time);
		t.renderer.enabled = true;;
	
		// Launch velocity is twice the GUI height and deceleration six times it, with two bounces.
		t.gameObject.AddComponent<PrivateAnimate_ObjectJump>().Init(GUILibObject.height*2,GUILibObject.height*6,2);
		
	}
	
	
	IEnumerator StartAnimateLetter(float time, Transform t, float initVelocity, float gravity, int numOfBounce)
	{
		yield return new WaitForSeconds(time);
		t.renderer.enabled = true;
		t.gameObject.AddComponent<PrivateAnimate_ObjectJump>().Init(initVelocity, gravity, numOfBounce);
	}
}
