/*
 * Plays a two-stage beam of light, then removes itself. Start gives both beams one private
 * material so they fade together. In mode 0 the up beam stretches to height 12 and the down beam
 * to 0.5. After at least 1 s, mode 1 widens the whole object and fades the material out before
 * destroying it.
 */
using UnityEngine;

public class RebornLight : MonoBehaviour
{
	public Transform upLight_T;

	public Transform downLight_T;

	private Material light_mat;

	private float oScalex;

	private int mode;

	private float size;

	private float alpha;

	private float time;

	private void Start()
	{
		light_mat = new Material(upLight_T.renderer.material);
		upLight_T.renderer.material = light_mat;
		downLight_T.renderer.material = light_mat;
	}

	private void Update()
	{
		if (mode == 0)
		{
			if (size < 12f)
			{
				// Growth is 20 units per second, so height 12 is reached in about 0.6 s. The down
				// beam follows but is capped at 0.5.
				size += Time.deltaTime * 20f;
				upLight_T.localScale = new Vector3(1f, size, 1f);
				if (size > 0.5f)
				{
					downLight_T.localScale = new Vector3(1f, 0.5f, 1f);
				}
				else
				{
					downLight_T.localScale = new Vector3(1f, size, 1f);
				}
			}
			time += Time.deltaTime;
			if (size > 12f && time > 1f)
			{
				mode = 1;
				// Mode 1 restarts size from the object's current x scale and keeps that value for
				// y and z.
				size = base.transform.localScale.x;
				oScalex = base.transform.localScale.x;
			}
		}
		else if (mode == 1)
		{
			size += Time.deltaTime * 20f;
			base.transform.localScale = new Vector3(size, oScalex, oScalex);
			// Fading starts once the width exceeds three times its starting scale and lasts about
			// 0.33 s. For example, with a starting scale of 1, the fade begins about 0.1 s into
			// mode 1.
			if (size > oScalex * 3f)
			{
				alpha += Time.deltaTime * 3f;
				light_mat.color = new Color(1f, 1f, 1f, 1f - alpha);
				if (alpha > 1f)
				{
					Object.Destroy(base.gameObject);
				}
			}
		}
	}
}
