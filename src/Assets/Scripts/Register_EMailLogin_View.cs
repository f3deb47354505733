/*
 * Collects an e-mail address and password through the on-screen keyboard, checks them, and starts
 * the e-mail login flow. The two field buttons set isEMail and open a keyboard, and Update copies
 * its text into the chosen field every frame until the keyboard reports done. Confirm checks both
 * fields and, once the user agrees in a dialog, stores the credentials in Game.runtimeData and
 * calls SocialAuthSuccess. That method switches to the name-input view with a loader callback that
 * requests a binding key and checks whether the account exists.
 */
using UnityEngine;
using TOS;
using System;
using TextMeshUnity = UnityEngine.TextMesh;

public class Register_EMailLogin_View : View
{
	public const int MAXLENGTH = 8;

	public string str = string.Empty;
	protected TouchScreenKeyboard keyboard;

	public ContainerObject onlyTitleBar;
	public TextMeshUnity onlyTitle_TM;

	public TextContent eMail_TC;
	public Button eMail_btn;

	public TextContent pwd_TC;
	public Button pwd_btn;

	public bool isEMail = true;

	public SingleButton_Prefab btn_OK;
	public Button wholeScreen;

	public ContainerObject container;
	public TextMeshUnity dialogTitle_TM;

	public GameObject p_Button;
	public SingleButton_Prefab onlyBackBtn;

	/// <summary>
	/// The target of keyboard text. Both open methods set isEMail, so this follows whichever
	/// field's keyboard was opened last.
	/// </summary>
	public TextContent usingTC
	{
		get 
		{
			return isEMail ? eMail_TC : pwd_TC;
		}
	}

	public override void Setup (ViewData data = null)
	{
		base.Setup(data);

		// The back button is built from p_Button only when none is assigned, and is placed 740
		// units below the view's origin.
		if (onlyBackBtn == null)
		{
			GameObject g_backBtn = Instantiate(p_Button) as GameObject;
			g_backBtn.transform.parent = transform;
			g_backBtn.transform.localPosition = new Vector3(0, -740f, 0f);
			
			onlyBackBtn = g_backBtn.GetComponent<SingleButton_Prefab>();
		}
		onlyBackBtn.SetUp(Locale.t("LABEL_CANCEL"));
		onlyBackBtn.onTap += () => 
		{
			BackPressed();
		};

		eMail_btn.onTap += _OpenKeyboard_EMail;
		eMail_btn.onTap += delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		};
		
