/*
 * Prepares a title-bar-sized button with a text label and an optional icon: Setup clears earlier
 * button events, finds the child TextContent and picks the icon from one of two sprite
 * collections.
 */
using UnityEngine;

public class MenuTitleBarSize : MonoBehaviour {

	public Button button;

	public tk2dSprite sprite;

	public tk2dSpriteCollectionData normalCollectionData = null;
	public tk2dSpriteCollectionData storyItemCollectionData = null;

	private TextContent _tc = null;

	/// <summary>
	/// Writes are ignored until Setup has found the child TextContent.
	/// </summary>
	public string Text
	{
		set
		{
			if (_tc != null)
			{
				_tc.Text = value;
			}
		}
	}

	public void Setup(string str, string spriteName = "", bool isStoryItem = false)
	{
		button.CleanEvents();
		_tc = GetComponentInChildren<TextContent>();
		Text = str;
		if (spriteName != null && spriteName != string.Empty)
		{
			sprite.gameObject.SetActive(true);
			sprite.SetSprite(isStoryItem ? storyItemCollectionData : normalCollectionData, spriteName);
			// Story item sprites are drawn at half size; others are reset to full size.
			if (isStoryItem)
			{
				sprite.scale = new Vector3(0.5f, 0.5f, 1f);
			}
			else
			{
				sprite.scale = new Vector3(1f, 1f, 1f);
			}
		}
		else
		{
			sprite.gameObject.SetActive(false);
		}
	}

}
