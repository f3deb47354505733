/*
 * Gameplay overlay that shows the current team's five cards, the chosen helper, and the leader
 * skills of both. WillEnter takes six card objects from Game.runtimeData.teamCardsPool, indices 0
 * to 4 for the team and 5 for the helper, moves them under teamRoot and fills them in. OnDestroy
 * moves them to the cache area so they can outlive this view. OnEnter and OnExit slide
 * playConfirmUI_GO between startPositionX and targetPositionX over 0.2 s.
 */
using System;
using UnityEngine;
using TOS;

public class Overlay_GamePlay_TeamInfo_View : View
{
	public ContainerObject titleDialog_CO;
	public GameObject playConfirmUI_GO;
	public float startPositionX;
	public float targetPositionX;
	public Transform teamRoot;
	public GridViewDataCardIcon helperItem;
	public TextContent mySkillName;
	public TextContent mySkillDesc;
	public TextContent friendSkillName;
	public TextContent friendSkillDesc;
	/// <summary>
	/// Fixed at five to match the WillEnter loop; the helper is kept separately in helperItem.
	/// </summary>
	private GridViewDataCardIcon[] teamItems = new GridViewDataCardIcon[5];
	
	public override void Setup (View.ViewData data = null)
	{
		base.Setup(data);
		_rightBtnName = Locale.t("OK");
	}
	
	public void OnDestroy()
	{
		foreach (GridViewDataCardIcon item in teamItems)
		{
			if(item != null)
			{
				ViewController.MoveViewToCacheObjectsArea(item);
			}
		}
		
		if(helperItem != null)
		{
			ViewController.MoveViewToCacheObjectsArea(helperItem);
		}
	}
	
	public override void WillEnter()
	{
		float posX = 0f;
		// Slots sit 105 units apart from x = 0 (0, 105 … 420); posX ends at 525, so the helper
		// goes at x = 529, y = -30.
		for(int i=0; i<5; i++){
			teamItems[i] = Game.runtimeData.teamCardsPool[i].GetComponent<GridViewDataCardIcon>();
			teamItems[i].transform.parent = teamRoot;
			teamItems[i].transform.localPosition = new Vector3(posX,0,0);
			// An empty slot gets a NONE icon with tap and hover turned off; a filled slot has both
			// turned on.
			if(Game.runtimeData.user.currentTeam.cards[i] != null)
			{
				var dataCardIcon = new DataCardIcon(Game.runtimeData.user.currentTeam.cards[i]);
				dataCardIcon.SetInitAction((data, prefab) => 
					{
					prefab.addOn.BotText_TC.gameObject.SetActive(true);
					// Red and green at 1 with blue at 0.321 gives a yellow label for max-level
					// cards; other cards get white.
					prefab.addOn.BotText_TC.SetColorText("Lv."+data.card.levelString,new Color(1, 1, data.card.level >= data.card.maxLevel ? 0.321f : 1f,1));
				});
				teamItems[i].Init(dataCardIcon);
				teamItems[i].enable = true;
				teamItems[i].enableHover = true;
			}
			else
			{
				var dataCardIcon = new DataCardIcon(DataCardIcon.Type.NONE, 0);
				teamItems[i].Init(dataCardIcon);
				teamItems[i].enable = false;
				teamItems[i].enableHover = false;
			}

			posX += 105;
		}

		//helper
		helperItem = Game.runtimeData.teamCardsPool[5].GetComponent<GridViewDataCardIcon>();
		helperItem.transform.parent = teamRoot;
		helperItem.transform.localPosition = new Vector3(posX+4,-30,0);
		var helperDataCardIcon = new DataCardIcon(Game.runtimeData.currentSelectedHelper.helperCard);
		helperDataCardIcon.SetInitAction((data, prefab) =>
	    {
		    prefab.addOn.BotText_TC.gameObject.SetActive(true);
		    prefab.addOn.BotText_TC.SetColorText("Lv."+data.card.levelString,new Color(1, 1, data.card.level >= data.card.maxLevel ? 0.321f : 1f,1));
	    });
		helperItem.Init(helperDataCardIcon);
		
		_SetLeaderSkill(Game.runtimeData.user.currentTeam.leaderCard);
		_SetHelperSkill(Game.runtimeData.currentSelectedHelper.helperCard);
		base.WillEnter();
	}
	
	private void _SetLeaderSkill(Card card)
	{
		if(card != null && card.leaderSkill != null)
		{
			mySkillName.Text = Locale.t("LABEL_15_1", "@name", card.leaderSkill.name);
			mySkillDesc.Text = card.leaderSkill.description;
		}
		else
		{
			mySkillName.Text = string.Empty;
			mySkillDesc.Text = string.Empty;
		}
	}
	
	private void _SetHelperSkill(Card card)
	{
		// For an anonymous helper the skill name is still shown, but the description is replaced
		// by the DIALOG_76 text and both use the red beat material; otherwise that material is
		// removed before the real skill is shown.
		if(Game.runtimeData.currentSelectedHelper.anonymous == 1)
		{
			friendSkillName.Text = (card != null && card.leaderSkill != null) ? Locale.t("LABEL_15_1", "@name", card.leaderSkill.name) : string.Empty;
			friendSkillDesc.Text = Locale.t("DIALOG_76");
			
			friendSkillName.SetSharedMaterial(PresetAnimation.redBeatText_M);
			friendSkillDesc.SetSharedMaterial(PresetAnimation.redBeatText_M);
		}
		else 
		{
			if(card != null && card.leaderSkill != null)
			{
				friendSkillName.removeSharedMaterial();
				friendSkillDesc.removeSharedMaterial();
				
				friendSkillName.Text = Locale.t("LABEL_15_1", "@name", card.leaderSkill.name);
				friendSkillDesc.Text = card.leaderSkill.description;
			}
			else 
			{
				friendSkillName.Text = string.Empty;
				friendSkillDesc.Text = string.Empty;
			}
		}
	}
	
	public override void RightPressed()
	{
		// The OK button behaves like back and returns to the gameplay main menu.
		BackPressed();
		base.RightPressed();
	}
	
	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
		base.BackPressed();
	}
	
	public override float OnEnter()
	{
		// Snapping to the start position before tweening makes each slide begin from the same
		// spot; OnExit runs the same move in reverse.
		playConfirmUI_GO.transform.localPosition = new Vector3(startPositionX, playConfirmUI_GO.transform.localPosition.y, playConfirmUI_GO.transform.localPosition.z);
		iTween.MoveTo(playConfirmUI_GO, iTween.Hash("x", targetPositionX, "islocal", true, "time", 0.2f));
		titleDialog_CO.OnEnter();
		return base.OnEnter();
	}
	
	public override float OnExit()
	{
		playConfirmUI_GO.transform.localPosition = new Vector3(targetPositionX, playConfirmUI_GO.transform.localPosition.y, playConfirmUI_GO.transform.localPosition.z);
		iTween.MoveTo(playConfirmUI_GO, iTween.Hash("x", startPositionX, "islocal", true, "time", 0.2f));
		titleDialog_CO.OnExit();
		return base.OnExit();
	}
}
