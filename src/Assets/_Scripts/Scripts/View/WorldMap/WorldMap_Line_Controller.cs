/*
 * Shows or hides a map line sprite and picks its frame by zone type; FadeTo sets its alpha while
 * keeping it white.
 */
using UnityEngine;

public class WorldMap_Line_Controller : MonoBehaviour
{
	public tk2dSprite sprite;
	private string[] spriteNames = { "line0", "line1", "line2", "line3", "line4", "line5" } ;
	
	public void Setup()
	{
		sprite.renderer.enabled = false;
	}
	
	public void Setup(Zone.Type zone)
	{
		sprite.renderer.enabled = true;
		// TOWER uses line5 and the five element zones use line0 to line4; any other type leaves
		// the current frame.
		switch(zone)
		{
		case Zone.Type.TOWER:
			sprite.SetSprite(spriteNames[5]);
			break;
		case Zone.Type.WATER:
			sprite.SetSprite(spriteNames[0]);
			break;
		case Zone.Type.FIRE:
			sprite.SetSprite(spriteNames[1]);
			break;
		case Zone.Type.EARTH:
			sprite.SetSprite(spriteNames[2]);
			break;
		case Zone.Type.LIGHT:
			sprite.SetSprite(spriteNames[3]);
			break;
		case Zone.Type.DARK:
			sprite.SetSprite(spriteNames[4]);
			break;
		}
	}
	
	public void FadeTo(float v)
	{
		sprite.color = new Color(1, 1, 1, v);
	}
}
