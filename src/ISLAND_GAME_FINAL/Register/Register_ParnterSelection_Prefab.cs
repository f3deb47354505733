/*
 * Sets a selectable entry's title and shows one of three sprites chosen by element. All three
 * sprite ids are looked up by name on every SetUp call, and then the one matching the given
 * element is applied to the sprite.
 */
using UnityEngine;

public class Register_ParnterSelection_Prefab : Button
{
	public tk2dSprite spriteTexture;
	public TextMesh selection_TM;
	
	public string earth_SpriteName;
	public string fire_SpriteName;
	public string water_SpriteName;
	
	private int _earth_SpriteId;
	private int _fire_SpriteId;
	private int _water_SpriteId;
	
	public void SetUp(string in_title, Element.ID id)
	{
		this.selection_TM.GetComponent<TextContent>().Text = in_title;
		this._fire_SpriteId = spriteTexture.GetSpriteIdByName(fire_SpriteName);
		this._earth_SpriteId = spriteTexture.GetSpriteIdByName(earth_SpriteName);
		this._water_SpriteId = spriteTexture.GetSpriteIdByName(water_SpriteName);
		
		// GRASS shows the earth sprite. FIRE and every other element id, through the default
		// branch, show the fire sprite.
		switch(id)
		{
			case Element.ID.FIRE:
				spriteTexture.spriteId = _fire_SpriteId;
				break;
			case Element.ID.WATER:
				spriteTexture.spriteId = _water_SpriteId;
				break;
			case Element.ID.GRASS:
				spriteTexture.spriteId = _earth_SpriteId;
				break;
			default:
				spriteTexture.spriteId = _fire_SpriteId;
				break;
		}
	}
}
