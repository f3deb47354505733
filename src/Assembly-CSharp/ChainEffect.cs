/*
 * Randomises the rest pose of a three-part chain effect once, then plays its lock animation. Start
 * tilts chain1_T and chain2_T, and nudges and tilts chain3_T, before LockEffect. Callers use
 * UnLockEffect and DestroyEffect later.
 */
using UnityEngine;

public class ChainEffect : MonoBehaviour
{
	public Transform chain1_T;

	public Transform chain2_T;

	public Transform chain3_T;

	private void Start()
	{
		// Each tilt adds a random angle in [-10, 10) degrees to the current z rotation, so the
		// chains never line up the same way twice.
		chain1_T.eulerAngles = new Vector3(chain1_T.eulerAngles.x, chain1_T.eulerAngles.y, chain1_T.eulerAngles.z + Random.Range(-10f, 10f));
		chain2_T.eulerAngles = new Vector3(chain2_T.eulerAngles.x, chain2_T.eulerAngles.y, chain2_T.eulerAngles.z + Random.Range(-10f, 10f));
		// Translate defaults to local space, so this shifts chain3_T by up to 0.12 along its own x
		// axis.
		chain3_T.Translate(Random.Range(-0.12f, 0.12f), 0f, 0f);
		chain3_T.eulerAngles = new Vector3(chain3_T.eulerAngles.x, chain3_T.eulerAngles.y, chain3_T.eulerAngles.z + Random.Range(-10f, 10f));
		LockEffect();
		// All setup runs here once; turning the component off afterwards leaves the animation
		// playing on its own.
		base.enabled = false;
	}

	public void LockEffect()
	{
		animation.Play("LockSkill");
	}

	public void UnLockEffect()
	{
		animation.Play("UnLockSkill");
	}

	public void DestroyEffect()
	{
		Object.Destroy(base.gameObject);
	}
}
