/*
 * Forwards input to the static Native.Input events: each frame a released Escape key counts as a
 * back press unless Game.tutorialMode is set, and public methods forward home, menu and search
 * presses or switch touch handling on and off.
 */
using UnityEngine;

public class InputListener : MonoBehaviour
{
	public static InputListener instance;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if(Game.tutorialMode)
			return;
			
		if(Input.GetKeyUp(KeyCode.Escape)) 
		{
			BackPressed();
		}
	}

	public void BackPressed()
	{
		Native.Input.BackPressed();
	}

	public void HomePressed()
	{
		Native.Input.HomePressed();
	}

	public void MenuPressed()
	{
		Native.Input.MenuPressed();
	}

	public void SearchPressed()
	{
		Native.Input.SearchPressed();
	}

	public void EnableTouch()
	{
		Watchdog.Log("Enable Touch");
		MenuLayer.SetCamera( true );
		// Enabling touch also resets the time scale to 1 and the frame rate target to
		// BootLoader.TargetFPS; disabling touch leaves both unchanged.
		Time.timeScale = 1;
		Application.targetFrameRate = BootLoader.TargetFPS;
		iTouch.enable = true;
	}

	public void DisableTouch()
	{
		Watchdog.Log("Disable Touch");
		iTouch.enable = false;
	}
}
