/*
 * A radio-style option with a title and a content label. Its selected flag is shown by swapping
 * between the selected and the plain radio sprite.
 */
using UnityEngine;

public class HintsOnDefeat : MonoBehaviour {
	public TextContent content_Lb;
	public TextContent title_Lb;
	public tk2dSlicedSprite buttonSprite;
	private bool _isSelected = false;

	public void Setup(string title, string content, bool isSelected = false)
	{
		_isSelected = isSelected;
		content_Lb.Text = content;
		content_Lb.Commit();

		title_Lb.Text = title;
		title_Lb.Commit();

		// Makes the sprite match the flag from the start.
		SetSelection(isSelected);
	}
	
	public void SetSelection(bool sel) {
		_isSelected = sel;
		if (_isSelected) {
			buttonSprite.SetSprite("radioButtonSelected");
		}
		else {
			buttonSprite.SetSprite("radioButton");
		}
	}
	public bool GetSelection() {
		return _isSelected;
	}
}
