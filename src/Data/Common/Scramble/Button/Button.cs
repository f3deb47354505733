using System;
using UnityEngine;

// A touch button on a collider: the host sends OnMouseDown / OnMouseUp / OnMouseUpAsButton to the object under the finger.
// A tap calls onTap, a finger held LONG_TAP_TIME seconds (game time) calls onLongTap instead.
public class Button : iMonoBehaviour
{
	public const float LONG_TAP_TIME = 0.5f;

	public Action onTap;
	public Action onLongTap;
	public Action<Vector2> onFingerDown;
	public Action<Vector2> onFingerUp;

	public bool enable = true;
	public bool enableHover = true;
	public bool enableLongTap = true;
	// The touches go on to the Button above this one (an icon inside a list row or grid cell).
	public bool passThrough;

	private bool _isDown;
	private bool _isTap;
	private bool _isLongTapped;
	private float _heldTime;

	public virtual void Hover()
	{
	}

	public virtual void Leave()
	{
	}

	public void Tap()
	{
		if (onTap != null)
		{
			onTap();
		}
	}

	public void LongTap()
	{
		if (onLongTap != null)
		{
			onLongTap();
		}
	}

	public void CleanTap()
	{
		onTap = null;
	}

	public void CleanLongTap()
	{
		onLongTap = null;
	}

	public void CleanEvents()
	{
		onTap = null;
		onLongTap = null;
		onFingerDown = null;
		onFingerUp = null;
	}

	#region Touch messages
	private Button _Target()
	{
		Button target = this;
		while (target.passThrough)
		{
			Button above = _ButtonAbove(target.transform.parent);
			if (above == null)
			{
				break;
			}
			target = above;
		}
		return target;
	}

	private static Button _ButtonAbove(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			Button b = t.GetComponent<Button>();
			if (b != null)
			{
				return b;
			}
		}
		return null;
	}

	// While views switch or a dialog is up, only the dialog's own buttons take touches.
	private bool _Blocked()
	{
		if (!iTouch.enable || !enable)
		{
			return true;
		}
		if (!ViewController.waiting && !ViewController.dialogBlock)
		{
			return false;
		}
		for (Transform t = transform; t != null; t = t.parent)
		{
			if (t.GetComponent<PopUpDialog>() != null)
			{
				return false;
			}
		}
		return true;
	}

	private void OnMouseDown()
	{
		Button target = _Target();
		if (target._Blocked())
		{
			return;
		}
		target._isDown = true;
		target._isTap = false;
		target._isLongTapped = false;
		target._heldTime = 0f;
		if (target.enableHover)
		{
			target.Hover();
		}
		if (target.onFingerDown != null)
		{
			target.onFingerDown(Input.mousePosition);
		}
	}

	private void OnMouseDrag()
	{
		if (_Target()._isDown)
		{
			iTouch.FingerMove(Input.mousePosition);
		}
	}

	private void OnMouseUp()
	{
		Button target = _Target();
		if (!target._isDown)
		{
			return;
		}
		target._isDown = false;
		target._isTap = !target._isLongTapped;
		if (target.enableHover)
		{
			target.Leave();
		}
		if (target.onFingerUp != null)
		{
			target.onFingerUp(Input.mousePosition);
		}
		iTouch.FingerUp();
	}

	private void OnMouseUpAsButton()
	{
		Button target = _Target();
		if (!target._isTap)
		{
			return;
		}
		target._isTap = false;
		if (!target._Blocked())
		{
			target.Tap();
		}
	}

	private void Update()
	{
		if (!_isDown || _isLongTapped || !enableLongTap || onLongTap == null)
		{
			return;
		}
		_heldTime += Time.deltaTime;
		if (_heldTime >= LONG_TAP_TIME)
		{
			_isLongTapped = true;
			LongTap();
		}
	}
	#endregion
}
