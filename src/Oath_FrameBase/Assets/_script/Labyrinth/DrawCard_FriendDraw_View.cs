using System.Collections.Generic;
using UnityEngine;

// The lucky-draw screen: the draw machine (DrawCardEffect2) gives out Game.runtimeData.lastLuckyDrawCards as the player pulls the card down.
public class DrawCard_FriendDraw_View : View
{
	public static DrawCard_FriendDraw_View instance;

	public DrawCardEffect2 drawCardEffect;

	private GameObject _finger;

	// The tutorial's pointing finger goes once the player has pulled.
	public static void KillFinger()
	{
		if (instance._finger != null)
		{
			Destroy(instance._finger);
			instance._finger = null;
		}
	}

	public override void Setup(ViewData data)
	{
		haveTitleBar = false;
		haveBackButton = false;
		base.Setup(data);
		instance = this;
		List<Card> cards = Game.runtimeData.lastLuckyDrawCards;
		drawCardEffect.maxDrawCard = cards.Count;
		drawCardEffect.diamondDraw = Game.runtimeData.isDiamondLuckyDraw;
		drawCardEffect.rare = (int)cards[0].rare;
		SetCardTexture(drawCardEffect.card_GO, cards[0].rare);
	}

	public override void OnEnterDidFinish()
	{
		if (Game.tutorialMode)
		{
			_finger = Instantiate(Core.globalPrefab.Finger) as GameObject;
			_finger.transform.parent = transform;
			_finger.transform.position = drawCardEffect.card_GO.transform.position + new Vector3(0f, 0f, -10f);
		}
		base.OnEnterDidFinish();
	}

	// The drawn cards are the player's already: back leaves for the view after the draw, as the draw's result view does.
	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(Game.runtimeData.afterLuckyDrawView);
	}

	// A card's face: each texture holds two faces side by side (the first shares its texture with the card back).
	public void SetCardTexture(GameObject card, Monster.RareType rare)
	{
		int r = (int)rare;
		card.renderer.material = r == 1 ? drawCardEffect.backAndrare1 : r <= 3 ? drawCardEffect.rare2And3 : drawCardEffect.rare4And5;
		float u = r % 2 == 1 ? 0.5f : 0f;
		card.GetComponent<MeshFilter>().mesh.uv = new Vector2[] {
			new Vector2(u, 0f),
			new Vector2(u + 0.5f, 0f),
			new Vector2(u, 1f),
			new Vector2(u + 0.5f, 1f)
		};
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
