/*
 * Controls a magic circle with a row of gem sprites, through a phase value that Update reads each
 * frame. Awake sets phase 1 and five gems. SetValue picks the sprites and starts the animation.
 * Phase 1 fades gems in. BreakGem moves to phase 2, which greys broken gems. ResetGem moves to
 * phase 3, which restores unbroken gems to white. DestroyEffect moves to phase 4, where gem alpha
 * follows the circle material.
 */
using System.Collections;
using UnityEngine;

public class MagicCircleEffectControl : MonoBehaviour
{
	public tk2dSprite[] gem_tk2d;

	public string[] spriteID;

	public GameObject magicCircle_GO;

	private Renderer magicCircle_R;

	public float alpha;

	public int phease;

	public int GemCount;

	public bool[] isbreak;

	public GameObject dummyEffect;

	private float effectScale;

	public void SetValue(int[] elements, float scale)
	{
		for (int i = 0; i < GemCount; i++)
		{
			// Each element value indexes spriteID, so it must be a valid index. gem_tk2d, isbreak
			// and elements all need at least GemCount entries.
			gem_tk2d[i].SetSprite(spriteID[elements[i]]);
			isbreak[i] = false;
		}
		effectScale = scale;
		base.transform.localScale = new Vector3(scale, scale, scale);
		base.enabled = true;
		animation.Play();
	}

	private void Awake()
	{
		magicCircle_R = magicCircle_GO.renderer;
		phease = 1;
		// Fixed at 5 here, replacing any value set in the inspector.
		GemCount = 5;
		magicCircle_R.material.color = new Color(1f, 1f, 1f, 0f);
	}

	private void Update()
	{
		InitEffect();
		// Both run every frame, but each acts only in its own phase, so at most one does anything.
		EffectUpdate();
	}

	public void InitEffect()
	{
		if (phease == 1)
		{
			alpha += Time.deltaTime * 3f;
			if (alpha > 1f)
			{
				alpha = 1f;
			}
			for (int i = 0; i < GemCount; i++)
			{
				gem_tk2d[i].color = new Color(1f, 1f, 1f, alpha);
			}
		}
	}

	public void EffectUpdate()
	{
		if (phease == 2)
		{
			for (int i = 0; i < GemCount; i++)
			{
				if (gem_tk2d[i].color.r > 0.5f && isbreak[i])
				{
					// Broken gems ease toward grey, covering a tenth-per-second share of the gap
					// each frame, until red drops to 0.5.
					gem_tk2d[i].color = Color.Lerp(gem_tk2d[i].color, new Color(0.5f, 0.5f, 0.5f, 1f), Time.deltaTime * 10f);
				}
			}
			return;
		}
		if (phease == 3)
		{
			bool flag = false;
			for (int j = 0; j < GemCount; j++)
			{
				if (gem_tk2d[j].color.r < 1f && !isbreak[j])
				{
					gem_tk2d[j].color = Color.Lerp(gem_tk2d[j].color, new Color(1f, 1f, 1f, 1f), Time.deltaTime * 10f);
					if (gem_tk2d[j].color.r >= 1f)
					{
						flag = true;
					}
				}
			}
			if (flag)
			{
				// The component switches itself off on the first frame any unbroken gem's red
				// reaches 1.
				base.enabled = false;
			}
			return;
		}
		if (phease == 4)
		{
			for (int k = 0; k < GemCount; k++)
			{
				// Gems copy the circle material's alpha, so they fade together with it during the
				// destroy animation.
				gem_tk2d[k].color = new Color(gem_tk2d[k].color.r, gem_tk2d[k].color.g, gem_tk2d[k].color.b, magicCircle_R.material.color.a);
			}
		}
	}

	public void BreakGem(int i, ParticleSystem ps)
	{
		StartCoroutine(SetGemColorMoreBlack(i, ps));
	}

	private IEnumerator SetGemColorMoreBlack(int i, ParticleSystem ps)
	{
		// The gem greys 0.5 s after the hit. Entering phase 2 re-enables the component, since
		// phase 3 may have switched it off.
		yield return new WaitForSeconds(0.5f);
		if (phease != 2)
		{
			phease = 2;
			base.enabled = true;
		}
		ps.Stop();
		isbreak[i] = true;
	}

	public void ResetGem()
	{
		phease = 3;
		for (int i = 0; i < GemCount; i++)
		{
			isbreak[i] = false;
		}
	}

	public void DestroyEffect()
	{
		phease = 4;
		animation.Play("DestroyEffect");
		Object.Destroy(base.gameObject, 1f);
	}

	public void BreakEffect()
	{
		GameObject obj = UnityEngine.Object.Instantiate(dummyEffect, base.transform.position, Quaternion.identity) as GameObject;
		obj.GetComponent<DummyMagicCircle>().SetValue(gem_tk2d, effectScale);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
