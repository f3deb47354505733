/*
 * Builds each preset dialog from localized strings, mostly through two private helpers: _Ok adds a
 * single OK button, and _OkCancel adds a Cancel button after it. The callbacks that callers pass
 * in are handed to the builder's buttons as they are, and several presets pass null. Costs and
 * counts are read from Game.runtimeData when the dialog is built, not when a button is tapped.
 * Callbacks made here, such as the stamina recovery flow, can chain into other presets or start
 * sign-in and recovery requests.
 */
using System;
using System.Collections;
using UnityEngine;

// The game's ready-made dialogs: PresetDialog.Create.X(...). Those the callers show themselves are returned
// unshown; the others show at once.
public class PresetDialog
{
	/// <summary>
	/// A field-free shared instance, so every preset is reached as PresetDialog.Create.Name(...).
	/// </summary>
	public static readonly PresetDialog Create = new PresetDialog();

	// Keeps a menu option from being tapped twice while its request runs
	public static IEnumerator tempDisableButton(ScrollMenuOption option)
	{
		// The body runs only when the returned iterator is driven, for example by StartCoroutine;
		// calling the method alone changes nothing.
		option.enable = false;
		// WaitForSeconds counts scaled time, so while Time.timeScale is 0 the option stays
		// disabled.
		yield return new WaitForSeconds(1f);
		option.enable = true;
	}

	/// <summary>
	/// The base of most presets: buttons appear in the order they are added, and onOk may be null.
	/// </summary>
	static DialogBuilder _Ok(string title, string message, Action onOk)
	{
		return new DialogBuilder(title, message).AddButton(Locale.t("LABEL_OK"), onOk);
	}

	static DialogBuilder _OkCancel(string title, string message, Action onOk, Action onCancel)
	{
		// Cancel is added after OK, so it comes second in the button order.
		return _Ok(title, message, onOk).AddButton(Locale.t("LABEL_CANCEL"), onCancel);
	}

	#region Network
	public DialogBuilder Network_Loading()
	{
		// No button is added, so nothing in this dialog lets the player close it.
		return new DialogBuilder(Locale.t("DIALOG_NETWORK_LOADING")).AddLoadingImage();
	}

	public DialogBuilder Network_Failed(Action onRetry)
	{
		// Retry is the only button, so the player can't dismiss the failure without retrying.
		return new DialogBuilder(Locale.t("DIALOG_NETWORK_FAILED")).AddButton(Locale.t("LABEL_RETRY"), onRetry);
	}

	public DialogBuilder Network_Unavailable(Action onRetry)
	{
		return new DialogBuilder(Locale.t("DIALOG_NETWORK_UNAVAILABLE")).AddButton(Locale.t("LABEL_RETRY"), onRetry);
	}

	// A tip to read while loading; Game.SetHintsButton puts a button in place of its loading image
	public DialogBuilder Game_Hints()
	{
		// Random.Range with ints excludes its upper bound, so the +1 keeps the last tip reachable;
		// for example, MAX_TIPS_INDEX 20 picks TIPS_1 to TIPS_20.
		return new DialogBuilder(Locale.t("DIALOG_153"), Locale.t("TIPS_" + UnityEngine.Random.Range(1, Core.Config.MAX_TIPS_INDEX + 1))).AddLoadingImage();
	}

	public DialogBuilder Please_Retry_Later()
	{
		return _Ok(Locale.t("DIALOG_PLEASE_RETRY_LATER"), null, null);
	}
	#endregion

	#region Login and binding
	public void Login_Current_Session_Exists(Action onContinue)
	{
		_Ok(Locale.t("DIALOG_LOGIN_SESSION_EXISTS"), null, onContinue).Show();
	}

	public void Social_Login_Account_Exists(Action onLogin)
	{
		// Only Cancel resets ViewController.waiting to false; OK runs onLogin and leaves the flag
		// unchanged.
		_OkCancel(Locale.t("DIALOG_312"), Locale.t("DIALOG_313"), onLogin, () => { ViewController.waiting = false; }).Show();
	}

