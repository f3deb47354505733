using System;
using System.Collections.Generic;
using UnityEngine;

// The dialog on the screen (one at a time), made by DialogBuilder from Boot_Prefab_Library.instance.Dialog:
// its texts, sub views and buttons are laid out from the top of content_T down.
public class PopUpDialog : MonoBehaviour
{
	// A button, or a tappable sub view of a linear list
	public class Item
	{
		public string title, tappedTitle;
		public Action onTap;
		public bool isLighten, closeDialog = true, autoTap, isBlocked, blockAfterTap, canGoBack = true, forceGoBack, noIcon;
		public bool isSelected, tappable = true;
		public float width;
		public int autoTapSeconds;
		public float tapAt = -1f;
		public GameObject view;
		public SingleButton_Prefab button;
	}

	public static PopUpDialog instance;

	public GameObject base_GO;
	public Transform content_T;

	[NonSerialized] public string title;
	[NonSerialized] public SingleButton_Prefab replacedButton;
	[NonSerialized] public GameObject loadingImage_GO;
	[NonSerialized] public TextMesh progress_TM;
	[NonSerialized] public List<Item> buttons = new List<Item>();
	[NonSerialized] public List<Item> subViews = new List<Item>();
	float _y;

	// A view with a box is centred on it (the calendar's starts at its left edge) and takes its height at least
	public void Place(GameObject go, float height)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		go.transform.parent = content_T;
		go.transform.localPosition = new Vector3(box == null ? 0f : -box.center.x, _y, -10f);
		_y -= box == null ? height : Mathf.Max(height, box.size.y);
	}

	public void AddButton(Item item)
	{
		item.button = (Instantiate(Boot_Prefab_Library.instance.SingleButton) as GameObject).GetComponent<SingleButton_Prefab>();
		item.button.name = "Button" + buttons.Count;
		item.button.SetUp(item.title);
		item.button.isLighten = item.isLighten;
		item.button.IsBlocked = item.isBlocked;
		item.button.spriteTexture.enabled = !item.noIcon;
		if (item.width > 0f)
			item.button.spriteTexture.scale = new Vector3(item.width / 500f, 1f, 1f);
		item.button.onTap = () => Tap(item);
		if (item.autoTap)
			item.tapAt = Time.time + item.autoTapSeconds;
		buttons.Add(item);
		Place(item.button.gameObject, 100f);
	}

	public void AddLinearSubView(Item item)
	{
		subViews.Add(item);
		_Hook(item);
		Place(item.view, 120f);
	}

	// A sub view of the linear list answers taps on its own Button, or on one added for it
	void _Hook(Item item)
	{
		Button button = item.view.GetComponent<Button>();
		if (button == null)
			button = item.view.AddComponent<Button>();
		button.onTap += () => Tap(item);
	}

	public void ReplaceSubView(int index, GameObject go)
	{
		Item item = subViews[index];
		go.transform.parent = content_T;
		go.transform.localPosition = item.view.transform.localPosition;
		Destroy(item.view);
		item.view = go;
		_Hook(item);
	}

	public void ReplaceLoadingImage(string label, Action onTap)
	{
		Destroy(loadingImage_GO);
		loadingImage_GO = null;
		Item item = new Item { title = label, onTap = onTap };
		AddButton(item);
		replacedButton = item.button;
	}

	public void Tap(Item item)
	{
		if (item.isBlocked)
			return;
		item.tapAt = -1f;
		if (item.button == null)
		{
			if (!item.tappable || item.onTap == null)
				return;
			Game.runtimeData.dialogLinearSubViewIndex = subViews.IndexOf(item);
		}
		else if (item.blockAfterTap)
		{
			item.button.SetUp(item.tappedTitle ?? item.title);
			item.isBlocked = item.button.IsBlocked = true;
		}
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		if (item.button != null && item.closeDialog)
			Hide();
		if (item.onTap != null)
			item.onTap();
	}

	// The back key taps the button marked for it, else the last one that allows it
	public void BackPressed()
	{
		Item back = buttons.Find(i => i.forceGoBack) ?? buttons.FindLast(i => i.canGoBack);
		if (back != null)
			Tap(back);
	}

	void Update()
	{
		foreach (Item item in buttons.ToArray())
			if (item.tapAt >= 0f && Time.time >= item.tapAt)
				Tap(item);
	}

	public void Hide()
	{
		if (instance == this)
			instance = null;
		Destroy(gameObject);
	}

	public static void ModifyButton(int index, bool isBlocked, string title)
	{
		Item item = instance.buttons[index];
		item.button.SetUp(title);
		item.isBlocked = item.button.IsBlocked = isBlocked;
	}
}
