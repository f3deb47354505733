/*
 * A button that carries one filter flag and an icon. Setting selected makes the icon bright or dim
 * grey, and Disable dims it further with some transparency.
 */
using UnityEngine;

public class InventoryFilterButton : Button
{
	public InventoryFilter.FilterType type;

	public tk2dSprite icon_Sprite;

	private bool _selected;

	public bool selected
	{
		get
		{
			return this._selected;
		}
		set
		{
			this._selected = value;
			if (value)
			{
				this.icon_Sprite.color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				this.icon_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
			}
		}
	}

	public void Disable()
	{
		this.icon_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 0.7f);
	}
}