	public DialogBuilder Social_Login_Failed()
	{
		return _Ok(Locale.t("DIALOG_63"), Locale.t("DIALOG_64"), null);
	}

	public DialogBuilder EMail_Login_Failed(Action onOk)
	{
		return _Ok(Locale.t("DIALOG_EMAIL_LOGIN_FAILED"), null, onOk);
	}

	public DialogBuilder Social_Binding_Warning(Action onBind)
	{
		return _OkCancel(Locale.t("DIALOG_SOCIAL_BINDING_WARNING"), null, onBind, null);
	}

	public DialogBuilder Social_Binding_Success(Action onOk)
	{
		return _Ok(Locale.t("DIALOG_SOCIAL_BINDING_SUCCESS"), null, onOk);
	}

	public DialogBuilder Social_Binding_Failed()
	{
		return _Ok(Locale.t("DIALOG_SOCIAL_BINDING_FAILED"), null, null);
	}

	public void TencentLoginError(Action onOk)
	{
		_Ok(Locale.t("DIALOG_TENCENT_LOGIN_ERROR"), null, onOk).Show();
	}

	public void TencentSystemError(Action onOk, string errorDesc)
	{
		// errorDesc is shown as the message exactly as given, without going through Locale.t.
		_Ok(Locale.t("DIALOG_TENCENT_SYSTEM_ERROR"), errorDesc, onOk).Show();
	}

	// The sign-in is being refreshed before the step can go on; OK goes back to the given view
	public void TencentNotAuthorize(ViewIndex backView)
	{
		// The lambda captures backView, so the view switch happens only when OK is tapped.
		_Ok(Locale.t("DIALOG_TENCENT_NOT_AUTHORIZE"), null, () => { ViewController.SwitchView(backView); }).Show();
	}

	public void TencentPaymentNotSync(int pendingDiamond, Action onOk)
	{
		// Locale.t puts pendingDiamond in place of the "@num" placeholder in the title.
		_Ok(Locale.t("DIALOG_TENCENT_PAYMENT_NOT_SYNC", "@num", pendingDiamond), null, onOk).Show();
	}
	#endregion

	#region Payment
	public void Payment_Failed(Action onOk)
	{
		_Ok(Locale.t("DIALOG_PAYMENT_FAILED"), null, onOk).Show();
	}

	public void Payment_Failed_Receipt_Invalid(Action onOk)
	{
		// These receipt presets share the payment-failed title and differ only in their message.
		_Ok(Locale.t("DIALOG_PAYMENT_FAILED"), Locale.t("DIALOG_PAYMENT_RECEIPT_INVALID"), onOk).Show();
	}

	public void Payment_Failed_Receipt_Validation_Pending(Action onOk)
	{
		_Ok(Locale.t("DIALOG_PAYMENT_FAILED"), Locale.t("DIALOG_PAYMENT_RECEIPT_PENDING"), onOk).Show();
	}

	public void Payment_Get_Product_List_Failed(Action onOk)
	{
		_Ok(Locale.t("DIALOG_PAYMENT_PRODUCT_LIST_FAILED"), null, onOk).Show();
	}

	public void Payment_Not_Available(Action onOk)
	{
		_Ok(Locale.t("DIALOG_PAYMENT_NOT_AVAILABLE"), null, onOk).Show();
	}
	#endregion

	#region Shop
	public DialogBuilder Shop_Stamina_Full(Action onOk)
	{
		return _Ok(Locale.t("DIALOG_STAMINA_FULL"), null, onOk);
	}

	public DialogBuilder Stamina_Full()
	{
		// The same dialog as Shop_Stamina_Full, but with no OK callback.
		return Shop_Stamina_Full(null);
	}

