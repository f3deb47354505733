/*
 * Title bar for menu screens: it holds the title text, an optional action button with one of three
 * icons, and a go-top button, and slides in from the right and back out with iTween. The most
 * recently awoken instance is kept in a static field for GetInstance. The action button must be
 * made visible through haveButton before its icon or action is set, since both are skipped while
 * it is hidden; EnableButton calls them in that order.
 */
using UnityEngine;
using System;

public class MenuTitleBar : iMonoBehaviour
{
	private static MenuTitleBar _menuTitleBar;
	/// <summary>
	/// The bar rests off screen at START_POSITION and slides only along x to TARGET_POSITION; y and
	/// z stay the same.
	/// </summary>
	private static Vector3 START_POSITION = new Vector3(1210, -115, -100);
	private static Vector3 TARGET_POSITION = new Vector3(640, -115, -100);
	public enum ButtonType {
		LIST	= 1,
		RESET	= 2,
		SWITCH	= 3
	}

	/* Object */
	public TextContent mainTitle;
	public Button button;
	public tk2dSprite buttonIcon;
	public TextContent buttonTitle;
	public Button goTopButton;
	
	private bool _haveButton = false;
	
	public bool haveButton
	{
		get
		{
			return _haveButton;
		}
		set
		{
			_haveButton = value;
			if (value)
			{
				button.gameObject.SetActive(true);
			}
			else
			{
				button.gameObject.SetActive(false);
			}
		}
	}
	
	public void EnableButton(string title, ButtonType buttonType, Action action)
	{
		haveButton = true;
		SetButtonTitle(title);
		SetButtonIcon(buttonType);
		SetButtonAction(action);
	}
	
	public void SetButtonTitle(string title)
	{
		buttonTitle.Text = title;
	}
	
	public void SetButtonAction(Action action)
	{
		if (haveButton)
		{
			// Replaces any earlier tap handler rather than adding to it, and plays the click sound
			// even when action is null.
			button.onTap = () =>
			{
				if (action != null) { action(); }
				AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
			};
		}
	}
	
	public void SetButtonIcon(ButtonType buttonType)
	{
		if (!haveButton) { return; }
		string spriteName = string.Empty;
		switch (buttonType)
		{
		case ButtonType.LIST:
			spriteName = "titleButton_list";
			break;
		case ButtonType.RESET:
			spriteName = "titleButton_reset";
			break;
		case ButtonType.SWITCH:
			spriteName = "titleButton_switch";
			break;
		}
		buttonIcon.spriteId = buttonIcon.GetSpriteIdByName(spriteName);
	}
	
	public void SetGoTopAction(Action action)
	{
		// Assignment replaces the previous handler, so ListView can set it again on every
		// WillEnter without stacking handlers.
		goTopButton.onTap = action;
	}

	public static MenuTitleBar GetInstance()
	{
		return _menuTitleBar;
	}

	public void Awake()
	{
		// Starts off screen; OnEnter or ForceIn brings it in.
		_menuTitleBar = this;
		transform.localPosition = START_POSITION;
	}

	public void Setup(string title)
	{
		SetTitle(title);
	}
  
  public void Setup_WithFade(string title)
  {
    // Fades the title out over 0.25 seconds, swaps the text once it is fully transparent, then
    // fades back in, so the swap itself is never visible.
    iTween.FadeTo(mainTitle.gameObject, iTween.Hash(
      "alpha", 0,
      "time", .25f,
      "oncompletetarget",   mainTitle.gameObject,
      "oncomplete", (Action<object>)((object newVal) => {
        SetTitle(title);
        FadeBack();
      })
    ));
  }
  
  private void FadeBack()
  {
    iTween.FadeTo(mainTitle.gameObject, iTween.Hash(
      "alpha", 1,
      "time", .25f
    ));
  }

	public void Setup(string title, Transform parent)
	{
		SetTitle(title);
	}
  
  private void SetTitle(string title)
  {
    mainTitle.Text = title;
  }

	public float OnEnter(float delay = 0f)
	{
		button.transform.localPosition = new Vector3(0, -85, -60);
		// onstart snaps to START_POSITION only after the delay, so a bar still on screen jumps out
		// before sliding in; the returned 0.2 equals the tween time and leaves out the delay.
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", TARGET_POSITION.x,
			"islocal", true,
			"time", .2f,
			"easetype", iTween.EaseType.easeOutCubic,
			"delay", delay,
			"onstart", (Action<object>)((object newVal) => {
				transform.localPosition = START_POSITION;
			})
		));
		return .2f;
	}
	
	public void ForceIn()
	{
		// Stopping the tween first keeps a running slide from moving the bar after the jump.
		iTween.Stop (gameObject);
		transform.localPosition = TARGET_POSITION;
	}

	public float OnExit(float delay)
	{
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", START_POSITION.x,
			"islocal", true,
			"time", .2f,
			"easetype", iTween.EaseType.easeInCubic,
			"delay", delay,
			"onstart", (Action<object>)((object newVal) => {
				transform.localPosition = TARGET_POSITION;
			})
		));
		return .2f;
	}
	
	public void ForceOut()
	{
		iTween.Stop (gameObject);
		transform.localPosition = START_POSITION;
	}
}
