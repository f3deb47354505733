using UnityEngine;

// The magic circle under an enemy that charges the team's skills: sized to the enemy, it turns, fades in, and fades out before it is removed.
public class ChargeMagicCycle : MonoBehaviour
{
	/// <summary>
	/// Seconds from Init until the circle destroys itself.
	/// </summary>
	const float lifeTime = 1.6f;
	/// <summary>
	/// Seconds of both the fade in at the start and the fade out at the end of lifeTime.
	/// </summary>
	const float fadeTime = 0.3f;
	const float degreesPerSecond = 180f;

	private Renderer[] _renderers;
	private float _time;

	// Width and height in enemy size portions: the circle spreads over the width, its light rises with the height.
	public void Init(float widthPortion, float heightPortion)
	{
		transform.localScale = Vector3.Scale(transform.localScale, new Vector3(widthPortion, heightPortion, widthPortion));
		_renderers = GetComponentsInChildren<Renderer>();
		_time = 0;
		SetAlpha(0);
	}

	void Update()
	{
		_time += Time.deltaTime;
		transform.Rotate(0, degreesPerSecond * Time.deltaTime, 0);
		// Alpha rises over the first fadeTime, stays at 1, then falls over the last fadeTime. At
		// 0.15 s it is 0.5, at 0.8 s it is 1, at 1.45 s it is 0.5.
		SetAlpha(Mathf.Clamp01(Mathf.Min(_time, lifeTime - _time) / fadeTime));
		if (_time >= lifeTime)
			Destroy(gameObject);
	}

	private void SetAlpha(float a)
	{
		foreach (Renderer r in _renderers)
		{
			// Reading Renderer.material gives this renderer its own material instance, so the fade
			// does not reach other objects that share the material.
			Color c = r.material.color;
			r.material.color = new Color(c.r, c.g, c.b, a);
		}
	}
}
