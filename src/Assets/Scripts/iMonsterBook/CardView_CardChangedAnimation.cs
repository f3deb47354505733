/*
 * Plays a card-change reveal. A white overlay fades out while a stone sprite pops, then grows and
 * fades, and a rarity badge scales in for cards of four or more stars. When the overlay fade ends,
 * a coroutine waits one second, starts the finish particles, stops the rare particles, fades the
 * badge and then calls onComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardView_CardChangedAnimation : iMonoBehaviour
{
	public tk2dSprite overlay_Sprite;
	public ParticleSystem finish01_PS;
	public ParticleSystem finish02_PS;
	public GameObject rare_GO;
	public tk2dSprite rare_Sprite;
	public ParticleSystem rare01_PS;
	public ParticleSystem rare02_PS;
	public tk2dSprite stones_Sprite;

	public void Play(Card card, CardView_CardMonster monster, Action onComplete)
	{
		this.overlay_Sprite.color = new Color(1f, 1f, 1f, 1f);
		AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_04);

		Common.iTweenTo(base.gameObject, 0.2f, delegate(float size)
		{
			this.stones_Sprite.scale = new Vector3(size, size, 1f);
		}, delegate
		{
			// This runs after the 0.2 s pop and scales up while it fades out; for example, offset
			// 0.5 gives scale 1.5 and alpha 0.5.
			Common.iTweenTo(base.gameObject, 2.5f, delegate(float offset)
			{
				float num = 1f + offset;
				float a = 1f - offset;
				this.stones_Sprite.scale = new Vector3(num, num, 1f);
				this.stones_Sprite.color = new Color(1f, 1f, 1f, a);
			}, delegate
			{
			}, iTween.EaseType.easeInExpo);
		}, iTween.EaseType.linear);

		// Stars of 7 or more match no case, so the badge below still shows with whatever sprite it
		// last held.
		switch (card.star)
		{
		case 4:
			this.rare_Sprite.SetSprite("Rare_Normal");
			break;
		case 5:
			this.rare_Sprite.SetSprite("Rare_Super");
			break;
		case 6:
			this.rare_Sprite.SetSprite("Rare_Legendary");
			break;
		}

		monster.SetActive(true);
		monster.FadeOutOverlay();

		if (card.star >= 4)
		{
			// Starting at zero lets the easeOutBack tween grow the badge from nothing; its scale
			// is 0.7 of the tween value, while alpha uses the full value.
			this.rare_Sprite.scale = new Vector3(0f, 0f, 0f);
			this.rare_GO.SetActive(true);
			Common.iTweenTo(this.rare_GO, 0.25f, delegate(float offset)
			{
				this.rare_Sprite.color = new Color(1f, 1f, 1f, offset);
				offset *= 0.7f;
				this.rare_Sprite.scale = new Vector3(offset, offset, offset);
			}, delegate
			{
			}, iTween.EaseType.easeOutBack);
		}

		Common.iTweenTo(this.overlay_Sprite.gameObject, 0.2f, delegate(float alpha)
		{
			this.overlay_Sprite.color = new Color(1f, 1f, 1f, 1f - alpha);
		}, delegate
		{
			// onComplete fires about 2 s after Play: 0.2 s of overlay fade, a 1 s wait and a 0.8 s
			// badge fade.
			base.StartCoroutine(this._CardChanged(onComplete));
		}, iTween.EaseType.linear);
	}

	private IEnumerator _CardChanged(Action onComplete)
	{
		yield return new WaitForSeconds(1f);

		this.finish01_PS.Play();
		this.finish02_PS.Play();
		this.rare01_PS.Stop();
		this.rare02_PS.Stop();

		Common.iTweenTo(base.gameObject, 0.8f, delegate(float alpha)
		{
			this.rare_Sprite.color = new Color(1f, 1f, 1f, 1f - alpha);
		}, delegate
		{
			onComplete();
		}, iTween.EaseType.linear);
		yield break;
	}
}
