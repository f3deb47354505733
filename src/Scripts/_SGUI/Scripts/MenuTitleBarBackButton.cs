/*
 * Back button of the title bar that slides in from the left, slides out again, and calls
 * ViewController.Back when tapped.
 */
using UnityEngine;

public class MenuTitleBarBackButton : Button {

	private static Vector3 START_POSITION = new Vector3( -140, -75, -180 );
	private static Vector3 TARGET_POSITION = new Vector3( 0, -75, -180 );

	public void Awake()
	{
		transform.localPosition = START_POSITION;
	}

	public void Setup()
	{
		// Each call adds another handler, so Setup should run once per button.
		onTap += () => { ViewController.Back(); };
	}

	public float OnEnter(float delay = 0f)
	{
		// Unlike MenuTitleBar, any running tween is stopped and the jump to the start happens at
		// once, before the delay.
		iTween.Stop(gameObject);
		transform.localPosition = START_POSITION;
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", TARGET_POSITION.x,
			"islocal", true,
			"time", .2f,
			"easetype", iTween.EaseType.easeOutCubic,
			"delay", delay
		));
		return .2f;
	}

	public float OnExit(float delay)
	{
		iTween.Stop(gameObject);
		transform.localPosition = TARGET_POSITION;
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", START_POSITION.x,
			"islocal", true,
			"time", .2f,
			"easetype", iTween.EaseType.easeInCubic,
			"delay", delay,
			"oncomplete", "OnFinishMoving"
		));
		return .2f;
	}
}
