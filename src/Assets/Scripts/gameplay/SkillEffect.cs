using UnityEngine;

// The big effect of an active skill over the enemies: effect effectID at the effect point, with the attack
// sound of the caster's element. It goes when it has played, or with the battle's skill effects.
public class SkillEffect
{
	public void largeEffect(int effectID, int element)
	{
		AudioController.sfx.Play(Sound1.instance.middleAttackEffect[element]);
		Transform at = BriviriaParticleBank.instance.EffectPos_T;
		GameObject effect = (GameObject)Object.Instantiate(Labyrinth.instance.GetEffect(effectID, false), at.position, at.rotation);
		effect.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		// It is destroyed after 2 s; the parent lets the battle clear it sooner.
		Object.Destroy(effect, 2f);
	}
}
