/*
 * Switches the tutorial sprite to a page's sprite collection when given a page index.
 */
using UnityEngine;

public class TencentTutorialTexture : Button
{
	public tk2dSprite sprite;
	public tk2dSpriteCollectionData tutorialP1;
	public tk2dSpriteCollectionData tutorialP2;
	public tk2dSpriteCollectionData tutorialP3;
	public tk2dSpriteCollectionData tutorialP4;
	public void switchTextureTo(int page) {
		switch(page) {
			// Pages 0 and 1 both show tutorialP3, and page 2 shows tutorialP4; any other page
			// leaves the sprite as it is.
			case 0:
			case 1:
				sprite.SetSprite(tutorialP3, 0);
				break;
			case 2: 
				sprite.SetSprite(tutorialP4, 0);
				break;
			default: 
				break;
		}
	}
}
