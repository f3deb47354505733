/*
 * Collects a dialog's parts in fields and lists. _Show then lays them out on a new PopUpDialog in
 * a fixed order, each below the last: title, message, scroll text, sub views, linear choices,
 * loading image, progress label, and finally buttons. The new dialog becomes PopUpDialog.instance,
 * and the static methods at the end act on whatever instance is current. The building methods
 * return this, so they chain before any Show call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Builds a pop-up dialog step by step (title, message, sub views, buttons) and shows it as the PopUpDialog,
// in place of the one on the screen. A tapped button closes the dialog, then calls its action.
public class DialogBuilder
{
	/// <summary>
	/// DIALOG_OFFSET is added to the dialog layer's position. Show(true) also adds OWL_OFFSET, 160
	/// lower, and ShowWithOffset adds 80 higher instead.
	/// </summary>
	static readonly Vector3 DIALOG_OFFSET = new Vector3(320f, -480f, 0f);
	static readonly Vector3 OWL_OFFSET = new Vector3(0f, -160f, 0f);

	public bool AlignCenter;
	public bool ForceBreakByWord;	// lines may break inside a word

	string _title, _message, _scrollText;
	bool _bigScrollText, _loadingImage, _progress;
	readonly List<GameObject> _subViews = new List<GameObject>();
	readonly List<PopUpDialog.Item> _linearSubViews = new List<PopUpDialog.Item>();
	readonly List<PopUpDialog.Item> _buttons = new List<PopUpDialog.Item>();

	public DialogBuilder()
	{
	}

	public DialogBuilder(string title)
	{
		_title = title;
	}

	public DialogBuilder(string title, string message)
	{
		_title = title;
		_message = message;
	}

	public string Title
	{
		get { return _title; }
		set { _title = value; }
	}

	#region Building
	public DialogBuilder SetTitle(string title)
	{
		_title = title;
		return this;
	}

	public DialogBuilder SetMessage(string message)
	{
		_message = message;
		return this;
	}

	public DialogBuilder SetScrollText(string text, bool isBig = false)
	{
		_scrollText = text;
		_bigScrollText = isBig;
		return this;
	}

	public DialogBuilder AddButton(string title, Action onTap = null, bool isLighten = false, bool closeDialog = true, float width = 500f,
		bool autoTap = false, int autoTapSeconds = 0, bool isBlocked = false, bool blockAfterTap = false,
		bool canGoBack = true, bool forceGoBack = false, bool noIcon = false)
	{
		// Buttons are laid out in the order added. The back key taps the first one with
		// forceGoBack, or else the last one with canGoBack.
		_buttons.Add(new PopUpDialog.Item {
			title = title, onTap = onTap, isLighten = isLighten, closeDialog = closeDialog, width = width,
			autoTap = autoTap, autoTapSeconds = autoTapSeconds, isBlocked = isBlocked, blockAfterTap = blockAfterTap,
			canGoBack = canGoBack, forceGoBack = forceGoBack, noIcon = noIcon
		});
		return this;
	}

	// A button that shows tappedTitle and takes no more taps once tapped
	public DialogBuilder AddOneShotButton(string title, string tappedTitle, Action onTap, bool blockAfterTap = true, bool closeDialog = false)
	{
		// Fields not set here keep Item's defaults, for example canGoBack true and width 0, which
		// leaves the button at its prefab width.
		_buttons.Add(new PopUpDialog.Item { title = title, tappedTitle = tappedTitle, onTap = onTap, blockAfterTap = blockAfterTap, closeDialog = closeDialog });
		return this;
	}

	public DialogBuilder AddSubView(GameObject view)
	{
		_subViews.Add(view);
		return this;
	}

	// One of a vertical list of choices: a tap sets Game.runtimeData.dialogLinearSubViewIndex to its place, then calls onTap
	public DialogBuilder AddLinearSubView_V(GameObject view, Action onTap, bool isSelected = false, bool tappable = true, bool isDisabled = false)
	{
		// isDisabled is stored as isBlocked, so PopUpDialog.Tap ignores taps on this choice.
		_linearSubViews.Add(new PopUpDialog.Item { view = view, onTap = onTap, isSelected = isSelected, tappable = tappable, isBlocked = isDisabled });
		return this;
	}

	public DialogBuilder AddLoadingImage()
	{
		_loadingImage = true;
		return this;
	}

	public DialogBuilder AddProgress()
	{
		_progress = true;
		return this;
	}
	#endregion

	#region Showing
	public void Show()
	{
		Show(false);
	}

	public void Show(bool withOwl)
	{
		_Show(withOwl ? OWL_OFFSET : Vector3.zero);
	}

	public Transform ShowWithOffset()
	{
		return _Show(new Vector3(0f, 80f, 0f)).transform;
	}

	PopUpDialog _Show(Vector3 offset)
	{
		if (PopUpDialog.instance != null)
			PopUpDialog.instance.Hide();
		PopUpDialog dialog = (GameObject.Instantiate(Boot_Prefab_Library.instance.Dialog) as GameObject).GetComponent<PopUpDialog>();
		PopUpDialog.instance = dialog;
		dialog.title = _title;
		// With no dialog layer, the dialog is neither parented nor offset and stays where the
		// prefab puts it.
		if (MenuLayer.dialogLayer_T != null)
		{
			dialog.transform.parent = MenuLayer.dialogLayer_T;
			dialog.transform.position = MenuLayer.dialogLayer_T.position + DIALOG_OFFSET + offset;
		}
		if (_title != null)
			dialog.Place(_Label(_title, 36, 400f).gameObject, 60f);
		if (_message != null)
			dialog.Place(_Label(_message, 28, 400f).gameObject, 80f);
		if (_scrollText != null)
			dialog.Place(_Label(_scrollText, 28, _bigScrollText ? 480f : 400f).gameObject, 200f);
		foreach (GameObject view in _subViews)
			dialog.Place(view, 120f);
		foreach (PopUpDialog.Item item in _linearSubViews)
			dialog.AddLinearSubView(item);
		if (_linearSubViews.Count > 0)
			Game.runtimeData.dialogLinearSubViewIndex = Math.Max(0, _linearSubViews.FindIndex(i => i.isSelected));
		if (_loadingImage)
		{
			dialog.loadingImage_GO = Boot_Prefab_Library.loadingImage;
			dialog.Place(dialog.loadingImage_GO, 100f);
		}
		if (_progress)
		{
			dialog.progress_TM = Common.AddLabel("0%");
			dialog.Place(dialog.progress_TM.gameObject, 60f);
		}
		// A dialog with a loading image or progress label gets no default button, so it can wait
		// until ReplaceLoadingImage adds one. The OK added here stays in _buttons, so a second
		// Show of this builder already has it.
		if (_buttons.Count == 0 && _linearSubViews.Count == 0 && !_loadingImage && !_progress)
			AddButton(Locale.t("LABEL_OK"));
		foreach (PopUpDialog.Item item in _buttons)
			dialog.AddButton(item);
		return dialog;
	}

	TextMesh _Label(string text, int fontSize, float lineLength)
	{
		TextMesh label = Common.AddLabel(text, fontSize, 1f, lineLength);
		// With ForceBreakByWord, the text is set again through TextContent after autoLineBreak is
		// turned on, so that component breaks the lines.
		if (ForceBreakByWord)
		{
			TextContent content = label.GetComponent<TextContent>();
			content.autoLineBreak = true;
			content.Text = text;
		}
		if (AlignCenter)
			label.alignment = TextAlignment.Center;
		return label;
	}
	#endregion

	#region The dialog on the screen
	public static void Hide()
	{
		if (PopUpDialog.instance != null)
			PopUpDialog.instance.Hide();
	}

	public static void ReplaceSubView(int index, GameObject view)
	{
		// There is no null check: this needs a dialog with linear sub views on screen, and index
		// is the choice's position in that list.
		PopUpDialog.instance.ReplaceSubView(index, view);
	}

	// Puts a button in place of the loading image, while there is one
	public static void ReplaceLoadingImage(string label, Action onTap)
	{
		if (PopUpDialog.instance != null && PopUpDialog.instance.loadingImage_GO != null)
			PopUpDialog.instance.ReplaceLoadingImage(label, onTap);
	}

	public static void SetProgress(int downloaded, int total, string name)
	{
		if (PopUpDialog.instance != null && PopUpDialog.instance.progress_TM != null)
			PopUpDialog.instance.progress_TM.GetComponent<TextContent>().Text = name + " " + (total > 0 ? downloaded * 100 / total : 0) + "%";
	}

	public static void HideProgressDialog()
	{
		// Only a dialog made with AddProgress is hidden, so any other dialog shown in the meantime
		// stays.
		if (PopUpDialog.instance != null && PopUpDialog.instance.progress_TM != null)
			PopUpDialog.instance.Hide();
	}
	#endregion
}