		pwd_btn.onTap += _OpenKeyboard_PWD;
		pwd_btn.onTap += delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		};

		btn_OK.SetUp(Locale.t("LABEL_OK"));
		btn_OK.onTap += Confirm;
		btn_OK.onTap += delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		};

		wholeScreen.gameObject.SetActive(false);
		wholeScreen.transform.localPosition = new Vector3(
			wholeScreen.transform.localPosition.x,
			wholeScreen.transform.localPosition.y,
			-1500f);
	}

	private void Update()
	{
		if (keyboard != null)
		{
			// This runs every frame while a keyboard is open, so the field shows text as it is
			// typed, not only when input is done.
			str = keyboard.text;
			if (str.Length > 0)
			{
				updateTM();
			}
			else
			{
				usingTC.Text = string.Empty;
			}
			
			if (keyboard.done)
			{
				_CloseKeyboard();
			}
		}
	}

	public void updateTM()
	{
		// Lowercases whichever field is active, so the password field also receives lowercased
		// text.
		str = str.ToLower();

		usingTC.Text = str;
	}

	protected void _OpenKeyboard_EMail()
	{
		isEMail = true;
		// The last three arguments turn off autocorrection, multiline input and secure entry for
		// the address.
		keyboard = TouchScreenKeyboard.Open(eMail_TC.Text.Equals(string.Empty) ? string.Empty : eMail_TC.Text, TouchScreenKeyboardType.EmailAddress, false, false, false);
	}

	protected void _OpenKeyboard_PWD()
	{
		isEMail = false;
		// Unlike the address keyboard, this one passes true for secure entry.
		keyboard = TouchScreenKeyboard.Open(pwd_TC.Text.Equals(string.Empty) ? string.Empty : pwd_TC.Text, TouchScreenKeyboardType.Default, false, false, true);
	}

	protected void _CloseKeyboard()
	{
		if (keyboard != null)
		{
			// Deactivating the keyboard before dropping the reference closes it, and with a null
			// reference Update stops copying text.
			keyboard.active = false;
			keyboard = null;
		}
	}

	public virtual void Confirm()
	{
        // Checks run in order and only the first failure shows a dialog: empty address, invalid
        // address, empty password, then a password shorter than
        // Core.Config.MIN_EMAIL_PASSWORD_LENGTH, whose value fills the @num placeholder.
        if (string.IsNullOrEmpty(eMail_TC.Text)) 
		{
			new DialogBuilder(Locale.t("DIALOG_289")).Show();
		}
		else if (!Common.ValidateEmailAddress(eMail_TC.Text))
		{
			new DialogBuilder(Locale.t("DIALOG_290")).Show();
		}
		else if (pwd_TC.Text.Length == 0)
		{
			new DialogBuilder(Locale.t("DIALOG_291")).Show();
		}
		else if (pwd_TC.Text.Length < Core.Config.MIN_EMAIL_PASSWORD_LENGTH)
		{
			new DialogBuilder(Locale.t("DIALOG_292", "@num", Core.Config.MIN_EMAIL_PASSWORD_LENGTH)).Show();
		}
        else
        {
			DialogBuilder dialog = new DialogBuilder();
			dialog.SetTitle(Locale.t("DIALOG_288", "@email", eMail_TC.Text));
			// Only the OK button continues. The address becomes the social UID and the password
			// the social token.
			dialog.AddButton(Locale.t("LABEL_OK"), () => {
				Watchdog.Log("EMail: " + eMail_TC.Text);

				Game.runtimeData.registrationType = "email";
				Game.runtimeData.registrationSocialUID = eMail_TC.Text;
				Game.runtimeData.registrationSocialToken = pwd_TC.Text;

				SocialAuthSuccess();
			});
			dialog.AddButton(Locale.t("LABEL_CANCEL"));
			dialog.Show();

            _CloseKeyboard();
        }
	}

	public override float OnEnter ()
	{
		base.OnEnter ();
		// Both fields are cleared on every entry, so earlier input is never shown again.
		ResetNameField ();

		if (onlyTitleBar != null)
		{
			onlyTitleBar.OnEnter();
		}

		if (container != null)
		{
			container.OnEnter(0.25f * 0.1f);
		}
		
		return 0.25f;
	}
	
	public override float OnExit()
	{
		base.OnExit();
		
		if (onlyTitleBar != null)
		{
			onlyTitleBar.OnExit();
		}
		
		if (container != null)
		{
			container.OnExit(0.25f * 0.1f);
		}
		
		return 0.25f;
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.REGISTER_TYPESELECTION);
	}

	public void ResetNameField()
	{
		str = string.Empty;
		eMail_TC.Text = str;
		pwd_TC.Text = str;
	}

	private void SocialAuthSuccess()
	{
		// Passed along with the switch to the name-input view. It first reports the network step
		// complete, then requests a binding key using the stored UID, token and secret.
		Action CB_Load = () => {
			Game.NetworkCompleted(null);
			
			Game.RequestBindingKey(Game.runtimeData.registrationType, (uniqueKey) => 
			{
				Game.CheckExists(uniqueKey, () => 
				{
					// For an existing account, confirming the dialog switches view, starts
					// patching, and logs in once patching calls back.
					PresetDialog.Create.Social_Login_Account_Exists(() =>
					{
						ViewController.SwitchView(() => 
						{
							ResourcesManager.PatchManager.Start(() => 
							{
								Game.Login(() => 
								{
									// Both branches end on the world map. The tutorial branch logs
									// any exception from the view switch instead of letting it
									// propagate.
									if(Game.tutorialMode)
									{
										try {
											ViewController.SwitchView(() => 
											{
												MenuLayer.OnEnterUI(() =>
												{
													ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
												});
											});
										}
										catch (Exception ex) {
											Watchdog.Log("Step not found\n" + ex + "\n" + ex.StackTrace);
										}
									} else {
										Core.ShowAnnouncemnetAndMessage(() => 
										{
											MenuLayer.OnEnterUI(() =>
											{
												ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
											});
										});
									}

								});
							});	
							// Runs right after PatchManager.Start is called and does not wait for
							// its callback.
							ResourcesManager.DLCManager.CheckForUpdates();
						});
					});
				}, (userInfo, previousUniqueKey) =>
				{
				}, () => 
				{
					// This outcome only clears the waiting flag and switches no view.
					ViewController.waiting = false;
				}, () => 
				{
					PresetDialog.Create.EMail_Login_Failed(() => 
					{
						ViewController.SwitchView(ViewIndex.REGISTER_EMAIL);
					}).Show();
				});
			}, 
			() => 
			{
				PresetDialog.Create.EMail_Login_Failed(() => 
				{
					ViewController.SwitchView(ViewIndex.REGISTER_EMAIL);
				}).Show();
			}, 
			() => 
			{
				// The last failure callback of the key request shows a message whose OK button
				// also returns to the e-mail view.
				DialogBuilder dialog = new DialogBuilder();
				dialog.SetMessage(Locale.t("DIALOG_224"));
				dialog.AddButton(Locale.t("LABEL_OK"), () => {
					ViewController.SwitchView(ViewIndex.REGISTER_EMAIL);
				});
				dialog.Show();
			},
			Game.runtimeData.registrationSocialUID,
			Game.runtimeData.registrationSocialToken,
			Game.runtimeData.registrationSocialSecret,
			string.Empty);
		};

		ViewController.SwitchView(ViewIndex.REGISTER_NAMEINPUT, CB_Load);
	}
}
