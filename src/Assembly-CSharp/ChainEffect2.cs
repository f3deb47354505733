/*
 * Manages a group of chain transforms around one object. SetEffectGroup places each newly added
 * chain according to its position in the list. LockEffect plays a scale animation on this object
 * and a lock rotation on every chain. UnLockChain and UnLockEffect share chainCount, which counts
 * chains that are still locked. UnLockChain decrements it without removing the chain from the
 * list, so indices stay stable.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChainEffect2 : MonoBehaviour
{
	public List<Transform> chainGroup_T;

	/// <summary>
	/// Counts chains still locked: it goes up in SetEffectGroup and down in UnLockChain.
	/// </summary>
	private float chainCount;

	public void SetEffectGroup(Transform chain_t)
	{
		chainGroup_T.Add(chain_t);
		chainCount += 1f;
		// The switch uses the new chain's index. Indices 0 and 1 sit on the +0.2 side, 2 and 3 on
		// the -0.2 side, and 4 and 5 are not moved. Even indices get a z of 0 or 180 plus jitter;
		// odd ones get 90 plus jitter. An index above 5 is stored and counted but not positioned.
		switch (chainGroup_T.Count - 1)
		{
		case 0:
			chain_t.Translate(0f, 0.2f, 0f);
			chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, Random.Range(0, 2) * 180f + Random.Range(-10f, 10f));
			break;
		case 1:
			// The 90-degree rotation comes before Translate, so the 0.2 step follows the rotated
			// local y axis.
			chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, 90f);
			chain_t.Translate(0f, 0.2f, 0f);
			chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, chain_t.eulerAngles.z + Random.Range(-10f, 10f));
			break;
		case 2:
			chain_t.Translate(0f, -0.2f, 0f);
			chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, Random.Range(0, 2) * 180f + Random.Range(-10f, 10f));
			break;
		case 3:
			chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, 90f);
			chain_t.Translate(0f, -0.2f, 0f);
			chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, chain_t.eulerAngles.z + Random.Range(-10f, 10f));
			break;
		case 4:
			chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, Random.Range(0, 2) * 180f + Random.Range(-10f, 10f));
			break;
		case 5:
			chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, 90f);
			chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, chain_t.eulerAngles.z + Random.Range(-10f, 10f));
			break;
		}
	}

	public void LockEffect()
	{
		animation.Play("ChainScaleBig");
		for (int i = 0; i < chainGroup_T.Count; i++)
		{
			chainGroup_T[i].animation.Play("ChainRotaLock");
		}
	}

	public void UnLockEffect()
	{
		if (base.gameObject != null)
		{
			animation.Play("ChainScaleSmall");
			DestroyEffect();
		}
		for (int num = chainGroup_T.Count; num >= 0; num--)
		{
			// Only the chain whose index equals chainCount - 1 plays the unlock. For example, with
			// 3 chains and one UnLockChain call, chainCount is 2 and index 1 plays.
			if (chainCount - 1f == (float)num && chainGroup_T[num] != null)
			{
				chainGroup_T[num].animation.Play("ChainRotaUnLock");
			}
		}
	}

	public void UnLockChain(int i)
	{
		if (i < chainGroup_T.Count && chainGroup_T[i] != null)
		{
			chainGroup_T[i].animation.Play("ChainRotaUnLock");
			chainCount -= 1f;
		}
	}

	public void DestroyEffect()
	{
		// The 0.33 s delay lets the scale and unlock animations run before the object goes.
		Object.Destroy(base.gameObject, 0.33f);
	}
}
