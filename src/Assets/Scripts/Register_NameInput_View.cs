/*
 * Lets the player choose a display name before partner selection. On the first entry it fills the
 * name from the profile nickname, or from a random localized monster name when that is empty, and
 * then opens the keyboard. After that, getRegState is NONE, so later entries skip the lookup.
 * Every text source goes through updateTM before it is shown, and Confirm stores the shown name
 * and moves on to partner selection.
 */
using UnityEngine;
using TOS;
using System;
using TextMeshUnity = UnityEngine.TextMesh;

public class Register_NameInput_View : View
{
	public enum RegisterState
	{
		NONE,
		GET_DEFAULT_NAME
	}
	
	public const int MAXLENGTH = 8;
	public const int TC_NAME_MAXLENGTH = 117;
	
	public string str = string.Empty;
	private TouchScreenKeyboard keyboard;

	public RegisterState getRegState = RegisterState.GET_DEFAULT_NAME;

	public TextMeshUnity name_TM;
	public Button textField;
	public SingleButton_Prefab btn_OK;
	public SingleButton_Prefab btn_Change;
	public Button wholeScreen;

	public ContainerObject onlyTitleBar;
	public TextMeshUnity onlyTitle_TM;

	public ContainerObject container;
	public TextMeshUnity dialogTitle_TM;

	public GameObject p_Button;
	public SingleButton_Prefab onlyBackBtn;

	public override void Setup (ViewData data = null)
	{
		base.Setup(data);

		textField.onTap += _OpenKeyboard;
		textField.onTap += delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		};
		
		btn_OK.SetUp(Locale.t("LABEL_OK"));
		btn_OK.onTap += Confirm;
		btn_OK.onTap += delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		};
		
		btn_Change.SetUp(Locale.t("LABEL_TC_23"));
		btn_Change.onTap += delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			RandomName();
		};

		wholeScreen.gameObject.SetActive(false);
		wholeScreen.transform.localPosition = new Vector3(
			wholeScreen.transform.localPosition.x,
			wholeScreen.transform.localPosition.y,
			-1500f);
	}

	private void Update()
	{
		// Unlike the e-mail view, text is copied only once the keyboard reports done.
		if (keyboard != null && keyboard.done)
		{
			str = keyboard.text;
			updateTM();
			_CloseKeyboard();
		}
	}
	
	public void updateTM()
	{
		// Newlines are removed, the ends trimmed and the result passed through
		// MStringFilter.filterEmoji. For example, " Ann\n" becomes "Ann".
		if (str.Contains("\n"))
		{
			str = str.Replace("\n", string.Empty);
		}
		
		str = str.Trim();
		str = MStringFilter.filterEmoji(str);
		if (name_TM != null)
		{
			// The header's TextContent cuts the shown text to Core.Config.nameLength, while str
			// keeps the full cleaned string.
			name_TM.text = MenuLayer.GetHeader().name_TM.GetComponent<TextContent>().GetStringWithinLength(str, Core.Config.nameLength);
		}
	}
	
	private void _OpenKeyboard()
	{
		// The keyboard is prefilled with the shown name, or with str when nothing is shown.
		keyboard = TouchScreenKeyboard.Open(name_TM.text.Equals(string.Empty) ? str : name_TM.text);
	}
	
	private void _CloseKeyboard()
	{
		if (keyboard != null)
		{
			keyboard.active = false;
			keyboard = null;
		}
	}

	public void Confirm()
	{
        if (name_TM.text.Length == 0)
        {
            new DialogBuilder(Locale.t("DIALOG_2")).Show();
        }
        else
        {
			DialogBuilder dialog = new DialogBuilder();
			dialog.SetTitle(Locale.t("DIALOG_53"));
			dialog.AddButton(Locale.t("LABEL_OK"), () => {
				Game.runtimeData.registerName = name_TM.text;

				ViewController.SwitchView(ViewIndex.REGISTER_PARTNERSELECTION);
			});
			dialog.AddButton(Locale.t("LABEL_CANCEL"));
			dialog.Show();

            _CloseKeyboard();
        }
	}

	public string RandomName()
	{
		// The file time is cast to int, which keeps only its low 32 bits, and used as the seed.
		UnityEngine.Random.seed = (int)DateTime.Now.ToFileTimeUtc();
		
		// The integer overload of Range excludes the upper bound, so msgId runs from 1 to 117.
		int msgId = UnityEngine.Random.Range(1, 118);
		
		str = Locale.t("MONSTER_" + msgId);
		updateTM ();
		
		return str;
	}

	public override void WillEnter ()
	{
		ResetNameField();

		// The social name from runtime data replaces whatever was shown before, after it has been
		// cleaned by updateTM.
		str = Game.runtimeData.registrationSocialName;
		updateTM ();

		base.WillEnter ();
	}
	
	public override float OnEnter ()
	{
		base.OnEnter ();

		onlyTitleBar.OnEnter();
		container.OnEnter(0.25f * 0.1f);

		return 0.25f;
	}

	public override void OnEnterDidFinish ()
	{
		if (getRegState == RegisterState.GET_DEFAULT_NAME)
		{
			TencentPlatformAPI.GetTencentProfile(profile => 
			{
				if(!string.IsNullOrEmpty(profile.nickName))
				{
					str = profile.nickName;
				}
				else	
				{
					str = RandomName();
				}
				
				getRegState = RegisterState.NONE;
				updateTM();
				
				_OpenKeyboard();
			});
		}
		else
		{
			_OpenKeyboard();
		}

		base.OnEnterDidFinish ();
	}
	
	public override float OnExit()
	{
		base.OnExit();

		onlyTitleBar.OnExit();
		container.OnExit(0.25f * 0.1f);
		
		return 0.25f;
	}
	
	/// <summary>
	/// Back does nothing on this screen.
	/// </summary>
	public override void BackPressed()
	{
	}

	public void ResetNameField()
	{
		str = string.Empty;
		name_TM.text = str;
	}

	public override void SetupTutorial ()
	{
		var step = TutorialController.currentStep;

		switch(step)
		{
		case TutorialController.Step.PHASE2_REGISTER:
			break;
		}
	}
}
