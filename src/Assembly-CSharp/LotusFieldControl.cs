/*
 * Builds a rotating ring of tinted petals, breaks them one at a time, and can burst all the pieces
 * outward. Init must run first: it creates the petals, their materials and the scroll mask that
 * Update animates. Update switches on mode. Mode 1 fades in and then settles to idle 0, mode 2
 * fades out (RemoveEffect), and mode 3 flies fragments apart (Brust); modes 2 and 3 destroy the
 * object when they finish. Break swaps a petal for an animated fragment model. Brust collects the
 * fragments from the petals already broken by Break.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LotusFieldControl : MonoBehaviour
{
	private GameObject[] petal_GO;

	private GameObject[] fragmentpetal_GO;

	private Renderer[] petal_R;

	private Material mask_Mat;

	private Material[] materials;

	private List<Transform> fragment1_T;

	private List<Transform> fragment1Parent_T;

	private List<Vector3> fragment1Force;

	private float offsetMove;

	private float _effectScale;

	/// <summary>
	/// Set by Brust; after that, both Brust and RemoveEffect do nothing.
	/// </summary>
	private bool isAllBreak;

	/// <summary>
	/// Starts at 1, so the ring fades in as soon as it exists.
	/// </summary>
	private int mode = 1;

	private float alpha;

	private GameObject fragmentPetal_Prefab;

	private GameObject breakEffect_Prefab;

	private Texture breakTexture;

	public void Init(int[] element, float effectScale, GameObject fragmentPetal, GameObject petal, Material lotusFiled_Mat, Texture breakTex, GameObject breakEffect)
	{
		fragmentPetal_Prefab = fragmentPetal;
		_effectScale = effectScale;
		breakTexture = breakTex;
		breakEffect_Prefab = breakEffect;
		petal_GO = new GameObject[element.Length];
		fragmentpetal_GO = new GameObject[element.Length];
		materials = new Material[element.Length];
		petal_R = new Renderer[element.Length];
		for (int i = 0; i < element.Length; i++)
		{
			petal_GO[i] = Object.Instantiate(petal, base.transform.position, Quaternion.Euler(base.transform.eulerAngles)) as GameObject;
			petal_GO[i].transform.parent = base.transform;
			// Petals are spread evenly by integer division. For example, 5 elements give 72
			// degrees apart; 7 give 51, leaving a wider gap after the last petal.
			petal_GO[i].transform.localEulerAngles = new Vector3(0f, 0f, 360 / element.Length * i);
			// The step runs along the rotated local y axis, so each petal is pushed 0.275 outward
			// from the centre.
			petal_GO[i].transform.Translate(0f, 0.275f, 0f);
			materials[i] = new Material(lotusFiled_Mat);
			// Each petal gets its own material copy tinted by its element code (1 to 6), starting
			// at alpha 0. Other codes keep the base colour.
			switch (element[i])
			{
			case 1:
				materials[i].color = new Color(64f / 255f, 1f, 188f / 255f, 0f);
				break;
			case 2:
				materials[i].color = new Color(1f, 67f / 255f, 23f / 255f, 0f);
				break;
			case 3:
				materials[i].color = new Color(64f / 255f, 1f, 7f / 255f, 0f);
				break;
			case 4:
				materials[i].color = new Color(156f / 255f, 147f / 255f, 2f / 255f, 0f);
				break;
			case 5:
				materials[i].color = new Color(1f, 38f / 255f, 1f, 0f);
				break;
			case 6:
				materials[i].color = new Color(196f / 255f, 101f / 255f, 143f / 255f, 0f);
				break;
			}
			petal_R[i] = petal_GO[i].GetComponentInChildren<Renderer>();
			// Setting material replaces only the first slot, so the second slot still holds the
			// shared mask material.
			petal_R[i].material = materials[i];
		}
		// The mask is the first petal's second shared material, read as the prefab's shared
		// material and not a per-petal copy. Its colour and offset changes show on every petal.
		// Init needs at least one element, and the petal renderer needs two material slots.
		mask_Mat = petal_R[0].sharedMaterials[1];
		mask_Mat.color = new Color(1f, 1f, 1f, 0f);
		base.transform.localScale = new Vector3(effectScale, effectScale, effectScale);
		base.transform.Translate(0f, 0f, -0.75f);
	}

	private void Update()
	{
		offsetMove += Time.deltaTime;
		// The mask texture scrolls diagonally at one unit per second on both axes.
		mask_Mat.SetTextureOffset("_MainTex", new Vector3(offsetMove, offsetMove));
		if (mode != 3)
		{
			// The ring spins at 10 degrees per second in every mode except the burst.
			base.transform.Rotate(0f, 0f, Time.deltaTime * 10f);
		}
		if (mode == 1)
		{
			// Fade-in takes about 0.5 s. Petals reach half alpha and the mask full alpha; then
			// alpha resets to 0 and mode becomes the idle 0.
			alpha += Time.deltaTime * 2f;
			for (int i = 0; i < materials.Length; i++)
			{
				materials[i].color = new Color(materials[i].color.r, materials[i].color.g, materials[i].color.b, alpha * 0.5f);
			}
			mask_Mat.color = new Color(1f, 1f, 1f, alpha);
			if (alpha > 1f)
			{
				alpha = 0f;
				mode = 0;
			}
		}
		else if (mode == 2)
		{
			// RemoveEffect starts this at alpha 1, so the fade-out lasts about 0.5 s before
			// destruction.
			alpha -= Time.deltaTime * 2f;
			for (int j = 0; j < materials.Length; j++)
			{
				materials[j].color = new Color(materials[j].color.r, materials[j].color.g, materials[j].color.b, alpha);
			}
			mask_Mat.color = new Color(1f, 1f, 1f, alpha);
			if (alpha < 0f)
			{
				Object.Destroy(base.gameObject);
			}
		}
		else if (mode == 3)
		{
			for (int k = 0; k < fragment1_T.Count; k++)
			{
				// Each pivot drifts along its own force at 20x the force per second, while the
				// fragment inside spins much faster on all three axes.
				fragment1Parent_T[k].Translate(fragment1Force[k].x * Time.deltaTime * 20f, fragment1Force[k].y * Time.deltaTime * 20f, 0f);
				fragment1_T[k].Rotate(fragment1Force[k].y * Time.deltaTime * -6000f, fragment1Force[k].z * Time.deltaTime * -6000f, fragment1Force[k].x * Time.deltaTime * -6000f);
			}
			alpha += Time.deltaTime;
			// During the burst, alpha counts elapsed time. Petals begin fading at 0.7 s, going 0.9
			// down to 0 by 1.6 s; the object is destroyed once alpha passes 1.6.
			if (alpha > 0.7f)
			{
				for (int l = 0; l < materials.Length; l++)
				{
					materials[l].color = new Color(materials[l].color.r, materials[l].color.g, materials[l].color.b, 1.6f - alpha);
				}
			}
			mask_Mat.color = new Color(1f, 1f, 1f, alpha);
			if (alpha > 1.6f)
			{
				Object.Destroy(base.gameObject);
			}
		}
	}

	public void Break(int i)
	{
		// A petal whose renderer is already off counts as broken, so calling Break again for it
		// does nothing.
		if (petal_R[i].enabled)
		{
			fragmentpetal_GO[i] = Object.Instantiate(fragmentPetal_Prefab, petal_GO[i].transform.position, Quaternion.Euler(petal_GO[i].transform.eulerAngles)) as GameObject;
			fragmentpetal_GO[i].transform.parent = petal_GO[i].transform;
			fragmentpetal_GO[i].transform.localScale = new Vector3(1f, 1f, 1f);
			// The shared per-petal material switches to the break texture at alpha 0.9, so every
			// fragment piece matches the broken petal.
			materials[i].color = new Color(materials[i].color.r, materials[i].color.g, materials[i].color.b, 0.9f);
			materials[i].mainTexture = breakTexture;
			petal_R[i].enabled = false;
			Transform[] componentsInChildren = fragmentpetal_GO[i].GetComponentsInChildren<Transform>();
			// The loop starts at index 2, so the fragment root at index 0 and the entry at index 1
			// keep their own materials.
			for (int j = 2; j < componentsInChildren.Length; j++)
			{
				componentsInChildren[j].renderer.material = materials[i];
			}
			fragmentpetal_GO[i].GetComponentInChildren<Animation>().animation["Break"].speed = 1.2f;
			fragmentpetal_GO[i].GetComponentInChildren<Animation>().animation.Play();
			GameObject gameObject = Object.Instantiate(breakEffect_Prefab, fragmentpetal_GO[i].transform.position, Quaternion.identity) as GameObject;
			gameObject.transform.parent = fragmentpetal_GO[i].transform;
			gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			// The spark offset is scaled by the ring's scale so it stays near the petal at any
			// size.
			gameObject.transform.Translate(Random.Range(-0.05f, 0.05f) * _effectScale, Random.Range(0.2f, 0.3f) * _effectScale, -0.1f * _effectScale);
			Object.Destroy(gameObject, 0.8f);
			// The coroutine runs on the CoroutineControl instance, not this component, so its
			// lifetime follows that object.
			CoroutineControl.instance.StartCoroutine(DelayParticleEffect(fragmentpetal_GO[i]));
		}
	}

	private IEnumerator DelayParticleEffect(GameObject gO)
	{
		yield return new WaitForSeconds(0.1f);
		// A second spark appears 0.1 s later with a wider random spread and the same 0.8 s life.
		GameObject clone = UnityEngine.Object.Instantiate(breakEffect_Prefab, gO.transform.position, Quaternion.identity) as GameObject;
		clone.transform.parent = gO.transform;
		clone.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		clone.transform.Translate(Random.Range(-0.4f, 0.4f) * _effectScale, Random.Range(0.2f, 0.5f) * _effectScale, -0.1f * _effectScale);
		UnityEngine.Object.Destroy(clone, 0.8f);
	}

	public void Brust()
	{
		// Brust reads every fragmentpetal_GO entry, so every petal must have gone through Break
		// before this call.
		if (!isAllBreak)
		{
			fragment1_T = new List<Transform>();
			for (int i = 0; i < fragmentpetal_GO.Length; i++)
			{
				Transform[] componentsInChildren = fragmentpetal_GO[i].GetComponentsInChildren<Transform>();
				// Index 0 is the fragment root itself; only its descendants are collected.
				for (int j = 1; j < componentsInChildren.Length; j++)
				{
					fragment1_T.Add(componentsInChildren[j]);
				}
			}
			fragment1Force = new List<Vector3>();
			fragment1Parent_T = new List<Transform>();
			for (int k = 0; k < fragment1_T.Count; k++)
			{
				// Each fragment moves under a fresh empty pivot at its own position, so Update can
				// translate the pivot and rotate the fragment independently.
				fragment1Parent_T.Add(new GameObject().transform);
				fragment1Parent_T[k].position = fragment1_T[k].position;
				fragment1_T[k].transform.parent = fragment1Parent_T[k];
				fragment1Parent_T[k].parent = base.transform;
				// The force points away from the centre, with randomness added. For example, a
				// piece 0.3 right of centre with a random 0.2 gets x = 0.5 / 10 = 0.05, which
				// moves 1 unit per second.
				float x = fragment1_T[k].position.x - base.transform.position.x + Random.Range(-1f, 1f);
				float y = fragment1_T[k].position.y - base.transform.position.y + Random.Range(0f, 1f);
				float z = Random.Range(0f, 2f);
				fragment1Force.Add(new Vector3(x / 10f, y / 20f, z / 20f));
			}
			alpha = 0f;
			isAllBreak = true;
			mode = 3;
		}
	}

	public void RemoveEffect()
	{
		if (!isAllBreak)
		{
			mode = 2;
			alpha = 1f;
		}
	}
}
