using UnityEngine;

// The charge that flies into a team member when an enemy fills the team's skills: coloured by the member's element, faded out by DestroyEffect.
public class ChargeEffectControl : MonoBehaviour
{
	const float fadeTime = 0.5f;

	public void Init(int element)
	{
		Color c = Element.ELEMENTCOLOR[element];
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			ps.startColor = c;
		}
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.material.color = c;
		}
	}

	// Stops emitting and removes the effect once the last particles have faded.
	public void DestroyEffect()
	{
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			ps.Stop();
		}
		Destroy(gameObject, fadeTime);
	}
}
