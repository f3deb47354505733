using System;
using UnityEngine;

// The landing view (ViewIndex.LANDING_START): once entered it runs onStandBy; after StartWithLoginUser or
// StartWithRegister it shows "touch the screen to start", and the touch enters the game or the registration.
public class Landing_TouchScreenToStartView : View
{
	public static bool landingLoadComplete = false;
	public static Action onStandBy;

	static Landing_TouchScreenToStartView _instance;
	static Action _onTouch;

	Button _touch_Btn;

	public override void Setup(ViewData data = null)
	{
		haveTitleBar = false;
		haveBackButton = false;
		base.Setup(data);
		_instance = this;
		landingLoadComplete = false;
		if (_touch_Btn == null)
		{
			GameObject go = new GameObject("TouchScreenToStart");
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(320f, -800f, -10f);
			go.AddComponent<TextMesh>().text = Locale.t("LABEL_TOUCH_SCREEN_TO_START");
			// the whole screen takes the touch
			BoxCollider screen = go.AddComponent<BoxCollider>();
			screen.center = new Vector3(0f, 320f, 0f);
			screen.size = new Vector3(640f, 960f, 1f);
			_touch_Btn = go.AddComponent<Button>();
			_touch_Btn.onTap = _Touch;
		}
		_touch_Btn.gameObject.SetActive(false);
	}

	public override void OnEnterDidFinish()
	{
		landingLoadComplete = true;
		_touch_Btn.gameObject.SetActive(_onTouch != null);
		if (onStandBy != null)
		{
			Action standBy = onStandBy;
			onStandBy = null;
			standBy();
		}
		base.OnEnterDidFinish();
	}

	public override void OnExitDidFinish()
	{
		landingLoadComplete = false;
		base.OnExitDidFinish();
	}

	// A user is signed in: the touch goes through the patcher and the day's messages to the world map
	public static void StartWithLoginUser(Action onStart)
	{
		_Wait(() => {
			ViewController.SwitchView(() => {
				ResourcesManager.PatchManager.Start(() => {
					if (Game.tutorialMode)
					{
						MenuLayer.OnEnterUI(MenuLayer.BackToWorldMap);
					}
					else
					{
						Core.ShowAnnouncemnetAndMessage(() => {
							MenuLayer.OnEnterUI(MenuLayer.BackToWorldMap);
						});
					}
				});
			});
		}, onStart);
	}

	// No user yet: the touch opens the registration
	public static void StartWithRegister(Action onStart)
	{
		_Wait(() => { ViewController.SwitchView(ViewIndex.REGISTER_TYPESELECTION); }, onStart);
	}

	static void _Wait(Action onTouch, Action onStart)
	{
		_onTouch = () => {
			onTouch();
			onStart();
		};
		if (_instance != null && landingLoadComplete)
			_instance._touch_Btn.gameObject.SetActive(true);
	}

	void _Touch()
	{
		_touch_Btn.gameObject.SetActive(false);
		Action touch = _onTouch;
		_onTouch = null;
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		touch();
	}
}