	public DialogBuilder Shop_Recovery_Stamina_Confrim(GameObject icon, Action onConfirm)
	{
		return _OkCancel(Locale.t("MENU_8"), Locale.t("DIALOG_SHOP_RECOVER_STAMINA", "@num", Game.runtimeData.userDiamondConsume.staminaRestore), onConfirm, null).AddSubView(icon);
	}

	public DialogBuilder Shop_Extend_Box_Confrim(GameObject icon, Action<int> onConfirm)
	{
		// The size is read once and captured, so onConfirm gets the same number the text showed
		// even if runtime data changes before the tap.
		int extendNum = Game.runtimeData.InventoryExtendSize;
		return _OkCancel(Locale.t("MENU_7"), Locale.t("DIALOG_SHOP_EXTEND_BOX", "@num1", Game.runtimeData.userDiamondConsume.boxExtend, "@num2", extendNum),
			() => { onConfirm(extendNum); }, null).AddSubView(icon);
	}

	public DialogBuilder Shop_Extend_Friends_Confrim(GameObject icon, Action onConfirm)
	{
		return _OkCancel(Locale.t("MENU_11"), Locale.t("DIALOG_SHOP_EXTEND_FRIENDS", "@num", Game.runtimeData.userDiamondConsume.friendExtend), onConfirm, null).AddSubView(icon);
	}

	public DialogBuilder Shop_Extend_Maximum(Action onOk)
	{
		return _Ok(Locale.t("DIALOG_SHOP_EXTEND_MAXIMUM"), null, onOk);
	}

	public void User_Not_Enough_Diamond()
	{
		_Ok(Locale.t("DIALOG_NOT_ENOUGH_DIAMOND"), null, null).Show();
	}

	public void User_Not_Enough_Max_Stamina(Action onOk = null)
	{
		// onOk defaults to null, so tapping OK only closes the dialog.
		_Ok(Locale.t("DIALOG_74"), null, onOk).Show();
	}

