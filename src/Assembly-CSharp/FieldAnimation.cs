/*
 * Drives a scrolling, fading field effect on two renderers that share one material, plus two
 * particle systems. Awake gives both renderers a private, transparent copy of oEffect_mat. Update
 * scrolls that copy's texture every frame and runs a small state machine on mode. Mode 0 fades in,
 * mode 1 holds, and mode 2, which must be set from outside, fades out and then destroys the parent
 * object.
 */
using UnityEngine;

public class FieldAnimation : MonoBehaviour
{
	public Material effect_mat;

	public Material oEffect_mat;

	public ParticleSystem powerFiled_PS;

	public ParticleSystem stone_PS;

	private float alpha;

	private float offset;

	public int mode;

	public IncreaseAttackWhenLowHPEA briviria;

	public Renderer field1;

	public Renderer field2;

	public float speed = 1f;

	public float alphaPercent = 1f;

	private void Awake()
	{
		// Both fields get the same copy, so any colour or offset change hits both at once while
		// the source material stays untouched.
		effect_mat = new Material(oEffect_mat);
		field1.material = effect_mat;
		field2.material = effect_mat;
		effect_mat.color = new Color(1f, 1f, 1f, 0f);
	}

	private void Update()
	{
		// The offset keeps decreasing, so the texture scrolls steadily along -v at speed units per
		// second.
		offset -= Time.deltaTime * speed;
		effect_mat.SetTextureOffset("_MainTex", new Vector2(0f, offset));
		if (mode != 1)
		{
			if (mode == 0)
			{
				alpha += Time.deltaTime;
				// Fade-in raises alpha by 1 per second, shown scaled by alphaPercent. With
				// alphaPercent 0.5, the field levels off at half opacity after 1 s.
				effect_mat.color = new Color(effect_mat.color.r, effect_mat.color.g, effect_mat.color.b, alpha * alphaPercent);
				if (alpha >= 1f)
				{
					alpha = 1f;
					mode = 1;
				}
			}
			else if (mode == 2)
			{
				// Fade-out runs 2.5 times as fast and writes the unscaled alpha.
				alpha -= Time.deltaTime * 2.5f;
				effect_mat.color = new Color(effect_mat.color.r, effect_mat.color.g, effect_mat.color.b, alpha);
				if (alpha <= 0f)
				{
					// The parent is destroyed, not this object, so the whole effect hierarchy goes
					// with it.
					Object.Destroy(base.gameObject.transform.parent.gameObject);
				}
			}
		}
	}

	public void SetSpeedAndAlpha(float speed, float alphaPercent, float rate, float life, float size)
	{
		this.speed = speed;
		this.alphaPercent = alphaPercent;
		effect_mat.color = new Color(effect_mat.color.r, effect_mat.color.g, effect_mat.color.b, alpha * alphaPercent);
		powerFiled_PS.emissionRate = rate;
		// The particles start 50/256 more opaque than the field.
		powerFiled_PS.startColor = new Color(effect_mat.color.r, effect_mat.color.g, effect_mat.color.b, alphaPercent + 50f / 256f);
		powerFiled_PS.startLifetime = life;
		powerFiled_PS.startSize = size;
		// Stone emission is derived from the same rate. For example, a rate of 5 gives 5 * 9 - 15
		// = 30.
		stone_PS.emissionRate = rate * 9f - 15f;
	}

	public void ChangeColor()
	{
		// A fixed tint replaces both the material and particle colours, keeping the current alpha
		// scaling.
		effect_mat.color = new Color(1f, 209f / 255f, 0f, alpha * alphaPercent);
		powerFiled_PS.startColor = new Color(1f, 209f / 255f, 0f, alphaPercent + 50f / 256f);
		powerFiled_PS.Play();
		base.enabled = true;
	}
}
