/*
 * A world-map button carrying a zone type, sprite names, icon offsets and a Zone. On hover it
 * passes itself to the world-map view, and on leave it clears that view.
 */
using UnityEngine;

public class WorldMapZoneButton : Button
{
	public Zone.Type identifier;
	public string highLightSpriteName;
	public tk2dSprite cloud_Sprite;
	public Vector2 iconNew_Vector;
	public Vector2 iconBonus_Vector;
	public string zoneName;
	Zone _zone;
	public Zone zone
	{
		get { return _zone; }
		set { _zone = value; }
	}

	public override void Hover()
	{
		WorldMap_WorldMap_View.ButtonHover (this);
		base.Hover();
	}
	public override void Leave()
	{
		WorldMap_WorldMap_View.ButtonLeave ();
		base.Leave();
	}
}
