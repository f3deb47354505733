/*
 * A labelled checkbox that keeps a checked flag and swaps the box sprite to match; it can also
 * show or hide an extra icon.
 */
using UnityEngine;

public class Checkbox : MonoBehaviour {
	public SingleButton_Prefab checkbox_Btn;
	public tk2dSprite box;

	public GameObject displayIcon;
	public TextContent checkboxText_label;
	/// <summary>
	/// This starts as true while Setup shows the unchecked sprite, so GetStatus returns true until
	/// SetStatus is called.
	/// </summary>
	private bool _status = true;
	
	public void Setup(string text) {
		checkboxText_label.Text = text;
		checkboxText_label.Commit();
		
		box.SetSprite("icon3_box_unchecked");
	}
	
	public void SetStatus(bool isChecked) {
		_status = isChecked;
		
		if (_status == true) {
			box.SetSprite("icon2_box_checked");
		}
		else {
			box.SetSprite("icon3_box_unchecked");
		}
	}
	
	public bool GetStatus() {
		return _status;
	}
	
	/// <summary>
	/// Does nothing when no icon is assigned.
	/// </summary>
	public void SetDisplayIcon(bool isEnable = true)
	{
		if (displayIcon != null)
		{
			displayIcon.SetActive(isEnable);
		}
	}
}
