/*
 * Plays a one-shot flash over a lost stretch of a bar. The object is reparented onto the bar at
 * the given position and width. Its alpha rises from 0 to 0.9 in 0.05 s, then falls to 0 over 0.5
 * s while RGB darkens with it, and finally the object destroys itself.
 */
using UnityEngine;
using System;

public class HpSpan : iMonoBehaviour
{
	public tk2dSlicedSprite span_9Sprite;

	public void Play(Transform barTransform, Vector3 startPosition, float width)
	{
		transform.parent = barTransform;
		transform.localPosition = startPosition;
		transform.localScale = new Vector3(1, 1, 1);

		span_9Sprite.color = new Color(1, 1, 1, 0);
		span_9Sprite.dimensions = new Vector2(width, span_9Sprite.dimensions.y);

		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 0.9f,
			"time", 0.05f,
			"onupdate", (Action<System.Object>)((newVal) =>
			{
				span_9Sprite.color = new Color(1, 1, 1, (float)newVal);
			}),
			"oncomplete", (Action<System.Object>)((newVal) =>
			{
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 0.9f,
					"to", 0f,
					"time", 0.5f,
					"onupdate", (Action<System.Object>)((fadeVal) =>
					{
						float value = (float)fadeVal;
						span_9Sprite.color = new Color(value, value, value, value);
					}),
					"oncomplete", (Action<System.Object>)((doneVal) =>
					{
						Destroy(gameObject);
					})));
			})));
	}
}
