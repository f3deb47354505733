/*
 * Dims the screen for an in-game menu through static calls that all go to the instance registered
 * in Awake. Show forces the header and footer out, turns the interface camera on, fades the dim
 * sprite to 0.85 and switches to the gameplay main-menu view. Hide fades the sprite out, and only
 * then runs the stored hide action and restores the camera, overlay and background. PromptDiamond
 * stores a follow-up action and opens payment with _PurchaseCancel as both callbacks; that leads
 * to AfterDiamond, which fades out and then runs the action.
 */
using UnityEngine;

public class GameMenuLayer : MonoBehaviour {

	System.Action _hideAction;
	System.Action _afterDiamondAction;

	bool _available;
	static GameMenuLayer _instance;
	public tk2dSprite overlay_Sprite;

	public static bool available {
		get { return _instance._available; }
	}

	public void Awake() {
		_instance = this;
		overlay_Sprite.renderer.enabled = false;
	}

	public static void Show (System.Action hideAction)
	{
		_instance._available = true;
		_instance._Show(hideAction);
	}

	public static void Hide ()
	{
		_instance._available = false;
		_instance._Hide();
	}

	void _Show(System.Action hideAction) {
		_hideAction = hideAction;
		MenuLayer.ForceOutUI();
		MenuLayer.DisableMenuBackground ();
		MenuLayer.SetCamera (true);
		MenuLayer.Overlay (false);
		_EnableOverlay();
		ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
	}
	void _Hide() {
		_DisableOverlay(() => {
			if (_hideAction != null) {
				_hideAction ();
			}
			MenuLayer.SetCamera (false);
			MenuLayer.Overlay (true);
			MenuLayer.EnableMenuBackground ();
		});
	}

	/// <summary>
	/// The fade starts from the sprite's current alpha, so interrupting a fade-out continues from
	/// where it stands. The renderer is switched on at the first update.
	/// </summary>
	void _EnableOverlay(System.Action onComplete = null) {
		iTween.ValueTo(overlay_Sprite.gameObject, iTween.Hash(
			"from", overlay_Sprite.color.a,
			"to", .85f,
			"time", .2f,
			"onupdate", (System.Action<object>) ((newVal) => {
				overlay_Sprite.renderer.enabled = true;
				overlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}),
			"oncomplete", (System.Action<object>) ((newVal) => {
				if (onComplete != null) {
					onComplete();
				}
			})
		));
	}
	void _DisableOverlay(System.Action onComplete = null) {
		iTween.ValueTo(overlay_Sprite.gameObject, iTween.Hash(
			"from", overlay_Sprite.color.a,
			"to", 0f,
			"time", .2f,
			"onupdate", (System.Action<object>) ((newVal) => {
				overlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}),
			"oncomplete", (System.Action<object>) ((newVal) => {
				overlay_Sprite.renderer.enabled = false;
				if (onComplete != null) {
					onComplete();
				}
			})
		));
	}

	public static void PromptDiamond(System.Action action) {
		_instance._afterDiamondAction = action;
		Payment.Pay(ViewIndex.OVERLAY_GAMEPLAY_DIAMOND_MENU, _PurchaseCancel, _PurchaseCancel);
	}
	public static void AfterDiamond(bool isPurchaseCompleted) {
		_instance._DisableOverlay(() => {
			_instance._afterDiamondAction();
		});
	}

	static void _PurchaseFail(string errorMessage) {
		DialogBuilder builder = new DialogBuilder();
		builder.SetMessage(errorMessage);
		builder.AddButton(Locale.t("LABEL_OK"), _PurchaseCancel, false);
		builder.Show();
	}
	static void _PurchaseCancel() {
		AfterDiamond(false);
	}
}
