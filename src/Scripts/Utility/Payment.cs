/*
 * Wraps the Game purchase calls with UI. Pay with a purchase option runs the purchase and sends
 * failures, by response code, to preset dialogs or a re-login dialog. Pay with a view index first
 * fetches the product list and then switches to that view. Every failure dialog receives onBack as
 * its fail action.
 */
using System;
using UnityEngine;


public class Payment {

	public static void Pay (PurchaseOption option, Action onSuccess, Action onBack) {
		Game.Purchase(
			option,
			() => {_PurcahseComplete(option.diamonds, onSuccess);},
			onBack,
			(int respondCode) => { _PurchaseFail(onBack, respondCode);}
		);
	}
	
	public static void Pay(ViewIndex viewIndex, Action onSuccess, Action onBack) {
		GetProductList(
			()=> {
				if(viewIndex == ViewIndex.SHOP_DIAMOND_MENU) {
					ViewController.SwitchView(viewIndex, null);
				} else {
					ViewController.SwitchView(viewIndex, null);	
				}
			},
			onBack
		);
	}

	private static void _PurcahseComplete(int diamondCount, Action onSuccess) {
		onSuccess();
	}

	private static void _PurchaseFail(Action onFail, int respondCode) {
		// 14 and 15 are receipt problems. 1004, 1005, 2000 and 2001 show LABEL_TC_40 and go back.
		// 1000, 1002 and 2004 show LABEL_143, ask for Tencent re-login and go back. Any other
		// code, including 1001, 1003, 2002 and 2003, gets the generic failure dialog.
		switch(respondCode) {
			case 14: {
				PresetDialog.Create.Payment_Failed_Receipt_Invalid(onFail);
				break;
			}
			case 15: {
				PresetDialog.Create.Payment_Failed_Receipt_Validation_Pending(onFail);
				break;
			}
			case 1001:
			case 1003:
			case 2002:
			case 2003: {
				PresetDialog.Create.Payment_Failed(onFail);
				break;
			}
			case 1004:
			case 1005:
			case 2000:
			case 2001:
			{
				DialogBuilder db = new DialogBuilder();
				db.SetMessage(Locale.t("LABEL_TC_40"));
				db.AddButton(
					Locale.t("LABEL_OK"),
					()=> {
                        ViewController.SwitchView(onFail);
					},
					false,
					true,
					500,
					false
				);
				db.Show();
				break;
			}
			case 1000:
			case 1002:
			case 2004:
			{
				DialogBuilder db = new DialogBuilder();
				db.SetMessage(Locale.t("LABEL_143"));
				db.AddButton(
					Locale.t("LABEL_OK"),
                    () => {
                        // Only qq and wechat logins start a Tencent re-login with STATE_PURCHASE;
                        // any other type skips straight to the view switch.
                        if (Game.runtimeData.userJson.user.loginType == "qq")
                        {
                            TencentManager.GetInstance().TC_Login(TencentManager.TC_LoginType.QQ, TencentManager.STATE_PURCHASE);
                        }
                        else if (Game.runtimeData.userJson.user.loginType == "wechat")
                        {
                            TencentManager.GetInstance().TC_Login(TencentManager.TC_LoginType.WeChat, TencentManager.STATE_PURCHASE);
                        }
                        ViewController.SwitchView(onFail);
                    },
					false,
					true,
					500,
					false
				);
				db.Show();
				break;
			}
			default: {
				PresetDialog.Create.Payment_Failed(onFail);
				break;
			}
		}
	}

	private static void _GetProductListFail(Action onFail) {
		PresetDialog.Create.Payment_Get_Product_List_Failed(onFail);
	}

	private static void _PaymentNotAvailable(Action onFail) {
		PresetDialog.Create.Payment_Not_Available(onFail);
	}

	/// <summary>
	/// The first callback runs on success, the second when the product list fails, and the third
	/// when payment is not available.
	/// </summary>
	private static void GetProductList(Action onSuccess, Action onFail) {
		Game.GetPurchaseOptions(
			onSuccess,
			() => {_GetProductListFail(onFail);},
			() => {_PaymentNotAvailable(onFail);}
		);
	}

	/// <summary>
	/// Hashes the timestamp placed before the uid, followed by iv, with MD5.
	/// </summary>
	private static string GetHash(string uid, string timestamp) {
		string iv = string.Empty;
		return Encryption.MD5 (timestamp+uid+iv); 
	}
}
