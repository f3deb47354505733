/*
 * A world-map button placed at a random entry of positionAndScales and sized from that entry's y.
 * It loops through the spriteName frames, and a pair of highlight sprites plus canClaimObject
 * appear when any new mission, reward or shop flag is set. FadeIn and FadeOut tween the alpha of
 * the base and double-highlight sprites, and hovering shows the single highlight.
 */
using UnityEngine;

public class WorldMap_Reward : Button
{	
	public tk2dSprite sprite;
    public tk2dSprite highLightSprite;
    public tk2dSprite dobuleHighLightSprite;
	public float z;
	public Vector3[] positionAndScales;
	public string[] spriteName;
    public GameObject canClaimObject;
    public AudioClip clickSound;
    public int maxMessageId; 

	public void Setup()
	{
		// Random.Range with int arguments excludes the upper bound, so this check fails only when
		// positionAndScales is empty, which deactivates the button.
		int ran = Random.Range(0, positionAndScales.Length);
		if( ran < positionAndScales.Length)
		{
			// Scale grows with how far y is from 300: y of -300 gives 0.7, and y of -750 gives
			// 0.00044444445 × 450 + 0.7, about 0.9; z holds this value, which is used below as a
			// uniform scale.
			positionAndScales[ran].z = 0.00044444445f * (Mathf.Abs(positionAndScales[ran].y) - 300) + 0.7f;
			sprite.color = new Color(1f,1f,1f,0f);
            dobuleHighLightSprite.color = new Color(1f,1f,1f,0f);
            highLightSprite.renderer.enabled = false;
            //check can claim reward
            if (Game.runtimeData.user.newMissionIcon || Game.runtimeData.user.newRewardIcon || Game.runtimeData.user.newShopIcon)
            {
                highLightSprite.renderer.enabled = true;
                dobuleHighLightSprite.renderer.enabled = true;
                canClaimObject.SetActive(true);
            }
            else 
            {
                highLightSprite.renderer.enabled = false;
                dobuleHighLightSprite.renderer.enabled = false;
                canClaimObject.SetActive(false);
            }
			transform.localPosition = new Vector3(positionAndScales[ran].x - 5, positionAndScales[ran].y + 20, z);
			sprite.scale = new Vector3(positionAndScales[ran].z,positionAndScales[ran].z,positionAndScales[ran].z);
            highLightSprite.scale = sprite.scale;
            dobuleHighLightSprite.scale = sprite.scale;
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "looptype", iTween.LoopType.pingPong, "time", 0.8f,"onupdate",(System.Action<object>)((offset) =>{
	        
				// Maps the 0–1 tween value to a frame index; a value of 1.0 would give
				// spriteName.Length, so it is pulled back to the last frame. E.g. 4 frames and 0.6
				// give frame 2.
				int converoffset = Mathf.FloorToInt((float)offset * spriteName.Length);
				if(converoffset == spriteName.Length)
					converoffset--;
				sprite.SetSprite(spriteName[converoffset]);
                // Each highlight frame uses the base frame name with "HighLight" appended.
                highLightSprite.SetSprite(spriteName[converoffset] + "HighLight");
                dobuleHighLightSprite.SetSprite(spriteName[converoffset] + "HighLight");
    		}
            )));

				
		}
		else
		{
			SetActive(false);
		}
		
		
	}

	public void FadeIn(float duration)
	{
		_Fade(0,1f,duration);
	}

	public void FadeOut(float duration)
	{
		_Fade(1,0,duration);
	}

	private void _Fade(float fromAlpha, float toAlpha, float duration)
	{
		
		
		iTween.ValueTo(this.gameObject, iTween.Hash("from", fromAlpha, "to", toAlpha, "time", duration,"onupdate",(System.Action<object>)((newVal) =>{
			float val = (float)newVal;
			sprite.color = new Color(1f, 1f, 1f, val);
            dobuleHighLightSprite.color = new Color(1f, 1f, 1f, val);
		})));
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
}
