/*
 * A team summary panel with five card slots taken from the shared teamCardsPool, a cost under each
 * card, totals for HP and cost, five elemental attacks plus recovery, and the leader skill. Setup
 * resets everything to empty and caches five tab sprite ids. setCardAt and setDatas then fill the
 * panel, and ChangeTab swaps the tab sprite. HP or attack values of zero or less, and a cost above
 * the team size, are drawn with the red beat material.
 */
using System;
using UnityEngine;

public class multiTeamView_Prefab: ContainerObject 
{
	/// <summary>
	/// Overridden with an empty body, so fade steps change nothing on this panel.
	/// </summary>
	protected override void FadeInUpdate(float i)
	{
	}
	
	public GameObject teamDataBackground_GO;
	public GameObject teamBackground_GO;
	public GameObject skillBackground_GO;
	public GridViewDataCardIcon[] items;
	public Transform gridRoot_T;
	public TextContent[] cardCosts;
	public TextMesh totalHP;
	public TextMesh totalCost;
	public TextMesh[] attackValues;
	public TextContent leaderSkill;
	public TextMesh leaderSkillDescription;
	public TextMesh title_totalHP;
	public TextMesh title_totalCost;
	public TextMesh[] title_AttackValues;
	public TextMesh title_Recover;
	public TapButton[] tabs;
	public Color[] colors;
	
	public float TARGETPOSITIONX = 320f;
	public float ORIGINPOSITIONX = 960f;
	
	private string _tab1SpriteName = "tab_1";
	private string _tab2SpriteName = "tab_2";
	private string _tab3SpriteName = "tab_3";
	private string _tab4SpriteName = "tab_4";
	private string _tab5SpriteName = "tab_5";
	
	private int[] _tab_IDs = new int[5];
	public tk2dSprite spriteTexture;
	
	/// <summary>
	/// The icons are pooled, so they go back to the cache area instead of being destroyed.
	/// </summary>
	public void OnDestroy()
	{
		foreach(GridViewDataCardIcon dataCard in items)
		{
			if (dataCard != null)
				ViewController.MoveViewToCacheObjectsArea(dataCard);
		}
	}
	
	public override void Setup()
	{
		float startX = 0;		
		// This takes the same first five pooled icons that PowerUpMenu_Prefab also borrows.
		for (int i = 0; i < 5; i++)
		{
			if (Game.runtimeData.teamCardsPool.Count < 5)
				Game.runtimeData.teamCardsPool.Add(Instantiate(Core.globalPrefab.GridViewDataCardIcon) as GameObject);
	    	
			items[i] = Game.runtimeData.teamCardsPool[i].GetComponent<GridViewDataCardIcon>();
			items[i].Setup();
			items[i].transform.parent = gridRoot_T;
			items[i].transform.localPosition = new Vector3(startX, 0, 0);
			
			// The slots sit at x = 0, 123, 246, 369 and 492, each starting empty.
			startX = startX + 123f; 
			
			items[i].Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
		}
		
		foreach (TextMesh item in attackValues)
		{
			item.text = "0";
		}
		
		totalHP.text = "0";
		totalCost.text = "0";
		
		leaderSkill.Text = string.Empty;
		leaderSkillDescription.GetComponent<TextContent>().Text = string.Empty;
		
		this._tab_IDs[0] = this.spriteTexture.GetSpriteIdByName(_tab1SpriteName);
		this._tab_IDs[1] = this.spriteTexture.GetSpriteIdByName(_tab2SpriteName);
		this._tab_IDs[2] = this.spriteTexture.GetSpriteIdByName(_tab3SpriteName);
		this._tab_IDs[3] = this.spriteTexture.GetSpriteIdByName(_tab4SpriteName);
		this._tab_IDs[4] = this.spriteTexture.GetSpriteIdByName(_tab5SpriteName);		
	}
	
	/// <summary>
	/// which must be 0 to 4 to index items and cardCosts. A null card empties the slot and its cost
	/// text.
	/// </summary>
	public void setCardAt(int which, Card in_card)
	{
		if (in_card != null)
		{
			DataCardIcon data = new DataCardIcon(in_card);
			data.SetInitAction((dataIcon, prefab) => {
				prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
				prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
			});
			
			items[which].Init(data);
			cardCosts[which].Text = Locale.t("LABEL_10_1", "@num", in_card.size.ToString());
		 
  		}
		else
		{
			items[which].Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
			cardCosts[which].Text = string.Empty;
		}
	}
	
	public void setDatas(Team team)
	{
		this.totalHP.text = team.totalHP.ToString();
		
		// Total HP of zero or less is shown red; otherwise the tint is removed.
		if (team.totalHP <= 0)
			this.totalHP.GetComponent<TextContent>().SetSharedMaterial(PresetAnimation.redBeatText_M);
		else
			this.totalHP.GetComponent<TextContent>().removeSharedMaterial();
		
		// Example: "28/30". Red appears only when the cost exceeds the team size, so 30/30 stays
		// plain.
		this.totalCost.text = team.totalCost + "/" + Game.runtimeData.user.teamSize;
		if (team.totalCost > Game.runtimeData.user.teamSize)
			this.totalCost.GetComponent<TextContent>().SetSharedMaterial(PresetAnimation.redBeatText_M);
		else
			this.totalCost.GetComponent<TextContent>().removeSharedMaterial();
		
		// The order water, fire, grass, light, dark, recover maps to attackValues indices 0 to 5,
		// so attackValues needs at least six entries.
		int[] cardValues = new int[]{
			team.attackWater,
			team.attackFire,
			team.attackGrass,			
			team.attackLight,
			team.attackDark,
			team.recover
		};
		
		for (int i = 0; i < cardValues.Length; i++)
		{
			attackValues[i].text = cardValues[i].ToString();
			
			if (cardValues[i] <= 0)
				attackValues[i].GetComponent<TextContent>().SetSharedMaterial(PresetAnimation.redBeatText_M);
			else
				attackValues[i].GetComponent<TextContent>().removeSharedMaterial();
		}
 
		// The leader is the card in slot 0. A skillId of 0 shows the MENU_41 name with no
		// description, and an empty slot clears both labels.
		if (team.cards[0] != null)
		{
			if (team.cards[0].leaderSkill.skillId != 0)
			{
				leaderSkill.Text = Locale.t("LABEL_15_1", "@name", team.cards[0].leaderSkill.name);
				leaderSkillDescription.GetComponent<TextContent>().Text = team.cards[0].leaderSkill.description;
			}
			else
			{
				leaderSkill.Text = Locale.t("LABEL_15_1", "@name", Locale.t("MENU_41"));
				leaderSkillDescription.GetComponent<TextContent>().Text = string.Empty;				
			}
		
		}
		else
		{
			leaderSkill.Text = string.Empty;
			leaderSkillDescription.GetComponent<TextContent>().Text = string.Empty;
		}
	}
	
	/// <summary>
	/// i indexes the five ids cached in Setup, so only 0 to 4 are valid.
	/// </summary>
	public void ChangeTab(int i)
	{
		this.spriteTexture.spriteId = this._tab_IDs[i];
	}
}
