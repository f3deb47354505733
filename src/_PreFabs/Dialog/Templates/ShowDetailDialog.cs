/*
 * Fills a dialog from one calendar item: it sets the title and heading text, wires the left button
 * to play a click sound and shrink the dialog away, and places one instantiated calendar item
 * preview on it. Only one preview exists at a time, because a second setup destroys the earlier
 * preview before adding the new one.
 */
using TOS;
using UnityEngine;
using System.Collections.Generic;

public class ShowDetailDialog : MonoBehaviour
{
	public SingleButton_Prefab buttonL;
	public SingleButton_Prefab buttonR;
	public GameObject itemTemplate;
	public tk2dSlicedSprite background;

	private GameObject itemGameObject;
	public TextContent title_TM;
	public TextContent message_TM;

	List<CalendarItem> calendarItem = new List<CalendarItem>();

	private void Exit()
	{
		Debug.Log("[ShowDetailDialog] Exit()");
		// Scale is reset to 1 first so the 0.3 second shrink to zero always starts from full size.
		transform.localScale = new Vector3(1f, 1f, 1f);
		iTween.ScaleTo(this.gameObject, Vector3.zero, 0.3f);
	}

	void EnterRebuyFlow()
	{
		Debug.Log("[ShowDetailDialog] Enter Rebuy Flow");
	}

	public void SetupDetailDialog( CalendarItemData itemData )
	{
		// Only the alpha changes, to 0.95; the background keeps its colour.
		background.color = new Color(background.color.r, background.color.g, background.color.b, 0.95f);
		title_TM.Text = itemData.title;
		title_TM.Commit();

		message_TM.Text = itemData.heading;
		message_TM.Commit();

		buttonL.title_TM.text = Locale.t("LABEL_OK");
		buttonL.onTap = () =>
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			this.Exit();
		};

		AddCalendarItem( itemData );
	}

	private void AddCalendarItem( CalendarItemData itemData )
	{
		if ( calendarItem.Count >= 1 )
		{
			Destroy(calendarItem[0].gameObject);
			calendarItem.Clear();
		}

		GameObject go = GameObject.Instantiate(itemTemplate, Vector3.zero, Quaternion.identity) as GameObject;
		
		CalendarItem comp = go.GetComponent<CalendarItem>();

		comp.transform.parent = this.transform;
		// The preview is placed and enlarged in the dialog's local space, so it moves with the
		// dialog.
		comp.transform.localPosition = new Vector3(-208f, 100f, -5f);
		comp.transform.localScale = new Vector3(1.4f,1.4f,1f);

		// Items with an icon URL use the URL-based setup; the rest use the local setup and play
		// the checked animation when the item is for the current day.
		if ( itemData.iconUrl != string.Empty)
		{
			comp.Setup(itemData, 0, null, false);
		}
		else
		{
			comp.SetupWithOutUrl(itemData, 0);

			if ( itemData.isCurrentDay )
			{
				comp.PlayCheckedAnimation();
			}
		}

		calendarItem.Add(comp);
	}

	public void SetRelativePosition()
	{
	}
}

public class ShowDetailDialogData
{
	public string title;
	public string message;

	public string buttonL_text;
	public string buttonR_text;

	public ShowDetailDialogData(	string title,
									string message,
									string buttonL_text,
		                            string buttonR_text)
	{
		this.title = title;
		this.message = message;

		this.buttonL_text = buttonL_text;
		this.buttonR_text = buttonR_text;
	}
}
