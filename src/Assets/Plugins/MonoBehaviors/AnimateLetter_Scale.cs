/*
 * Shows one horizontally centred, tinted text mesh that starts stretched 2.5 times along x. Each
 * frame Update drives the scale, and once more than time seconds have passed it also fades the
 * text out.
 */
using UnityEngine;

public class AnimateLetter_Scale : AnimateEffect {
	
	public Transform TextEffect;
	private float size_count;
	private float Time_count;
	public bool Scale_b=false;
	public float time = 1;
	private float alpha_count = 1;
	
	public AnimateLetter_Scale Init(float x, float y, string text, float fontSize, float letterWidth,Color color,float timecount)
	{
		GUILibObject.currentGUILayer = -1;
		TextEffect = GUILib.addTKText(x, y, 1 , fontSize, text.ToString(),-1,TextAnchor.UpperCenter);
		TextEffect.localScale = new Vector3 (2.5f,1f,1f);
		size_count = TextEffect.localScale.x;
		tmpTKText = TextEffect.GetComponent<tk2dTextMesh>();
		tmpTKText.color = color;
		tmpTKText.Commit();
		time = timecount;
	
		return this;
	}
	
	void Update()
	{
		
		// x is a snapshot of size_count, so at most one of the shrink and grow branches runs in a
		// frame.
		StartAnimateLetter (TextEffect.GetComponent<tk2dTextMesh>().color,size_count);
		Time_count+=Time.deltaTime;
		if(Time_count>time)
		 	DestroyAnimateLetter (TextEffect.GetComponent<tk2dTextMesh>().color);
	}
	
	void StartAnimateLetter(Color color,float x)
	{
		if(x<0.8)
		{
			TextEffect.localScale = new Vector3(size_count,size_count,size_count);
			
		}
		// At about 60 frames per second each frame removes 0.25, so the stretch collapses to near
		// 1 in about six frames.
		if(x>1 &&!Scale_b)
		{
			size_count-=15*Time.deltaTime;
			TextEffect.localScale = new Vector3(size_count,1f,1f);
			
		}	
		if(x<1 &&!Scale_b)
		{
			size_count+=.05f*Time.deltaTime;
			TextEffect.localScale = new Vector3(size_count,size_count,size_count);
			// Growth is only 0.05 per second, so this locks the animation once the scale lands
			// between 0.98 and 1.
			if(x>0.98)
			{
				Scale_b = true;
			}
			
		}
	
	}
	void DestroyAnimateLetter(Color color)
	{
		if (color.a <= 1) {
				
			// alpha_count starts at 1 and drops 10 per second, so the fade takes about 0.1 seconds
			// whatever the colour's own alpha was.
			alpha_count -= 10 * Time.deltaTime;
			
			TextEffect.GetComponent<tk2dTextMesh>().color = new Color(color.r, color.g, color.b, alpha_count);
			TextEffect.GetComponent<tk2dTextMesh>().Commit();
			
		}
		
	}
}
