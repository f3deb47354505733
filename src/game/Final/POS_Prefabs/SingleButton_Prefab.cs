/*
 * A dialog button with a sprite and a title. It can be lit, blocked (disabled and drawn at half
 * opacity), and slid in or out along x with a fade, using iTween.
 */
using UnityEngine;

public class SingleButton_Prefab: Button 
{
	private static string _LIGHT_NAME = "dialog_short_btn_light";
	
	public tk2dSprite spriteTexture;
	private bool _isLighten = false;
	public bool isLighten
	{
		get
		{
			return _isLighten;
		}
		set
		{
			_isLighten = value;
			// Only true changes the sprite, to the light sprite. Setting false stores the flag and
			// leaves the sprite as it is.
			if (value == true)
			{
				spriteTexture.spriteId = spriteTexture.GetSpriteIdByName(_LIGHT_NAME);
			}
		}
	}
	
	public TextMesh title_TM;
	
	private bool _isBlocked;
	public bool IsBlocked
	{
		get
		{
			return _isBlocked;
		}
		set
		{
			// Blocking turns off tap and hover and sets alpha to 0.5. Unblocking restores alpha to
			// 1. The color's RGB is kept in both cases.
			_isBlocked = value;
			enable = !value;
			enableHover = !value;
			Color objColor = this.spriteTexture.color;
			if (value)
			{
				objColor.a = 0.5f;
				this.spriteTexture.color = objColor;
			}
			else
			{
				objColor.a = 1f;
				this.spriteTexture.color = objColor;
			}
		}
	}

	public float ORIGIN_X;
	public float TARGET_X;
	
	public void SetUp(string title)
	{
		// SetUp always unblocks the button before setting its title.
		this.IsBlocked = false;
		this.title_TM.GetComponent<TextContent>().Text = title;
	}

	public virtual float OnEnter(float delay, float fromX = 0f, float toX = 0f)
	{
		// A value of 0 means "use the default", so an explicit x of exactly 0 is replaced by
		// ORIGIN_X or TARGET_X.
		if (fromX == 0f)
		{
			fromX = ORIGIN_X;
		}
		if (toX == 0f)
		{
			toX = TARGET_X;
		}
		iTween.Stop(base.gameObject);
		transform.localPosition = new Vector3(fromX, transform.localPosition.y, transform.localPosition.z);
		iTween.MoveTo(base.gameObject, iTween.Hash(new object[]{"x", toX, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic, "delay", delay}));
		// The fade runs from 0 to 1 with the same time and delay as the move, calling FadeInUpdate
		// on each step. The returned 0.2 s does not include the delay.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]{"from", 0f, "to", 1f, "time", 0.2f, "delay", delay, "onupdate", "FadeInUpdate"}));
		return 0.2f;
	}

	public virtual float OnExit(float delay, float fromX = 0f, float toX = 0f)
	{
		// The tap handler is cleared first, so a button that is leaving cannot fire again.
		this.onTap = null;
		if (fromX == 0f)
		{
			fromX = TARGET_X;
		}
		if (toX == 0f)
		{
			toX = ORIGIN_X;
		}
		iTween.Stop(base.gameObject);
		transform.localPosition = new Vector3(fromX, transform.localPosition.y, transform.localPosition.z);
		// Eases in toward ORIGIN_X and calls OnFinishMoving when the move completes. The fade
		// beside it runs from 1 down to 0.
		iTween.MoveTo(base.gameObject, iTween.Hash(new object[]{"x", toX, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeInCubic, "delay", delay, "oncomplete", "OnFinishMoving"}));
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]{"from", 1f, "to", 0f, "time", 0.2f, "delay", delay, "onupdate", "FadeInUpdate"}));
		return 0.2f;
	}
}
