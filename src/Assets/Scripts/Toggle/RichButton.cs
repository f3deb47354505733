/*
 * A selectable two-line button on a sliced radio sprite that can be resized and given a menu icon.
 * Setup fills the labels, applies the selection and size, then attaches the icon.
 */
using UnityEngine;

public class RichButton : MonoBehaviour {
	public TextContent label1;
	public TextContent label2;
	public tk2dSlicedSprite bgSprite;
	public BoxCollider boxCollider;
	private bool _isSelected = false;

	public void Setup(string labelText1, string labelText2, bool isSelected = false, MenuIcon icon = null, int btnWidth = 480, int btnHeight = 120) {
		label1.Text = labelText1;
		label1.Commit();

		label2.Text = labelText2;
		label2.Commit();

		SetSelection(isSelected);
		// The size is set before the icon is added, because AddMenuIcon positions the icon from
		// the sprite width.
		SetSize(btnWidth,btnHeight);
		if (icon != null) {
			AddMenuIcon(icon);
		}
	}
	
	public void SetSelection(bool isSelected) {
		_isSelected = isSelected;
		if (_isSelected) {
			bgSprite.SetSprite("radioButtonSelected");
		}
		else {
			bgSprite.SetSprite("radioButton");
		}
	}
	
	private void AddMenuIcon(MenuIcon icon) {
		icon.transform.parent = this.transform;
		// Reparents the icon and places it 19 units in from the left edge; at the default width of
		// 480, x = 19 - 240 = -221.
		icon.transform.localPosition = new Vector3(19 - bgSprite.dimensions.x/2,-29,5);
	}
	
	private void SetSize(int W,int H) {
		bgSprite.dimensions = new Vector2(W,H);
		
		// The collider is 20 units taller than the sprite, so 480 by 120 becomes 480 by 140.
		boxCollider.size = new Vector3(W,H + 20,1);
	}
}
