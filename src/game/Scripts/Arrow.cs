/*
 * Spawns arrow sprites that point one of four ways and animates them. Create instantiates the
 * prefab, lets Setup pick the sprite by arrowType and rotate it by direction, then fades alpha in.
 * It can also add a tap hint, which is held in one static field shared by every arrow.
 * PlayAnimation and PlaySmallAnimation bob the arrow along the way it points. Kill fades the arrow
 * out, destroys it, and removes the shared tap hint.
 */
using UnityEngine;
using System;

public class Arrow : MonoBehaviour {
	public static Arrow instance;
	public static Arrow instance2;
	public tk2dSprite sprite;
	public direction myDirection;
	/// <summary>
	/// Shared by all arrows: Create spawns a new hint only while this is empty, and any arrow's
	/// Kill destroys it.
	/// </summary>
	public static GameObject tapSprite;

	private string SHORT_ARROW_NAME = "arrow_1";
	private string SPEAK_ARROW_NAME = "arrow_speak";
	private string LONG_ARROW_NAME_0 = "arrow_0";
	private string LONG_ARROW_NAME_2 = "long_arrow_2";
	private string LONG_ARROW_NAME_3 = "long_arrow_3";
	private string LONG_ARROW_NAME_6 = "long_arrow_6";
	private string L_ARROW_NAME_2 = "long_arrow_L";
	private string L_ARROW_NAME = "Larrow";
	private string L_ARROW_TC = "long_arrow_tencent";
	private string SPECIAL_ARROW = "double_skill_button_arrow";

    public enum direction
	{
        UP,
        DOWN,
        LEFT,
        RIGHT,
	}

    /// <summary>
    /// The default arrowType of 0 gives arrow_0, unlike Setup's own default. The tap hint is offset
    /// from pos by direction; for example, UP puts it at pos + (-40, -80) and RIGHT at pos + (-140,
    /// 0).
    /// </summary>
    public static Arrow Create(Vector3 pos, direction dir, int arrowType = 0, bool showTapSprite = false)
	{
        Arrow arrow = null;

        arrow = (Instantiate(Core.globalPrefab.Arrow) as GameObject).GetComponent<Arrow>();

        arrow.Setup(pos, dir, arrowType);
		// Starts fully transparent so that the tween below can raise alpha from 0 to 1 over 0.25 s
		// after a 0.1 s delay.
		arrow.sprite.color = new Color(1f, 1f, 1f, 0);
		iTween.ValueTo (arrow.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 0.25f, "delay", 0.1f, "easetype", iTween.EaseType.easeInQuad, "onupdate", (System.Action<object>)((object newVal) => {
						arrow.sprite.color = new Color(1f, 1f, 1f, (float)newVal);
		} )));

		if(showTapSprite && tapSprite == null)
		{
			tapSprite = Instantiate(Core.globalPrefab.tapSprite) as GameObject;
			
			if(dir == direction.UP)
			{
				tapSprite.transform.position = pos + new Vector3(-40, -80);
			}
			else if(dir == direction.DOWN)
			{
				tapSprite.transform.position = pos + new Vector3(-40, 80);
			}
			else if(dir == direction.LEFT)
			{
				tapSprite.transform.position = pos + new Vector3(60, 0);
			}
			else if(dir == direction.RIGHT)
			{
				tapSprite.transform.position = pos + new Vector3(-140, 0);
			}
		}

