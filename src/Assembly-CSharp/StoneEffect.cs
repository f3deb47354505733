/*
 * Places a ring of element stones around an enemy, spins them, and breaks or removes them on
 * request. Init builds one stone per element, each under its own pivot, and starts phase 1. In
 * Update, phase 1 fades the stones in and briefly darkens them, phase 2 fades out broken stones,
 * and phase 3, started by RemoveEffect, fades everything and destroys the object.
 */
using System.Collections;
using UnityEngine;

public class StoneEffect : MonoBehaviour
{
	private GameObject[] stoneList;

	private GameObject[] stoneBreak;

	private Transform[] rota_T;

	private int[] elementArray;

	private bool[] isBreak;

	public Material[] matListReferce;

	/// <summary>
	/// Entries are the reference materials themselves, not copies. Stones of the same element share
	/// one material, and colour changes also reach anything else using it.
	/// </summary>
	private Material[] matList;

	private int phease;

	private float alpha;

	private float rgb;

	private EnemyInstance _enemyInstance;

	public void Init(GameObject[] stone, GameObject[] stoneBreak, int[] elementArray, float effectScale, float width, EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		stoneList = new GameObject[elementArray.Length];
		this.stoneBreak = stoneBreak;
		this.elementArray = elementArray;
		isBreak = new bool[elementArray.Length];
		matList = new Material[elementArray.Length];
		rota_T = new Transform[elementArray.Length];
		for (int i = 0; i < elementArray.Length; i++)
		{
			rota_T[i] = new GameObject().transform;
			rota_T[i].position = base.transform.position;
			rota_T[i].parent = base.transform;
			// Each stone starts width / 2.3 ahead of the centre along z and is then swung about
			// the up axis. Integer maths gives evenly spaced angles; for example, 3 stones sit at
			// 0, 120 and 240 degrees.
			stoneList[i] = Object.Instantiate(stone[i], base.transform.position + new Vector3(0f, 0f, width / 2.3f), Quaternion.identity) as GameObject;
			stoneList[i].transform.RotateAround(base.transform.position, Vector3.up, 360 * i / elementArray.Length);
			stoneList[i].transform.parent = rota_T[i];
			// Each pivot gets a random tilt in 5-degree steps from -20 to 20.
			rota_T[i].eulerAngles = new Vector3(0f, 0f, Random.Range(-4, 5) * 5);
			stoneList[i].transform.localScale = new Vector3(effectScale, effectScale, effectScale * 0.66f);
			// Element codes index matListReferce directly.
			matList[i] = matListReferce[elementArray[i]];
		}
		// The ring tilts 10 degrees forward and turns to match the enemy's facing.
		base.transform.eulerAngles = new Vector3(10f, _enemyInstance.monsterFaceT.eulerAngles.y, 0f);
		phease = 1;
		rgb = 1f;
		base.enabled = true;
	}

	private void Update()
	{
		for (int i = 0; i < elementArray.Length; i++)
		{
			// Every pivot spins at 100 degrees per second around its local y axis.
			rota_T[i].Rotate(0f, Time.deltaTime * -100f, 0f);
		}
		if (phease == 1)
		{
			if (alpha < 0.95f)
			{
				// Alpha rises at 2 per second to 0.95, so it takes about 0.5 s. After that, rgb
				// falls at 1 per second.
				alpha += Time.deltaTime * 2f;
			}
			else
			{
				rgb -= Time.deltaTime;
			}
			for (int j = 0; j < matList.Length; j++)
			{
				if (alpha < 0.95f)
				{
					matList[j].color = new Color(1f, 1f, 1f, alpha);
				}
				else if (rgb > 0.95f)
				{
					// Colour is written only while rgb is above 0.95, so the stones dim only
					// slightly. Below that, rgb still falls.
					matList[j].color = new Color(rgb, rgb, rgb, alpha);
				}
			}
			if (alpha > 0.95f)
			{
				alpha = 0.95f;
				rgb = 1f;
			}
			else if (rgb < 0.9f)
			{
				rgb = 0.9f;
				// Once rgb drops under 0.9, about 0.1 s after fade-in, rgb is pinned at 0.9 for
				// phase 2's target colour.
				phease = 2;
			}
		}
		else if (phease == 2)
		{
			for (int k = 0; k < matList.Length; k++)
			{
				if (isBreak[k] && !stoneList[k].renderer.enabled)
				{
					// Only stones that BreakStone hid fade, easing toward transparent grey.
					matList[k].color = Color.Lerp(matList[k].color, new Color(rgb, rgb, rgb, 0f), Time.deltaTime * 3.5f);
				}
			}
		}
		else if (phease == 3)
		{
			// All stones fade from 0.95 at 2 per second. Once alpha reaches 0, destruction follows
			// 1 s later.
			alpha -= Time.deltaTime * 2f;
			for (int l = 0; l < matList.Length; l++)
			{
				matList[l].color = new Color(1f, 1f, 1f, alpha);
			}
			if (alpha <= 0f)
			{
				Object.Destroy(base.gameObject, 1f);
			}
		}
	}

	public void BreakStone(int i)
	{
		// A stone whose renderer is already off counts as broken, so calling BreakStone again for
		// it does nothing.
		if (stoneList[i].renderer.enabled)
		{
			GameObject gameObject = Object.Instantiate(stoneBreak[i], stoneList[i].transform.position, Quaternion.Euler(stoneList[i].transform.eulerAngles)) as GameObject;
			// The piece is parented only long enough to copy the stone's local scale, then
			// released so it stays put in the world.
			gameObject.transform.parent = base.transform;
			gameObject.transform.localScale = stoneList[i].transform.localScale;
			gameObject.transform.parent = null;
			// Unparenting the stone takes it off its spinning pivot.
			stoneList[i].transform.parent = null;
			// Index 1 is the first transform after the root; that child carries the Break
			// animation.
			gameObject.GetComponentsInChildren<Transform>()[1].animation.Play("Break");
			Object.Destroy(Object.Instantiate(Resources.Load("EatSomeElementGemCanDamage/BreakEffect"), gameObject.transform.position, Quaternion.Euler(gameObject.transform.eulerAngles)) as GameObject, 0.75f);
			stoneList[i].renderer.enabled = false;
			isBreak[i] = true;
			// The break piece lasts 0.8 s, just past the 0.75 s burst effect.
			Object.Destroy(gameObject, 0.8f);
		}
	}

	public void RemoveEffect()
	{
		for (int i = 0; i < stoneList.Length; i++)
		{
			if (stoneList[i] != null)
			{
				// Remaining stones, broken ones included, go back under this object so they are
				// destroyed with it.
				stoneList[i].transform.parent = base.transform;
			}
		}
		// Phase 3 begins after a 0.2 s delay.
		StartCoroutine(SetPhease3());
	}

	private IEnumerator SetPhease3()
	{
		yield return new WaitForSeconds(0.2f);
		phease = 3;
	}
}
