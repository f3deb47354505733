using UnityEngine;

// The left or right button of a view, at the bottom corners above the footer (where the tutorial's masks leave them open,
// WorldMap_PlayConfirm_View.cs:367): slides in from its screen edge on OnEnter and out on OnExit.
public class MenuButton_Prefab : Button
{
	private const float SLIDE_DISTANCE = 160f;
	private const float MOVE_TIME = 0.2f;

	public TextContent title_TC;
	// A title a view sets before its buttons are set up: the next SetUp shows it instead of its own title.
	public string presetTitle;

	private const float HALF_WIDTH = 105f;
	private const float Y = -790f;

	private float _originX = 640f + SLIDE_DISTANCE;
	private float _targetX = 640f - HALF_WIDTH;

	public void SetUp(string title, bool isLeft = false, bool forceIn = false)
	{
		title_TC.Text = string.IsNullOrEmpty(presetTitle) ? title : presetTitle;
		presetTitle = null;
		_targetX = isLeft ? HALF_WIDTH : 640f - HALF_WIDTH;
		_originX = isLeft ? -SLIDE_DISTANCE : 640f + SLIDE_DISTANCE;
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(forceIn ? _targetX : _originX, Y, -180f);
	}

	public float OnEnter(float delay)
	{
		return _Move(_originX, _targetX, delay, iTween.EaseType.easeOutCubic);
	}

	public float OnExit(float delay)
	{
		return _Move(_targetX, _originX, delay, iTween.EaseType.easeInCubic);
	}

	public void ForceExit()
	{
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(_originX, transform.localPosition.y, transform.localPosition.z);
	}

	private float _Move(float fromX, float toX, float delay, iTween.EaseType easeType)
	{
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(fromX, transform.localPosition.y, transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash("x", toX, "islocal", true, "time", MOVE_TIME, "easetype", easeType, "delay", delay));
		return MOVE_TIME;
	}
}
