/*
 * A sort option button: Init sets its text, the caller passes the measured width back to SetWidth,
 * and the sprite brightens while a finger is down.
 */
using UnityEngine;
using System;

public class SortingOptionButton : iMonoBehaviour
{
	#region Variables
	private float _padding = 30;
	private float _minWidth = 220;
	
	public tk2dSprite button_Sprite;
	public Button button;
	public TextContent button_TC;
	
	Color normalColor = new Color(0.9f, 0.9f, 0.9f, 1);
	Color highlightColor = new Color(1f, 1f, 1f, 1f);
	#endregion Variables
	
	#region Constructor

	#region MonoBehaviour
	public void Start ()
	{
		this.button_Sprite.color = normalColor;
	}
	#endregion MonoBehaviour
	
	#endregion Constructor
	
	#region CustomMethod
	public float Init(string title, Action onTap)
	{
		this.button_TC.Text = title;
		this.button.onTap = onTap;
		this.button.onFingerDown = delegate (Vector2 obj) {
			button_Sprite.color = highlightColor;
		};
		this.button.onFingerUp = delegate (Vector2 obj){
			button_Sprite.color = normalColor;
		};
		
		// Returns the rendered text width, for use as the argument to SetWidth.
		return button_TC.textmesh.renderer.bounds.size.x;
	}
	
	public void SetWidth(float width)
	{
		// Adds 30 padding per side and enforces a 220 minimum; text 100 wide gives 160, raised to
		// 220, and the text then sits at -(220 - 30) / 2 = -95.
		width = width + _padding + _padding;
		width = Mathf.Max(_minWidth, width);
		float adjustLeft = button_Sprite.GetBounds().size.x - width;
		
		button_Sprite.transform.localPosition = new Vector3(adjustLeft, 0, 0);
		
		float adjustTextLeft = (width - _padding)/2;
		button_TC.gameObject.transform.localPosition = new Vector3(-adjustTextLeft, this.button_TC.gameObject.transform.localPosition.y, this.button_TC.gameObject.transform.localPosition.z);
	}
	#endregion CustomMethod
}
