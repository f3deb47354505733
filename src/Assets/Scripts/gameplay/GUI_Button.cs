using UnityEngine;

// A GUILib button: calls buttonDownEvent when a finger presses it, buttonUpEvent when one is lifted off it and
// buttonOverEvent when a finger already down slides onto it. DetectGUIButton finds the touches; a tap the player
// host sends straight to this object counts when no other button lies in front of it.
public class GUI_Button : MonoBehaviour
{
	public VoidDelegateT buttonDownEvent;
	public VoidDelegateT buttonUpEvent;
	public VoidDelegateT buttonOverEvent;

	/// <summary>
	/// Clears only the press handler; the lift and slide handlers stay.
	/// </summary>
	public void EmptyButtonDownEvent()
	{
		buttonDownEvent = null;
	}

	/// <summary>
	/// Unity calls these for the collider under the mouse or tap.
	/// </summary>
	void OnMouseDown()
	{
		DetectGUIButton.TapDown(this);
	}

	void OnMouseUpAsButton()
	{
		DetectGUIButton.TapUp(this);
	}
}
