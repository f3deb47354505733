/*
 * Slides a panel along its local x with iTween, fading the alpha of its child sprites and texts
 * over the same delay and time. _Move first stops any running tween and snaps the panel to its
 * start x, so a new slide always begins from a known place. It returns delay plus time so callers
 * can line up other steps. ForceOut and MoveTo only move the panel and leave its alpha unchanged.
 */
using System;
using UnityEngine;

// A panel that slides in along x from ORIGIN_X (off screen) to TARGET_X, fading in, and back out again.
public class ContainerObject : iMonoBehaviour
{
	public const float MOVE_TIME = 0.2f;

	public float ORIGIN_X;
	public float TARGET_X;

	public virtual void Setup()
	{
		ForceOut();
	}

	// fromX / toX / time of 0 mean ORIGIN_X / TARGET_X / MOVE_TIME. Returns when the move ends.
	public float OnEnter(float delay = 0f, float fromX = 0f, float toX = 0f, float time = 0f, Action onComplete = null)
	{
		// A requested x of exactly 0 is read as the default; for example, OnEnter(0.1f) slides
		// from ORIGIN_X to TARGET_X, fades in, and returns 0.3.
		return _Move(fromX == 0f ? ORIGIN_X : fromX, toX == 0f ? TARGET_X : toX, delay, time == 0f ? MOVE_TIME : time, 0f, 1f, onComplete);
	}

	public float OnEnter(Action onComplete)
	{
		return OnEnter(0f, 0f, 0f, 0f, onComplete);
	}

	public float OnExit(float delay = 0f, float fromX = 0f, float toX = 0f, float time = 0f, Action onComplete = null)
	{
		return _Move(fromX == 0f ? TARGET_X : fromX, toX == 0f ? ORIGIN_X : toX, delay, time == 0f ? MOVE_TIME : time, 1f, 0f, onComplete);
	}

	public float OnExit(Action onComplete)
	{
		return OnExit(0f, 0f, 0f, 0f, onComplete);
	}

	public void ForceOut(float time = 0f)
	{
		// Stopping the tween first keeps a running slide from overwriting the snap or the new
		// move.
		iTween.Stop(gameObject);
		if (time > 0f)
		{
			MoveTo(ORIGIN_X, null, time);
		}
		else
		{
			transform.localPosition = new Vector3(ORIGIN_X, transform.localPosition.y, transform.localPosition.z);
		}
	}

	public void MoveTo(float x, Action onComplete, float time = MOVE_TIME)
	{
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", x,
			"islocal", true,
			"time", time,
			"easetype", iTween.EaseType.easeOutCubic,
			"oncomplete", (Action<object>)(newVal => {
				if (onComplete != null) { onComplete(); }
			})));
	}

	private float _Move(float fromX, float toX, float delay, float time, float fromAlpha, float toAlpha, Action onComplete)
	{
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(fromX, transform.localPosition.y, transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", toX,
			"islocal", true,
			"time", time,
			"delay", delay,
			"easetype", toAlpha > fromAlpha ? iTween.EaseType.easeOutCubic : iTween.EaseType.easeInCubic,
			"oncomplete", (Action<object>)(newVal => {
				if (onComplete != null) { onComplete(); }
			})));
		// iTween calls FadeInUpdate by name on each update, so renaming that method would stop the
		// fade.
		iTween.ValueTo(gameObject, iTween.Hash("from", fromAlpha, "to", toAlpha, "time", time, "delay", delay, "onupdate", "FadeInUpdate"));
		return delay + time;
	}

	// i: the alpha of everything in the panel, 0 (out) to 1 (in).
	protected virtual void FadeInUpdate(float i)
	{
		// GetComponentsInChildren includes this object itself but, by default, skips inactive
		// children.
		foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>())
		{
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, i);
		}
		foreach (tk2dTextMesh text in GetComponentsInChildren<tk2dTextMesh>())
		{
			text.color = new Color(text.color.r, text.color.g, text.color.b, i);
			// A tk2dTextMesh shows the new alpha only after Commit; a plain TextMesh needs no
			// call.
			text.Commit();
		}
		foreach (TextMesh text in GetComponentsInChildren<TextMesh>())
		{
			text.color = new Color(text.color.r, text.color.g, text.color.b, i);
		}
	}
}
