using UnityEngine;

// What is left of a broken gem magic circle: it shows the circle's gems as they were, plays its break animation and is removed.
public class DummyMagicCircle : MonoBehaviour
{
	public tk2dSprite[] gem_tk2d;

	public float lifeTime = 1f;

	public void SetValue(tk2dSprite[] gems, float scale)
	{
		for (int i = 0; i < gem_tk2d.Length; i++)
		{
			gem_tk2d[i].SetSprite(gems[i].Collection, gems[i].spriteId);
			gem_tk2d[i].color = gems[i].color;
		}
		transform.localScale = new Vector3(scale, scale, scale);
		animation.Play();
		Destroy(gameObject, lifeTime);
	}
}
