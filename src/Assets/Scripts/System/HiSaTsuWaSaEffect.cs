using UnityEngine;

// The cut-in shown when a team member uses its special skill: the member's picture over light in the colour of its element.
public class HiSaTsuWaSaEffect : MonoBehaviour
{
	public Renderer monster_R;
	public Renderer[] element_Rs;
	public ParticleSystem[] element_PSs;

	public void Init(int element, int monsterId)
	{
		monster_R.material.mainTexture = Labyrinth.GetMonsterTex(monsterId);
		Color c = Element.ELEMENTCOLOR[element];
		foreach (Renderer r in element_Rs)
		{
			r.material.color = c;
		}
		foreach (ParticleSystem ps in element_PSs)
		{
			ps.startColor = c;
		}
	}
}