		return arrow;
	}
	
	/// <summary>
	/// Fades alpha from its current value to 0 in 0.1 s, then stops this object's tweens and
	/// destroys it. The tap hint is destroyed at once, not after the fade.
	/// </summary>
	public void Kill()
	{
		iTween.ValueTo (gameObject, iTween.Hash ("from", sprite.color.a, "to", 0f, "time", 0.1f, "easetype", iTween.EaseType.easeInQuad, "onupdate", (System.Action<object>)((object newVal) => {
			sprite.color = new Color(1f, 1f, 1f, (float)newVal);
		}), "oncomplete", (System.Action<object>)((object newVal) => {
			// Stops the looping move and flash tweens before the object goes away.
			iTween.Stop (gameObject);
			Destroy (gameObject);
		} )));

		if(tapSprite)
		{
			Destroy(tapSprite);
		}
	}

    /// <summary>
    /// Unlisted types fall to the default case and show the short arrow; this includes Setup's
    /// default of -1 and the values 4 and 5. The value -2 selects the speak arrow.
    /// </summary>
    public void Setup(Vector3 pos, direction dir, int arrowType = -1)
	{
		transform.position = pos;
		myDirection = dir;

		switch(arrowType) {
			case 0: sprite.spriteId = sprite.GetSpriteIdByName(LONG_ARROW_NAME_0); break;
			case 1: sprite.spriteId = sprite.GetSpriteIdByName(SPECIAL_ARROW); break;
			case 2: sprite.spriteId = sprite.GetSpriteIdByName(LONG_ARROW_NAME_2); break;
			case 3: sprite.spriteId = sprite.GetSpriteIdByName(LONG_ARROW_NAME_3); break;
			case 6:	sprite.spriteId = sprite.GetSpriteIdByName(LONG_ARROW_NAME_6); break;
			case 7:	sprite.spriteId = sprite.GetSpriteIdByName(L_ARROW_NAME); break;
			case 8:	sprite.spriteId = sprite.GetSpriteIdByName(L_ARROW_NAME_2); break;
			case 9: sprite.spriteId = sprite.GetSpriteIdByName(L_ARROW_TC); break;
			case -2:	sprite.spriteId = sprite.GetSpriteIdByName (SPEAK_ARROW_NAME);  break;
			default:	sprite.spriteId = sprite.GetSpriteIdByName (SHORT_ARROW_NAME); break;
		}

		// LEFT keeps the sprite's unrotated orientation. The other directions rotate about z by
		// -90 for UP, 90 for DOWN and 180 for RIGHT.
		switch(dir)
		{
			case direction.UP: {				
				transform.eulerAngles = new Vector3(0, 0, -90);
				break;
			}
			case direction.DOWN: {
				transform.eulerAngles = new Vector3(0, 0, 90);

				break;
			}
			case direction.LEFT: {
				transform.eulerAngles = new Vector3(0, 0, 0);
				break;
			}
			case direction.RIGHT: {
				transform.eulerAngles = new Vector3(0, 0, 180);
				break;
			}
		}
	}
	
	/// <summary>
	/// MoveFrom starts the arrow 20 units behind the way it points and ping-pongs it back to its
	/// current local position, 0.4 s per leg. For example, UP moves from y - 20 up to y and back.
	/// Flash then pulses alpha alongside the motion.
	/// </summary>
	public void PlayAnimation()
	{
		switch(myDirection)
		{
			case direction.UP: {
				iTween.MoveFrom(gameObject, iTween.Hash("islocal", true, "y", transform.localPosition.y - 20f, "time", 0.4f, "looptype", iTween.LoopType.pingPong));
				break;
			}
			case direction.DOWN: {
				iTween.MoveFrom(gameObject, iTween.Hash("islocal", true, "y", transform.localPosition.y + 20f, "time", 0.4f, "looptype", iTween.LoopType.pingPong));
				break;
			}
			case direction.LEFT: {
				iTween.MoveFrom(gameObject, iTween.Hash("islocal", true, "x", transform.localPosition.x+20f, "time", 0.4f, "looptype", iTween.LoopType.pingPong));
				break;
			}
			case direction.RIGHT: {
				iTween.MoveFrom(gameObject, iTween.Hash("islocal", true, "x", transform.localPosition.x-20f, "time", 0.4f, "looptype", iTween.LoopType.pingPong));
				break;
			}
		}
		Flash();

	}
	
	/// <summary>
	/// Ping-pongs alpha between 0.1 and 1, taking 0.4 s per leg.
	/// </summary>
	public void Flash()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.1f, "to", 1f, "time", 0.4f, "loopType", iTween.LoopType.pingPong, "onupdate", (System.Action<object>)((object newVal) => {
						sprite.color = new Color(1f, 1f, 1f, (float)newVal);
		} )));
	}
	
	/// <summary>
	/// Uses the same direction rules as PlayAnimation, but with an offset of only 0.0625 units and
	/// without calling Flash.
	/// </summary>
	public void PlaySmallAnimation()
	{
		switch(myDirection)
		{
			case direction.UP: {
				iTween.MoveFrom(gameObject, iTween.Hash("islocal", true, "y", transform.localPosition.y - 0.0625f, "time", 0.4f, "looptype", iTween.LoopType.pingPong));
				break;
			}
			case direction.DOWN: {
				iTween.MoveFrom(gameObject, iTween.Hash("islocal", true, "y", transform.localPosition.y + 0.0625f, "time", 0.4f, "looptype", iTween.LoopType.pingPong));
				break;
			}
			case direction.LEFT: {
				iTween.MoveFrom(gameObject, iTween.Hash("islocal", true, "x", transform.localPosition.x+0.0625f, "time", 0.4f, "looptype", iTween.LoopType.pingPong));
				break;
			}
			case direction.RIGHT: {
				iTween.MoveFrom(gameObject, iTween.Hash("islocal", true, "x", transform.localPosition.x-0.0625f, "time", 0.4f, "looptype", iTween.LoopType.pingPong));
				break;
			}
		}
	}
}
