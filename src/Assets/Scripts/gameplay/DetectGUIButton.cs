using UnityEngine;

// On the GUI camera: each frame turns the finger into GUI_Button events, by a ray from the camera that stops at the
// nearest GUI object with a collider (so a mask in front blocks the buttons behind it). globalMouseUpEvent is raised
// once whenever a finger is lifted, on a button or not. A finger lifted after a long press (as long as Button's long tap)
// is no tap: it raises no up event.
public class DetectGUIButton : MonoBehaviour
{
	public static VoidDelegate globalMouseUpEvent;

	static GUI_Button lastButton;
	static bool touchHandled;
	static float downTime;

	static GUI_Button ButtonAt(Vector2 screenPos)
	{
		RaycastHit hit;
		// Only the GUI object layer is hit. The nearest collider wins even without a GUI_Button,
		// which returns null and blocks what lies behind.
		if (Physics.Raycast(GUILibObject.guiCamera.ScreenPointToRay(screenPos), out hit, float.PositiveInfinity, 1 << GUILibObject.guiObjectLayer))
		{
			return hit.collider.GetComponent<GUI_Button>();
		}
		return null;
	}

	static bool IsInFront(GUI_Button button)
	{
		// Tested at the collider's centre only, so a button covered at its centre counts as
		// behind.
		Vector3 screenPos = GUILibObject.guiCamera.WorldToScreenPoint(button.collider.bounds.center);
		return ButtonAt(screenPos) == button;
	}

	static void Down(GUI_Button button)
	{
		lastButton = button;
		// Recorded even for a press on no button, so a lift is always timed from the latest press.
		downTime = Time.time;
		if (button != null && button.buttonDownEvent != null)
		{
			button.buttonDownEvent(button.transform);
		}
	}

	static void Up(GUI_Button button)
	{
		if (button != null && button.buttonUpEvent != null && Time.time - downTime < Button.LONG_TAP_TIME)
		{
			button.buttonUpEvent(button.transform);
		}
	}

	// A press or a lift the player host sends to the button itself.
	public static void TapDown(GUI_Button button)
	{
		// Makes Update skip its own down and up for this touch, so the press is not raised twice.
		// It is cleared when the touch ends.
		touchHandled = true;
		if (IsInFront(button))
		{
			Down(button);
		}
	}

	public static void TapUp(GUI_Button button)
	{
		touchHandled = true;
		if (IsInFront(button))
		{
			Up(button);
		}
	}

	void Update()
	{
		if (Input.touchCount == 0)
		{
			return;
		}
		// Only the first finger is followed.
		Touch touch = Input.touches[0];
		if (touch.phase == TouchPhase.Began)
		{
			if (!touchHandled)
			{
				Down(ButtonAt(touch.position));
			}
		}
		else if (touch.phase == TouchPhase.Moved)
		{
			GUI_Button button = ButtonAt(touch.position);
			// The over event fires once each time the finger enters a different button. Moving
			// onto empty space sets lastButton to null.
			if (button != lastButton)
			{
				lastButton = button;
				if (button != null && button.buttonOverEvent != null)
				{
					button.buttonOverEvent(button.transform);
				}
			}
		}
		else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			if (!touchHandled)
			{
				Up(ButtonAt(touch.position));
			}
			touchHandled = false;
			lastButton = null;
			if (globalMouseUpEvent != null)
			{
				globalMouseUpEvent();
			}
		}
	}
}
