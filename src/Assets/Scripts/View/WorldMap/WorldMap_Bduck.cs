/*
 * A tappable world-map sprite: Setup hides it, places it at one random entry of positionAndScales,
 * scales it by that entry's height, and starts an endless ping-pong tween that cycles through the
 * spriteName frames and their highlight frames. FadeIn and FadeOut tween the sprite's alpha.
 * GetMessage returns localized messages in turn, from 1 to maxMessageId, keeping its position in
 * Game.runtimeData. Hover and Leave turn the highlight sprite on and off.
 */
using UnityEngine;
using System;

public class WorldMap_Bduck : Button
{	
	public tk2dSprite sprite;
	public tk2dSprite highLightSprite;
	
	public float z;
	public Vector3[] positionAndScales;
	public string[] spriteName;
	
	public AudioClip clickSound;
	
	public int  maxMessageId;
	
	public void Setup()
	{
		SetActive(false);
		
		// The integer Random.Range excludes its maximum, so i is always in range, except when the
		// array is empty: Range(0,0) returns 0, and the else branch runs.
		int i = UnityEngine.Random.Range(0, positionAndScales.Length);
		if(i < positionAndScales.Length)
		{
			// The scale is written into the entry's z and rises with distance from y 300: y -300
			// gives 0.7, and y -525 gives about 0.8.
			positionAndScales[i].z = (0.00044444445f * (Mathf.Abs(positionAndScales[i].y) - 300) + 0.7f);
			
			sprite.color = new Color(1,1,1,0);
			
			highLightSprite.renderer.enabled = false;
			transform.localPosition = new Vector3(positionAndScales[i].x, positionAndScales[i].y, z);
			sprite.scale = new Vector3(positionAndScales[i].z, positionAndScales[i].z, positionAndScales[i].z);
			
			highLightSprite.scale = sprite.scale;
			// start animation
			iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "looptype", iTween.LoopType.pingPong, "time", 0.8f, "onupdate", (Action<object>)delegate(object offset)
			{
				// Maps tween progress from 0 to 1 onto a frame index. With four names, offset 0.6
				// gives frame 2; offset 1 would give 4, so it is clamped to the last frame.
				int spriteIdx = Mathf.FloorToInt( (float)offset * spriteName.Length );
				if(spriteIdx == spriteName.Length) spriteIdx--;
				sprite.SetSprite(spriteName[spriteIdx]);
				highLightSprite.SetSprite(spriteName[spriteIdx] + "HighLight");
			}));
		}
		else
		{
			// random fail 
			SetActive(false);
		}
	}
	
	public void FadeIn(float duration)
	{
		_Fade(0, 1f, duration);
	}
	
	public void FadeOut(float duration)
	{
		_Fade(1, 0, duration);
	}
	
	private void _Fade(float fromAlpha, float toAlpha, float duration)
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", fromAlpha, "to", toAlpha, "time", duration, "onupdate", (Action<object>)delegate(object newVal)
		{
			float alpha = (float)newVal;
			sprite.color = new Color(1,1,1,alpha);
		}));
	}
	
	public string GetMessage()
	{
		// An index outside 1 to maxMessageId is reset to 1. The stored index then advances, so
		// with maxMessageId 3 the calls return messages 1, 2, 3, 1, and so on.
		if(	Game.runtimeData.worldmapBduckLastMessageIndex > maxMessageId ||
			Game.runtimeData.worldmapBduckLastMessageIndex < 1 )
		{
			Game.runtimeData.worldmapBduckLastMessageIndex = 1;
		}
		int messageIndex = Game.runtimeData.worldmapBduckLastMessageIndex;
		Game.runtimeData.worldmapBduckLastMessageIndex++;
		
		return Locale.t("LABEL_BDUCK_" + messageIndex);
	}
	
	public override void Hover()
	{
		highLightSprite.renderer.enabled = true;
		base.Hover();
	}
	
	public override void Leave()
	{
		highLightSprite.renderer.enabled = false;
		base.Leave();
	}
	
	public void Click()
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
	}
}
