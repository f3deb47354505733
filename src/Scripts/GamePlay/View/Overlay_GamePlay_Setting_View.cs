/*
 * In-battle settings screen. Setup creates a settings dialog from the global prefab under this
 * view at a fixed local position, and entering or exiting animates the title dialog and the
 * settings dialog together. Both OK and back return to the in-battle main menu.
 */
using UnityEngine;
using TOS;


public class Overlay_GamePlay_Setting_View : View {
	#region implemented abstract members of View
	public override void Setup(ViewData data = null) {
		base.Setup(data);
		_rightBtnName = Locale.t("LABEL_OK");
		_optionDialog = (Object.Instantiate(Core.globalPrefab.SettingDialog) as GameObject).GetComponent<OptionDialog_Prefab>();
		_optionDialog.transform.parent = transform;
		
		_optionDialog.transform.localPosition = new Vector3(320, -470, 50);
		_optionDialog.Setup();
	}
	public override void RightPressed() {
		BackPressed();
		base.RightPressed();
	}

	public override void BackPressed() {
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
		base.BackPressed();
	}

	/// <summary>
	/// Returns the settings dialog's duration and discards the value from base.OnEnter.
	/// </summary>
	public override float OnEnter() {
		base.OnEnter();
		titleDialog_CO.OnEnter();
		return _optionDialog.OnEnter();
	}

	public override float OnExit() {
		base.OnExit();
		titleDialog_CO.OnExit();
		return _optionDialog.OnExit();
	}

	public override void OnExitDidFinish() {
		base.OnExitDidFinish();
	}
	#endregion

	public GameObject optionDialog_GO;
	OptionDialog_Prefab _optionDialog;
	public ContainerObject titleDialog_CO;
}
