/*
 * A tappable story panel that shows a story's cover and the item icons of its cleared stages. It
 * animates with iTween through a press bounce, fades of every panel sprite, darkening and
 * horizontal slides. SetStory turns taps on and redraws the cover, while Disable hides every
 * sprite and turns taps off.
 */
using UnityEngine;

public class StoryPanel : Button
{
	#region Variables
	public TextContent tc;
	
	public Story story;
	
	public GameObject panel_Obj;
	
	// Sprite collections
	public tk2dSpriteCollectionData[] Story_Collections;
	public tk2dSpriteCollectionData[] Story_Item_Collections;
	
	public tk2dSprite[] panel_Sprites;
	
	public GameObject p_extra;
	#endregion Variables
	
	#region Constructor
	public void Tapped()
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		
		// Scales down to 0.98 over 0.05 seconds, then the completion callback scales back to full
		// size.
		ScaleDown(() => {
			ScaleUp();
		});
	}
	
	public void ScaleDown(System.Action onComplete = null)
	{
		if(onComplete == null)
		{
			iTween.ScaleTo(panel_Obj, new Vector3(0.98f, 0.98f, 1), 0.05f);
		}
		else
		{
			// The Hash form is used only when a callback is given, so that it can be attached as
			// oncomplete.
			iTween.ScaleTo(panel_Obj, iTween.Hash("x", 0.98f, "y", 0.98f, "time", 0.05f
						, "oncomplete", (System.Action<object>)((object newVal) => {
							onComplete();
						})));
		}
	}
	
	public void ScaleUp()
	{
		iTween.ScaleTo(panel_Obj, new Vector3(1, 1, 1), 0.05f);
	}
	#endregion Constructor
	
	#region CustomeMethod
	public void FadeIn()
	{
		foreach(tk2dSprite sprite in panel_Sprites)
		{
			sprite.color = new Color(1, 1, 1, 0);
		}
		
		// Alpha is set to 0 first so the tween starts from hidden; each update writes the tweened
		// value into every sprite's alpha.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"time", 0.2f,
			"from", 0f,
			"to", 1f,
			"onupdate", (System.Action<object>)((object newVal) => {
				foreach(tk2dSprite sprite in panel_Sprites)
				{
					sprite.color = new Color(1, 1, 1, (float)newVal);
				}
			})
		));
	}
	
	public void FadeOut()
	{
		foreach(tk2dSprite sprite in panel_Sprites)
		{
			sprite.color = new Color(1, 1, 1, 1);
		}
		
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"time", 0.2f,
			"from", 1f,
			"to", 0f,
			"onupdate", (System.Action<object>)((object newVal) => {
				foreach(tk2dSprite sprite in panel_Sprites)
				{
					sprite.color = new Color(1, 1, 1, (float)newVal);
				}
			})
		));
	}
	
	/// <summary>
	/// Fades panel_Obj to 0.7 alpha over 0.05 seconds; Lighten returns it to 1.
	/// </summary>
	public void Darken(System.Action onComplete = null)
	{
		if(onComplete == null)
		{
			iTween.FadeTo(panel_Obj, 0.7f, 0.05f);
		}
		else
		{
			iTween.FadeTo(panel_Obj, iTween.Hash("alpha", 0.7f, "time", 0.05f
						, "oncomplete", (System.Action<object>)((object newVal) => {
							onComplete();
						})));
		}
	}
	
	public void Lighten()
	{
		iTween.FadeTo(panel_Obj, 1.0f, 0.05f);
	}
	
	public void MoveTo(Vector3 pos, System.Action onComplete = null)
	{
		if(onComplete == null)
		{
			// Only x is tweened, in local space, so y and z stay where they are.
			iTween.MoveTo(this.gameObject, iTween.Hash("x", pos.x, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
		}
		else
		{
			iTween.MoveTo(this.gameObject, iTween.Hash("x", pos.x, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic
						, "oncomplete", (System.Action<object>)((object newVal) => {
							onComplete();
						})));
		}
	}

	public void SetText(string s)
	{
		this.tc.Text = s;
		this.tc.SetColorText(new Color(0, 0, 0, 1));
	}
	
	public void SetStory(Story data)
	{
		this.collider.enabled = true;
		
		this.story = data;
		activateCover(this.story);
	}
	
	private void activateCover(Story in_Story)
	{
		foreach(tk2dSprite sprite in this.panel_Sprites)
		{
			sprite.renderer.enabled = false;
		}
		
		// Story ids start at 1, so storyId 1 uses the first entry of both collection arrays.
		int storyIndex = in_Story.storyId - 1;
		
		// Set panel
		this.panel_Sprites[0].SetSprite(this.Story_Collections[storyIndex], "0");
		if(this.panel_Sprites[0].renderer.enabled == false)
		{
			this.panel_Sprites[0].renderer.enabled = true;
		}
		
		// Set story item
		int index = 1; // Start is 1
		foreach(Stage availableStage in in_Story.availableStages)
		{
			if(availableStage.isCleared == true)
			{
				if(availableStage.isChallengeCleared == true)
				{
					// A stage whose challenge is also cleared uses the sprite named with a
					// -Lighten suffix; e.g. item 3 shows 3-Lighten.
					this.panel_Sprites[index].SetSprite(this.Story_Item_Collections[storyIndex], availableStage.requiredItemId + "-Lighten");
				}
				else
				{
					this.panel_Sprites[index].SetSprite(this.Story_Item_Collections[storyIndex], availableStage.requiredItemId.ToString());
				}
				
				if(this.panel_Sprites[index].renderer.enabled == false)
				{
					this.panel_Sprites[index].renderer.enabled = true;
				}
			}
			// Advances for uncleared stages too, which stay hidden, so each stage keeps a fixed
			// slot.
			++index;
		}
	}
	
	public void Disable()
	{
		foreach(tk2dSprite sprite in this.panel_Sprites)
		{
			sprite.renderer.enabled = false;
		}
		
		this.collider.enabled = false;
	}
	#endregion CustomMethod
}
