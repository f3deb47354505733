/*
 * Fills the battle result panel and plays its banners in order. Setup clears the texts, the tap
 * handler and the loot icons of an earlier showing. Init then writes the gains, lays out the loot
 * icons and builds a list of banner steps, each given a callback that starts the next.
 * _PlayBanners walks that list and, once past its end, arms the tap that goes to the floor list;
 * OnExit removes that tap again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The battle result panel: the exp, coins and friend points the floor gave, an icon for each loot, then the
// level-up / stage-clear / new-record banners in turn; after them a tap goes back to the floor list.
public class WorldMap_GamePlayResult_Actions : MonoBehaviour
{
	private const int ICONS_PER_ROW = 5;

	public ContainerObject container;
	public TextContent exp_TC;
	public TextContent coin_TC;
	public TextContent friendPoint_TC;
	public Transform lootContainer_T;
	public Button tapDetection_Btn;

	public void Setup()
	{
		container.Setup();
		// Without this, an onTap armed by an earlier result would let a tap leave the panel before
		// the new banners end.
		tapDetection_Btn.CleanEvents();
		exp_TC.Text = string.Empty;
		coin_TC.Text = string.Empty;
		friendPoint_TC.Text = string.Empty;
		foreach (Transform child in lootContainer_T)
		{
			Destroy(child.gameObject);
		}
	}

	// The header walks in with the player's new exp, level and coins (the view's exit brings back the footer).
	public void Init(GameJSON.FloorClear.Data data)
	{
		MenuLayer.WalkInHeader();
		container.OnEnter();
		exp_TC.Text = "+" + Common.number(data.expGain);
		coin_TC.Text = "+" + Common.number(data.coinGain);
		friendPoint_TC.Text = "+" + Common.number(data.friendpoint);

		int count = 0;
		// A null loots list is read as empty.
		foreach (GameJSON.LootItem item in data.loots ?? new GameJSON.LootItem[0])
		{
			Loot loot = new Loot(item);
			Transform icon;
			if (loot.type == Loot.Type.MONSTER)
			{
				icon = CardIcon.Create(loot.card, lootContainer_T).transform;
			}
			else if (loot.type == Loot.Type.ITEM)
			{
				icon = MenuIcon.Create(MenuIcon.ItemId2Type(loot.itemId), lootContainer_T).transform;
			}
			else
			{
				// Loot of any other type gets no icon and takes no grid slot, because count is not
				// raised.
				continue;
			}
			// Five icons to a row: the 8th icon (count 7) sits at column 2, row 1, so at (240,
			// -130).
			icon.localPosition = new Vector3(120f * (count % ICONS_PER_ROW), -130f * (count / ICONS_PER_ROW), -10f);
			count++;
		}

		List<Action<Action>> banners = new List<Action<Action>>();
		if (data.levelUp)
		{
			banners.Add(next => _Banner<LevelupAnimation>(ResourcesManager.PrefabLoader.ID.LevelupAnimation_Prefab).PlayStep1(next, Locale.t("LABEL_18_1", "@num", Game.runtimeData.user.level.ToString()), Game.runtimeData.user.currentStamina + "/" + Game.runtimeData.user.maxStamina));
		}
		if (data.stageClear)
		{
			banners.Add(next => _Banner<StageClearAnimation>(ResourcesManager.PrefabLoader.ID.StageClearAnimation_Prefab).PlayStep1(next, Game.runtimeData.currentStage.name, Game.runtimeData.currentFloor.name));
		}
		if (data.breakRecord)
		{
			banners.Add(next => _Banner<BreakRecordAnimation>(ResourcesManager.PrefabLoader.ID.BreakRecordAnimation_Prefab).PlayStep1(next));
		}
		_PlayBanners(banners, 0);
	}

	public void OnExit()
	{
		tapDetection_Btn.CleanEvents();
		container.OnExit();
	}

	private T _Banner<T>(ResourcesManager.PrefabLoader.ID id) where T : MonoBehaviour
	{
		T banner = ResourcesManager.PrefabLoader.Load<T>(id, transform);
		banner.transform.localPosition = new Vector3(0f, 0f, -250f);
		return banner;
	}

	private void _PlayBanners(List<Action<Action>> banners, int index)
	{
		// With no banners, index 0 already equals Count and the tap is armed at once.
		if (index < banners.Count)
		{
			// Each banner calls its callback when it is done, which starts the next one; the chain
			// ends when index reaches Count.
			banners[index](() => _PlayBanners(banners, index + 1));
			return;
		}
		tapDetection_Btn.onTap = () => {
			// The handler clears itself first, so a second tap cannot switch views again.
			tapDetection_Btn.CleanEvents();
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR);
		};
	}
}
