/*
 * Shows five sacrifice-card slots for a monster upgrade and prices the upgrade in gold. Setup
 * borrows the first five icons of the shared Game.runtimeData.teamCardsPool and lays them out
 * under the background. loadSacrificeList fills the slots, tints special cards and writes the
 * cost. OnDestroy returns the icons to the cache area. Setup must come before loadSacrificeList,
 * which uses the slots it fills.
 */
using System;
using UnityEngine;

public class PowerUpMenu_Prefab : ContainerObject
{
	public GameObject background_GO;
	private Transform _cachedBackground_T; 
	
   	public GridViewDataCardIcon[] sacrificeList = new GridViewDataCardIcon[5];
	
	public TextMesh sourceMonster_TM;
	
	public TextMesh gold_TM;
	public int mergeCoin = 0;
	 
	
	/// <summary>
	/// Looks up the background's Transform on first use and caches it.
	/// </summary>
	private Transform _background_T
	{
		get
		{
			if (this._cachedBackground_T == null)
				this._cachedBackground_T = background_GO.GetComponent<Transform>();
			return this._cachedBackground_T;
		}
	}
	
	/// <summary>
	/// The icons are borrowed from the pool, so they are moved to the cache area instead of being
	/// destroyed with the menu.
	/// </summary>
	public void OnDestroy()
	{
		foreach(GridViewDataCardIcon dataCard in sacrificeList)
		{
			if (dataCard != null)
				ViewController.MoveViewToCacheObjectsArea(dataCard);
		}
	}
	
	public override void Setup()
	{
		float startX = -299f;
		float startY = 51f;
		
		// The pool grows by one per pass while it holds fewer than five, so index i always exists.
		// For example, a pool of 3 gains entries at i = 3 and i = 4.
		for (int i = 0; i < 5; i++)
		{
			if (Game.runtimeData.teamCardsPool.Count < 5)
				Game.runtimeData.teamCardsPool.Add(Instantiate(Core.globalPrefab.GridViewDataCardIcon) as GameObject);
	    	
			sacrificeList[i] = Game.runtimeData.teamCardsPool[i].GetComponent<GridViewDataCardIcon>();
			sacrificeList[i].onTap = null;
			sacrificeList[i].Setup();
			sacrificeList[i].transform.parent = this.background_GO.transform;
			sacrificeList[i].transform.localPosition = new Vector3(startX, startY, -2f);
			
			// The slots step 124 units to the right, at x = -299, -175, -51, 73 and 197.
			startX = startX + 124f;
		}
	}
	
	public bool loadSacrificeList(Card[] sacrificeCards)
	{
		bool flag = false;
		int totalBonus = 0;
		int totalSacrifice = 0;
		
		// sacrificeCards must have at least five entries, because it is indexed up to
		// sacrificeList.Length.
		for (int i = 0; i < sacrificeList.Length; i++)
		{
			if (sacrificeCards[i] != null)
			{
				DataCardIcon data = new DataCardIcon(sacrificeCards[i]);
				data.SetInitAction((dataIcon, viewIcon) => {
					viewIcon.addOn.BotText_TC.gameObject.SetActive(true);
					viewIcon.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
				});
				sacrificeList[i].Init(data);
				
				flag = true;
				totalSacrifice++;
				
				// Perfect-merge cards get a gold border, skill-up cards a cyan border, and the
				// three bonus flags the configured bonus color. Other flags get no border.
				switch(sacrificeCards[i].flags)
				{
				case Monster.Flag.PERFECT_MERGE:
					sacrificeList[i]._cardIcon.SetShinningBorder(true, new Color(1f, 0.925f, 0.282f));
					break;
				case Monster.Flag.SKILL_LEVEL_UP:
					sacrificeList[i]._cardIcon.SetShinningBorder(true, new Color(0.45f, 1f, 1f));
					break;
				case Monster.Flag.BONUS_INC_1:
				case Monster.Flag.BONUS_INC_2:
				case Monster.Flag.BONUS_INC_3:
					sacrificeList[i]._cardIcon.SetShinningBorder(true, Core.Config.COLOR.CARD_BONUS);
					break;
				}
				
				totalBonus += sacrificeCards[i].bonus;
			}
			else
			{
				sacrificeList[i].Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
			}
		}
		
		// The target's own bonus is added only when at least one sacrifice is present.
		if (flag)
		{
			totalBonus += Game.runtimeData.monsterUpgradeTarget.bonus;
		}
		
		Watchdog.Log("Upgrade formula: " + Game.runtimeData.monsterUpgradeTarget.mergeCoin 
			+ " * " + totalSacrifice + " + " + totalBonus + " * " + Core.Config.UPGRADE_CARDBOUNS_COST);
		
		// Example: target mergeCoin 100, two sacrifices and a total bonus of 3 give 200 + 3 ×
		// UPGRADE_CARDBOUNS_COST. With no sacrifices the cost is 0.
		mergeCoin = Game.runtimeData.monsterUpgradeTarget.mergeCoin * totalSacrifice 
					+ totalBonus * Core.Config.UPGRADE_CARDBOUNS_COST;
		gold_TM.text = Locale.t("LABEL_17_1", "@num", Common.number(mergeCoin));
		gold_TM.GetComponent<TextContent>().SetColorText(gold_TM.text, gold_TM.GetComponent<TextContent>().color);
		
		// Returns true when any slot holds a card.
		return flag;
	}
}
