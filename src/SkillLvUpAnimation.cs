using System;
using UnityEngine;

// The banner of a monster's skill level up, with the monster's icon.
public class SkillLvUpAnimation : BannerAnimation
{
	public Transform cardContainer;

	protected override TOS.SfxId sound
	{
		get { return TOS.SfxId.MONSTER_SKILL_LEVEL_UP; }
	}

	public void PlayStep1(Action onComplete, Card card, string title, string message)
	{
		CardIcon.Create(card, cardContainer);
		PlayStep1(onComplete, title, message);
	}
}
