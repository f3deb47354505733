/*
 * Shows a seal-progress badge on the world map. It is hidden while Game.NextSealStageID() is below
 * 3. Otherwise it picks a sprite named "seal_level" plus a two-digit number, then expands the
 * badge horizontally and fades it in to 0.8 alpha. OnExit runs the same tween in reverse.
 */
using UnityEngine;
using TOS;

public class WorldMap_CurrentProgress : View {
	
	public tk2dSprite 					badge_Sprite;
	public TextContent 					currentProgress_TC;
	private float 						scale = 1.0f;
	private bool isShow = true;
	
	public void SetCurrentProgressName()
	{
		if(!isShow)
			gameObject.SetActive(false);
		
		if( Game.NextSealStageID() < 3 )
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		int currentSeal = Game.NextSealStageID();
		string spriteName = "seal_level";
		int imageCount = 0;
		
		// For this id, the number is the sprite collection's size: Count 12 gives "seal_level12",
		// and 7 gives "seal_level07".
		if (currentSeal == 94743509)
		{
			
			imageCount = badge_Sprite.Collection.Count;
			if (imageCount > 9)
				spriteName += imageCount;
			else
				spriteName += "0" + imageCount;
		}
		else
		{
			imageCount = 2;
			// Searches SealStageID from index 2 and uses index minus 1 as the number, so a match
			// at index 5 gives "seal_level04".
			for (; imageCount < Game.SealStageID.Count; ++imageCount)
			{
				if (currentSeal == Game.SealStageID[imageCount])
				{
					if ((imageCount - 1) > 9)
						spriteName += (imageCount - 1);
					else
						spriteName += "0" + (imageCount - 1);
				}
			}
		}
		// An unchanged name means no number was added, so the badge is hidden instead of showing a
		// missing sprite.
		if (spriteName == "seal_level")
		{
			Debug.LogWarning("Seal Stage Name NOT FOUND!!");
			gameObject.SetActive(false);
			return;
		}

		badge_Sprite.SetSprite(spriteName);

		// The badge starts at zero width; after 0.3 s, a 0.2 s tween widens it to full size.
		badge_Sprite.transform.localScale = new Vector3(0,1*scale,1);
		
		iTween.ValueTo(gameObject, iTween.Hash("delay", 0.3f, "from", 0.0f, "to", 1.0f, "time", 0.2f, "onupdate", (System.Action<object>)delegate(object newVal){
			_Animation((float)newVal);
		}));
	}

	/// <summary>
	/// Pulses alpha from 0.4 up to 0.8 after a 1.5 s delay, and restarts itself on completion, so
	/// it repeats without end once started.
	/// </summary>
	private void _loopAnimation()
	{
		iTween.ValueTo(gameObject, iTween.Hash("delay", 1.5f, "from", 0.5f, "to", 1.0f, "time", 0.5f, "oncomplete", (System.Action<object>)delegate(object newVal2){
			_loopAnimation();
		}, "onupdate", (System.Action<object>)delegate(object newVal){
			float alpha = 0.8f * (float)newVal;
			
			badge_Sprite.color = new Color(1,1,1,alpha);
			
		}));
	}
	
	/// <summary>
	/// One value drives both width and alpha: 0.5 gives width 0.5·scale and alpha 0.4.
	/// </summary>
	private void _Animation(float val)
	{
		float alpha = 0.8f * val;
		
		badge_Sprite.transform.localScale = new Vector3(val*scale, 1*scale, 1);
		badge_Sprite.color = new Color(1,1,1,alpha);
	}

	public override float OnExit()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.2f, "onupdate", (System.Action<object>)delegate(object newVal)
        {
            _Animation((float)newVal);
        }));
		
		return base.OnExit();
	}
}
