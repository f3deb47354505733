/*
 * When the pointer hovers or leaves, this footer button reports its identifier to MenuLayer and
 * then runs the base Button handling.
 */
using UnityEngine;

public class FooterButton : Button {

	public enum Identifier
	{
		INVENTORY,
		TEAM,
		WORLDMAP,
		SHOP,
		SOCIAL,
		PREFERENCE,
	}
	public Identifier identifier;

	public override void Hover()
	{
		MenuLayer.ButtonHover(identifier);
		base.Hover();
	}
	public override void Leave()
	{
		MenuLayer.ButtonLeave(identifier);
		base.Leave();
	}
}
