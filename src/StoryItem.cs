/*
 * Shows the story item sprite whose name the database lists for itemID.
 */
using UnityEngine;

public class StoryItem : MonoBehaviour
{
	public tk2dSprite sprite;
	
	public void SetUp(int itemID)
	{
		this.sprite.spriteId = this.sprite.GetSpriteIdByName(Game.database.storyItem_SpriteName[itemID]);
	}
}
