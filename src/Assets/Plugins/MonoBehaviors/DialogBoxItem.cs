/*
 * Groups the transforms and tk2d text meshes of one dialog so they can be shown, hidden, faded or
 * destroyed together. Callers fill myT and tkText with their counters, then call finishCreation,
 * which parents the transforms under a new GameObject, caches renderers and original alphas, and
 * hides everything. Activate_Alpha fades in to those alphas, and DeActivate_Alpha fades out and
 * hides after 0.15 s. isEnabled stops either from repeating.
 */
using UnityEngine;
using System.Collections;

public class DialogBoxItem {
	//Use for parent GO. And also if we need to change alpha, we can get all them from here.
	public Transform parentT; 

	public int myTCounter;
	/// <summary>
	/// Room for 10 entries, with myTCounter saying how many are used.
	/// </summary>
	public Transform[] myT = new Transform[10];
	public Renderer[] myR;
	public float[] myAlpha;
	
	public tk2dTextMesh[] tkText = new tk2dTextMesh[10];
	public Renderer[] tkTextR;
	public float[] tkTextAlpha;
	public int tkTextCounter;
	
	public bool isEnabled;

	/// <summary>
	/// One loop index shared by every instance and every method.
	/// </summary>
	private static int i;
	
	
	public void finishCreation(bool isNew = false)
	{
		parentT = new GameObject().transform;
		myR = new Renderer[myTCounter];
		myAlpha = new float[myTCounter];
		
		// Needs myT[0] set, so at least one transform must be added first.
		parentT.position = myT[0].position;
		
		for(	i = 0; i < myTCounter; i++)
		{
			myR[i] = myT[i].renderer;
			
			if(myR[i] == null)
			{
				myR[i] = myT[i].GetComponentInChildren<Renderer>();
			}
			myR[i].enabled = false;
			if(isNew == false)
			{
				// With isNew true these alphas stay 0, so Activate_Alpha fades those renderers to
				// 0.
				myAlpha[i] = myR[i].material.color.a;
			}
			myT[i].parent = parentT;
		}
		
		tkTextR = new Renderer[tkTextCounter];
		tkTextAlpha = new float[tkTextCounter];
		
		for(i = 0; i < tkTextCounter; i++)
		{
			tkTextR[i] = tkText[i].renderer;
			tkTextR[i].enabled = false;
			tkTextAlpha[i] = tkText[i].color.a;
			// The text objects are activated with renderers off, so they stay invisible until
			// enabled.
			tkTextR[i].gameObject.SetActive(true);
			
			
		}
		
		isEnabled = false;
	}
	
	
	
	public void Activate_Alpha()
	{
		if(isEnabled)
		{
			return;
		}
		isEnabled = true;
		
		
		
		
		
		for(i = 0; i < myTCounter; i++)
		{
			
			myR[i].renderer.enabled = true;
		}
		for(i = 0; i < tkTextCounter; i++)
		{
			tkTextR[i].enabled = true;
		}
		for(i = 0; i < myTCounter; i++)
		{
			
			// Alpha is zeroed first so the AnimateOnce_Alpha fade runs from transparent up to the
			// saved alpha in 0.15 s.
			myR[i].material.color = new Color(myR[i].material.color.r,myR[i].material.color.g,myR[i].material.color.b, 0);
			
			myR[i].gameObject.AddComponent<AnimateOnce_Alpha>().init( myAlpha[i], 0.15f, AniEndAction.destroyScript);
		}
		for(i = 0; i < tkTextCounter; i++)
		{
			tkText[i].color = new Color(tkText[i].color.r,tkText[i].color.g,tkText[i].color.b, 0);
			tkText[i].Commit();
			tkText[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(tkTextAlpha[i], 0.15f, AniEndAction.destroyScript);
			
		}
	}
	
	
	
	
	public void DeActivate_Alpha()
	{
		if(!isEnabled)
		{
			return;
		}
		for(i = 0; i < myTCounter; i++)
		{
			myR[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(0, 0.15f, AniEndAction.destroyScript);
			
		}
		for(i = 0; i < tkTextCounter; i++)
		{
			tkText[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(0, 0.15f, AniEndAction.destroyScript);
			
		}
		
		
		
		// This class is not a MonoBehaviour, so the delayed hide runs on
		// CoroutineControl.instance, and isEnabled stays true until it does.
		CoroutineControl.instance.StartCoroutine(Disable(0.15f));
		
		
	}
	
	
	public void Destroy_Alpha()
	{
		for(i = 0; i < myTCounter; i++)
		{
			myR[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(0, 0.15f, AniEndAction.destroyScript);
			
		}
		for(i = 0; i < tkTextCounter; i++)
		{
			tkText[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(0, 0.15f, AniEndAction.destroyScript);
			
		}
		
		Object.Destroy(myT[0].gameObject, 0.15f);



		
	}
	
	
	
	
	
	/// <summary>
	/// Shows everything at once, with no fade and no change to isEnabled.
	/// </summary>
	public void Enable()
	{
	
		for(i = 0; i < myTCounter; i++)
		{
			myR[i].renderer.enabled = true;
		}
		for(i = 0; i < tkTextCounter; i++)
		{
			tkTextR[i].enabled = true;
		}
	}
	
	IEnumerator Disable(float time)
	{
		yield return new WaitForSeconds(time);
		
		
		isEnabled = false;
		
		
		for(i = 0; i < myTCounter; i++)
		{
			myR[i].renderer.enabled = false;
		}
		for(i = 0; i < tkTextCounter; i++)
		{
			tkTextR[i].enabled = false;
		}
	}
	
	public void Disable()
	{
	
		for(i = 0; i < myTCounter; i++)
		{
			myR[i].renderer.enabled = false;
		}
		for(i = 0; i < tkTextCounter; i++)
		{
			tkTextR[i].enabled = false;
		}
	}
	
	public void Destroy()
	{
		for(i = 0; i < myTCounter; i++)
		{
			Object.Destroy(myT[i].gameObject);
		}
		for(i = 0; i < tkTextCounter; i++)
		{
			Object.Destroy(tkText[i].gameObject);
		}
	}
}
