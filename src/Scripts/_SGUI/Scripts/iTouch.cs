using System;
using UnityEngine;

// The global touch state: whether the UI takes touches at all, and the finger moves and lifts of a drag
// that began on a Button (the Button under the finger reports them here).
public static class iTouch
{
	public static bool enable = true;
	public static Action<Vector2> onGlobalFingerMove;
	public static Action onGlobalFingerUp;

	public static void FingerMove(Vector2 position)
	{
		if (enable && onGlobalFingerMove != null)
		{
			onGlobalFingerMove(position);
		}
	}

	public static void FingerUp()
	{
		if (onGlobalFingerUp != null)
		{
			onGlobalFingerUp();
		}
	}
}
