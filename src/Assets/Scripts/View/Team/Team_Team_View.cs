/*
 * Drives the team screen, which shows up to five teams as tabs, each with five card slots.
 * ShouldEnterScene connects each tab to SwitchTeamRoom and each slot to PromptOptions, opens the
 * current team, and puts a chain object on every tab at or beyond the user's teamRoom. Resetting a
 * team or editing a slot changes the shared Game.runtimeData. When the view is left through a tab
 * switch, _onSwitchingView decides whether to let the user go: it blocks the exit when no unlocked
 * team has a lead card or when a team is over cost, and otherwise saves changed teams.
 * SetOriginTeamCardID and CheckTeamChange compare a stored snapshot of card ids with a new lineup.
 */
using System.Linq;
using UnityEngine;
using TOS;

public class Team_Team_View : View
{
	public multiTeamView_Prefab teamView;

	/// <summary>
	/// Snapshot of card ids per slot, written by SetOriginTeamCardID and read by CheckTeamChange;
	/// -1 marks an empty slot.
	/// </summary>
	private int[] _teamCardIDs = new int[5];

	public GameObject p_Chain;

	public GameObject newSlotBadge;
	
	public override void Setup(ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_1");
		_leftBtnName = Locale.t("MENU_32");
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		// The reset needs confirmation: only the OK button runs _ResetTeam, and Cancel has a null
		// action.
		this.titleBar.EnableButton(Locale.t("MENU_31"), MenuTitleBar.ButtonType.RESET, delegate()
		{
			DialogBuilder diagBuilder = new DialogBuilder();
			diagBuilder.SetTitle(Locale.t("DIALOG_38"));
			diagBuilder.AddButton(Locale.t("LABEL_OK"), delegate()
			{
				this._ResetTeam();
			}, false, true, 500f, false, 0, false);
			diagBuilder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false);
			diagBuilder.Show(false);
		});
	}
	
	private void PromptOptions(int index)
	{
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		// The slot index reaches the next view only through Game.runtimeData.userDeckCurrentIndex,
		// since the view data argument is null, so it has to be set before SwitchView.
		Game.runtimeData.userDeckCurrentIndex = index;
		ViewController.SwitchView(ViewIndex.TEAM_SELECTION_SINGLE, null);
	}
	
	void OnEnable()
	{
		// The handler is added in OnEnable and removed in OnDisable, so it is attached only while
		// the view is enabled and is not added twice.
		this.onSwitchingView += _onSwitchingView;
	}
	
	void OnDisable()
	{
		this.onSwitchingView -= _onSwitchingView;	
	}
	
	/// <summary>
	/// Builds a state code: 0 lets the user leave, 1 means no unlocked team has a lead card, 2
	/// means a team is over cost. When isSwitchTab is set, every path either clears
	/// ViewController.waiting or shows a dialog whose OK clears it.
	/// </summary>
	private void _onSwitchingView()
	{
		if(Game.tutorialMode)
		{
			MenuLayer.KillTutorMask();
		}
		// check if all teams are empty
		int firstEmptyIndex = 0;
		// The code starts at 1, as if every team were empty, and any unlocked team with a card in
		// slot 0 drops it to 0. For example, with teamRoom 3 and a lead card only in team 2, the
		// result is 0.
		firstEmptyIndex = 1;
		for(int i=0; i < Game.runtimeData.user.teamRoom; i++)
		{
			if(Game.runtimeData.user.teams[i].cards[0] != null)
			{
				firstEmptyIndex = 0;
			}
		}
		// check if cost reach limit
		int overCostTeamIndex = Game.runtimeData.user.teamOverCost;
		// The code treats -1 as no team over cost. The cost check runs only when some team has a
		// lead card, so empty teams take precedence with code 1.
		if(0 == firstEmptyIndex && -1 != overCostTeamIndex)
		{
			firstEmptyIndex = 2;
		}
		
		// For a switch that is not a tab switch, no checks run and waiting is cleared at once.
		if(ViewController.isSwitchTab)
		{
			DialogBuilder diagBuilder = new DialogBuilder();
			switch(firstEmptyIndex)
			{
				case 0: // ok
					if(Game.runtimeData.teamChanged)
					{
						// SaveTeams takes a callback, so waiting stays true and teamChanged stays
						// set until that callback runs.
						Game.SaveTeams(delegate()
						{
							// check tutorial mode
							if(Game.tutorialMode)
							{
								TutorialController.Continue();
							}
							Game.runtimeData.teamChanged = false;
							ViewController.waiting = false;
						});	
					}
					else
					{
						ViewController.waiting = false;
					}
					break;
					
				case 1: // cannot leave team view
					diagBuilder.SetMessage(Locale.t("DIALOG_20"));
					diagBuilder.AddButton(Locale.t("LABEL_OK"), delegate()
					{
						Game.runtimeData.teamChanged = false;
						ViewController.waiting = false;	
						// OK clears teamChanged without saving and switches back to the team tab,
						// which keeps the user on this screen.
						ViewController.SwitchView(ViewIndex.TEAM_TAB_TEAM);
					},
					false, true, 500f, false, 0, false);
					diagBuilder.Show(false);
					break;
					
				case 2:
					// Makes the over-cost team current before the dialog, so that team is the one
					// selected on return.
					Game.SetCurrentTeamIndex(overCostTeamIndex, false);
					diagBuilder.SetTitle(Locale.t("DIALOG_67"));
					diagBuilder.AddButton(Locale.t("LABEL_OK"), delegate()
					{
						Game.runtimeData.teamChanged = false;
						ViewController.waiting = false;				
						ViewController.SwitchView(ViewIndex.TEAM_TAB_TEAM);
					},
					false, true, 500f, false, 0, false);
			
					diagBuilder.Show(false);
					break;
			}
		}
		else
		{
			ViewController.waiting = false;
		}
	}
	
	public void SwitchTeamRoom(int index, bool playSound=true) // index from 0 ~ 4
	{
		if(Game.runtimeData.user.teamRoom >= (index+1))
		{
			if(playSound)
			{
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			}
			// Order matters here: LoadDeck reads back currentTeamIndex, which SetCurrentTeamIndex
			// has just set.
			teamView.ChangeTab(index);
			Game.SetCurrentTeamIndex(index, false);
			LoadDeck(Game.runtimeData.currentTeamIndex);
		}
		else
		{
			if(playSound)
			{
				AudioController.sfx.Play(SfxId.MENUITEM_BLOCK);
			}
			// show Dialog
			DialogBuilder diagBuilder = new DialogBuilder();
			diagBuilder.SetTitle(Locale.t("DIALOG_77", "@num", (10+(index-1)*10).ToString()));
			diagBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false);
			diagBuilder.Show(false);
		}
	}
	
	/// <summary>
	/// Copies the team's card values into the five view slots in order, then passes the whole team
	/// to setDatas. If team.cards is empty, nothing changes. Otherwise it must hold at least five
	/// values, because indexes 0 to 4 are read from a new ToArray on each access.
	/// </summary>
	private void LoadDeck(int teamIndex)
	{
		Team team = Game.runtimeData.user.teams[teamIndex];
		if(team.cards.Values.Count > 0)
		{
			for(int i = 0; i < 5; ++i)
			{
				if(team.cards.Values.ToArray()[i] != null)
				{
					teamView.setCardAt(i, team.cards.Values.ToArray()[i]);
				}
				else
				{
					teamView.setCardAt(i, null);
				}
			}
			teamView.setDatas(team);
		}
	}

	/// <summary>
	/// newTeam needs at least five elements; empty slots are stored as -1 so they compare equal to
	/// other empty slots.
	/// </summary>
	public void SetOriginTeamCardID(Card[] newTeam)
	{
		for (int j = 0; j < 5; j++)
		{
			if (newTeam[j] != null)
			{
				_teamCardIDs[j] = newTeam[j].cardId;
			}
			else
			{
				_teamCardIDs[j] = -1;
			}
		}
	}

	/// <summary>
	/// Converts the new lineup the same way as SetOriginTeamCardID, then returns true at the first
	/// slot whose id differs. For example, [12,-1,-1,-1,-1] against [12,7,-1,-1,-1] gives true at
	/// slot 1.
	/// </summary>
	public bool CheckTeamChange(Card[] newTeam)
	{
		int[] nt_teamCardIDs = new int[5];
		for (int j = 0; j < 5; j++)
		{
			if (newTeam[j] != null)
			{
				nt_teamCardIDs[j] = newTeam[j].cardId;
			}
			else
			{
				nt_teamCardIDs[j] = -1;
			}
		}
		for (int j = 0; j < _teamCardIDs.Length; j++)
		{
			if (_teamCardIDs[j] != nt_teamCardIDs[j])
			{
				return true;
			}
		}
		return false;
	}
	
	
	
	#region Implementation of View
	/// <summary>
	/// When newSlot is positive, it is set to teamRoom and the badge is placed 124 units per
	/// unlocked team, so teamRoom 3 gives x 372. Otherwise the badge object is destroyed.
	/// </summary>
	public override bool ShouldEnterScene()
	{
		if (Game.runtimeData.user.newSlot > 0)
		{
			Game.runtimeData.user.newSlot = Game.runtimeData.user.teamRoom;
			Game.UserInfoUpdated();
			newSlotBadge.transform.localPosition = new Vector3(124 * Game.runtimeData.user.teamRoom, 0, -20);
		}
		else
		{
			Destroy(newSlotBadge);
		}
		// Replaces any teamView set in the inspector with the first one found among the children.
		teamView = GetComponentInChildren<multiTeamView_Prefab>();
		teamView.Setup();
		teamView.transform.localPosition = new Vector3(teamView.ORIGINPOSITIONX, teamView.transform.localPosition.y, teamView.transform.localPosition.z);
		// Each tab and slot gets its own delegate with a fixed index, so a tap on tab n opens team
		// n and a tap on slot n edits slot n.
		teamView.tabs[0].onTap = delegate()
		{
			SwitchTeamRoom(0);
		};
		teamView.tabs[1].onTap = delegate()
		{
			SwitchTeamRoom(1);
		};
		teamView.tabs[2].onTap = delegate()
		{
			SwitchTeamRoom(2);
		};
		teamView.tabs[3].onTap = delegate()
		{
			SwitchTeamRoom(3);
		};
		teamView.tabs[4].onTap = delegate()
		{
			SwitchTeamRoom(4);
		};
		teamView.items[0].onTap = delegate()
		{
			PromptOptions(0);
		};
		teamView.items[1].onTap = delegate()
		{
			PromptOptions(1);
		};
		teamView.items[2].onTap = delegate()
		{
			PromptOptions(2);
		};
		teamView.items[3].onTap = delegate()
		{
			PromptOptions(3);
		};
		teamView.items[4].onTap = delegate()
		{
			PromptOptions(4);
		};
		
		// Passes playSound false so entering the screen plays no click.
		SwitchTeamRoom(Game.runtimeData.currentTeamIndex, false);
		
		// Chains go on tabs from teamRoom to 4, so teamRoom 2 puts chains on tabs 2, 3 and 4.
		for(int j=Game.runtimeData.user.teamRoom; j<5; j++)
		{
			GameObject obj = Instantiate(p_Chain) as GameObject;
			obj.transform.parent = teamView.tabs[j].transform;
			obj.transform.localPosition = Vector3.zero + new Vector3(60,5,-2);
		}
		
		return base.ShouldEnterScene();
	}
	
	public override float OnEnter()
	{
		// Slides the team panel from its origin x to its target x; OnExit runs the same motion in
		// reverse.
		teamView.OnEnter(0, teamView.ORIGINPOSITIONX, teamView.TARGETPOSITIONX, 0);
		
		return base.OnEnter();
	}
	
	public override float OnExit()
	{
		teamView.OnExit(0, teamView.TARGETPOSITIONX, teamView.ORIGINPOSITIONX, 0);
		return base.OnExit();
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		MenuLayer.BackToWorldMap();
	}
	
	public override void LeftPressed()
	{
		ViewController.SwitchView(ViewIndex.TEAM_SELECTION_MULTI, null);
	}
	
	#endregion
	
	/// <summary>
	/// Clears all five slots of the current team and sets teamChanged, so leaving through a tab
	/// triggers a save, then redraws the now empty deck.
	/// </summary>
	private void _ResetTeam()
	{
		Game.runtimeData.user.teams[Game.runtimeData.currentTeamIndex].cards[0] = null;
		Game.runtimeData.user.teams[Game.runtimeData.currentTeamIndex].cards[1] = null;
		Game.runtimeData.user.teams[Game.runtimeData.currentTeamIndex].cards[2] = null;
		Game.runtimeData.user.teams[Game.runtimeData.currentTeamIndex].cards[3] = null;
		Game.runtimeData.user.teams[Game.runtimeData.currentTeamIndex].cards[4] = null;
		Game.runtimeData.teamChanged = true;
		
		LoadDeck(Game.runtimeData.currentTeamIndex);
	}
	
	public override bool ShouldExitScene ()
    {
		// Removes any tutorial arrow left on screen before the scene exits.
		if (Arrow.instance != null)
			Arrow.instance.Kill();
        return base.ShouldExitScene ();
    }
	
	public override void OnEnterDidFinish()
	{
		if(Game.tutorialMode)
		{
			SetupTutorial();
		}
		base.OnEnterDidFinish(); 
	}
	
	public override void SetupTutorial()
	{
		// The first step's OK moves the arrow and mask to a new target and continues the tutorial;
		// the second step's OK only places its arrow and mask and does not call Continue.
		switch(TutorialController.currentStep)
		{
			case TutorialController.Step.PHASE4_1_SELECT_HELPER_BOX:
				Owl.Create(false);
				DialogBuilder diagBuilder = new DialogBuilder();
				diagBuilder.SetTitle(Locale.t("TUTORIAL_TC_30"));
				diagBuilder.AddButton(Locale.t("LABEL_OK"), delegate()
				{
					Owl.instance.Kill();
					if(Arrow.instance != null) Arrow.instance.Kill();
					Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(441f, -383f, -200f), Arrow.direction.UP);
					Arrow.instance.PlayAnimation();
					Common.CreateGameMenuMask(new Rect(390, 283, 100, 100), true, 0.8f);
					TutorialController.Continue();
				},
				false, true, 500f, false, 0, false);
				diagBuilder.Show(true);
				break;
				
			case TutorialController.Step.PHASE4_1_SELECT_WORLDMAP:
				if(Arrow.instance != null) Arrow.instance.Kill();
				Owl.Create(false);
				diagBuilder = new DialogBuilder();
				diagBuilder.SetTitle(Locale.t("TUTORIAL_TC_33"));
				diagBuilder.AddButton(Locale.t("LABEL_OK"), delegate()
				{
					Owl.instance.Kill();
					if(Arrow.instance != null) Arrow.instance.Kill();
					Common.CreateGameMenuMask(new Rect(230, 780, 180, 180), false, 0.8f);
					Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(320f, -780f, -200f), Arrow.direction.DOWN);
					Arrow.instance.PlayAnimation();
				},
				false, true, 500f, false, 0, false);
				diagBuilder.Show(true);
				break;
		}
	}
}