	// Offers to restore the stamina with diamonds, as the shop does: onRecovered when done, onFail when declined or short of diamonds
	public void User_Not_Enough_Stamina(ViewIndex backView, Action onRecovered, Action onFail)
	{
		_OkCancel(Locale.t("DIALOG_NOT_ENOUGH_STAMINA"), Locale.t("DIALOG_SHOP_RECOVER_STAMINA", "@num", Game.runtimeData.userDiamondConsume.staminaRestore), () => {
			// A null result means the sign-in is not ready; any other result carries the data
			// needed to pay for the recovery.
			TencentLoginData data = TencentManager.GetInstance().RequestSyncData(onRecovered, onFail, TencentManager.STATE_RECOVER_STAMINA);
			if (data != null)
			{
				// On failure, onFail is wrapped in a new DiamondRequire instead of being called
				// directly.
				Game.RecoverStamina(onRecovered, () => { new DiamondRequire(onFail); }, true, data);
			}
			else
			{
				// The not-authorized dialog is shown first and the token refresh starts after it,
				// tagged with the same recover-stamina state.
				TencentNotAuthorize(backView);
				TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_RECOVER_STAMINA);
			}
		}, onFail).AddSubView(MenuIcon.Create(MenuIcon.IconType.STAMINA).gameObject).Show();
	}
	#endregion

	#region World map and game play
	public void Scroll_Menu_Item(GameObject item, string title, string message, Action onOk, Action onCancel)
	{
		_OkCancel(title, message, onOk, onCancel).AddSubView(item).Show();
	}

	public void SuggestLevelEnterPreEnter(int suggestLevel, Action onEnter, Action onCancel)
	{
		_OkCancel(Locale.t("DIALOG_SUGGEST_LEVEL", "@num", suggestLevel), null, onEnter, onCancel).Show();
	}

	public void DiamondRequireFloorPreEnter(int diamonds, Action onEnter, Action onCancel)
	{
		_OkCancel(Locale.t("DIALOG_FLOOR_DIAMOND_REQUIRE", "@num", diamonds), null, onEnter, onCancel).Show();
	}

	public void FloorEnterRemainCountNotEnough()
	{
		_Ok(Locale.t("DIALOG_FLOOR_REMAIN_COUNT"), null, null).Show();
	}

	public DialogBuilder PlayConfirm_Out_Of_Team_Cost(Action onOk)
	{
		return _Ok(Locale.t("DIALOG_67"), null, onOk);
	}

	public DialogBuilder GamePlay_Ask_For_Retry(int diamond, Action onRetry, Action onQuit)
	{
		// The next retry cost fills "@num1" and the passed diamond count fills "@num2"; Retry
		// comes before Quit.
		return new DialogBuilder(Locale.t("DIALOG_GAMEPLAY_RETRY"), Locale.t("DIALOG_GAMEPLAY_RETRY_COST", "@num1", Game.runtimeData.userDiamondConsume.nextRetryCost, "@num2", diamond))
			.AddButton(Locale.t("LABEL_RETRY"), onRetry).AddButton(Locale.t("LABEL_QUIT"), onQuit);
	}

	public DialogBuilder GamePlay_Ask_For_Purchase(Action onPurchase, Action onCancel)
	{
		return _OkCancel(Locale.t("DIALOG_80"), null, onPurchase, onCancel);
	}

	public DialogBuilder GamePlay_Ask_For_Quit_Confirmation(Action onQuit, Action onCancel)
	{
		return _OkCancel(Locale.t("DIALOG_GAMEPLAY_QUIT"), null, onQuit, onCancel);
	}

	public DialogBuilder GamePlay_No_Retry_Floor_Failed(Action onOk)
	{
		return _Ok(Locale.t("DIALOG_GAMEPLAY_FAILED"), Locale.t("DIALOG_GAMEPLAY_NO_RETRY"), onOk);
	}

	public DialogBuilder GamePlay_Unlimited_Floor_Failed(int wave, Action onOk)
	{
		return _Ok(Locale.t("DIALOG_GAMEPLAY_FAILED"), Locale.t("DIALOG_GAMEPLAY_WAVE_REACHED", "@num", wave), onOk);
	}
	#endregion

	#region Messages and others
	public DialogBuilder Core_Daily_Update(Action onOk)
	{
		return _Ok(Locale.t("DIALOG_DAILY_UPDATE"), null, onOk);
	}

	public void ShowCustomStageMessage(string message, Action onOk)
	{
		// With no message, onOk runs at once and no dialog appears, so onOk must not be null.
		if (string.IsNullOrEmpty(message))
		{
			onOk();
			return;
		}
		// The message goes through Common.ReplaceMessage before it reaches the scroll text.
		new DialogBuilder(Locale.t("DIALOG_152")).SetScrollText(Common.ReplaceMessage(message), true).AddButton(Locale.t("LABEL_OK"), onOk).Show();
	}

	public void ShowEmergencyDialog(string message, int lastUpdated, Action onOk)
	{
		// The subtitle is the local time of lastUpdated, such as "2024-01-31 09:05"; the message
		// itself is passed to SetScrollText without ReplaceMessage.
		new DialogBuilder(Locale.t("DIALOG_EMERGENCY"), Common.getLocalDateTime(lastUpdated).ToString("yyyy-MM-dd HH:mm"))
			.SetScrollText(message, true).AddButton(Locale.t("LABEL_OK"), onOk).Show();
	}

	public DialogBuilder Leader_Board_No_Quota()
	{
		return _Ok(Locale.t("DIALOG_LEADER_BOARD_NO_QUOTA"), null, null);
	}

	public DialogBuilder Bind_Helper_Leader(Action onConfirm, Action onCancel)
	{
		// The key is chosen from the current bind state: when the helper is already bound, the
		// dialog asks to unbind it.
		return _OkCancel(Locale.t(Game.Config.isHelperBindLeader ? "DIALOG_HELPER_UNBIND_LEADER" : "DIALOG_HELPER_BIND_LEADER"), null, onConfirm, onCancel);
	}
	#endregion
}
