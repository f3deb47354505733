/*
 * Lists the current stage's floors and handles the path from a tap to entering a floor.
 * ShouldEnterScene refuses entry when the inventory is full. Otherwise it builds a reversed
 * adapter of available floors, each bound to a locked-item message or to _EnterFloor, and restores
 * the scroll offset kept in the static _storedPosition. _EnterFloor runs a chain of entry checks,
 * then CheckCurrentStaminaAndContinue routes to helper selection or the out-of-stamina flow. For
 * stages with an item collection limit, a title-bar counter is added, and OnEnterDidFinish plays
 * seen-flag-gated owl dialogs around _PlayNewItemAnimation, which counts that counter up.
 */
using UnityEngine;
using TOS;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameJSON;

public class WorldMap_Floor_View : ListView
{
	public GameObject newItem_Prefab;
	public GameObject storyItemPrefab;
	private MenuTitleBarSize _titleSize;
	private int resultNewItemCurrentCount = 0;

	/// <summary>
	/// Static, so the scroll offset survives the view being rebuilt; the list callback in
	/// ShouldEnterScene updates it, and ResetStoredPosition sends the next list back to 0.
	/// </summary>
	private static float _storedPosition = 0;
	public static void ResetStoredPosition()
	{
		_storedPosition = 0;
	}

	public override void SetupTitleBar ()
	{
		base.SetupTitleBar ();

		var options = this._CreateSortingOptions ();
		SortingOptions.Setup (options);

		if (options.Count > 0)
		{
			titleBar.EnableButton (Locale.t ("MENU_65"), MenuTitleBar.ButtonType.LIST, () =>
			{
				SortingOptions.Prompt ();
			});
		}
	}

	private List<SortingOptions.Option> _CreateSortingOptions ()
	{
		List<SortingOptions.Option> options = new List<SortingOptions.Option>();
		List<Floor> floors = Game.runtimeData.currentStage.floors.Values.ToList();
		// Multiplying CompareTo by -1 sorts by floorIndex descending, so the highest index is
		// listed first.
		floors.Sort((x , y) => x.floorIndex.CompareTo(y.floorIndex) * -1);
		floors.ForEach ((floor) =>
		{
			// Per-iteration copy captured by the option's action, so each option opens its own
			// floor's ranking.
			Floor _floor = floor;
			if(_floor.isRankingAvailable)
			{
				options.Add (new SortingOptions.Option (_floor.name, () => 
				{
					OpenRanking (_floor ,(path) =>
					{
						WebView.Show(path);
					});
				}, 10));
			}
		});
		return options;
	}

	/// <summary>
	/// Sends the "ranking" request with the floor id; onSuccess receives json.data.url only through
	/// the validator's success callback, and _CreateSortingOptions passes that url to WebView.Show.
	/// </summary>
	public void OpenRanking (Floor floor, System.Action<string> onSuccess)
	{
		var method = "ranking";
		var param = new Dictionary<string, object>()
		{
			{"floorId",floor.floorId}
		};
		API.Request(method, param, (request) => {
			RespondChecker.Validate<GameJSON.Ranking>((request), (code, json) =>
			{
				onSuccess(json.data.url);
			});
		}, API.Mode.INSTANT);

	}

	public override bool ShouldEnterScene ()
	{
		// With a full inventory, entry is refused by returning false, and InventoryRequire is
		// given a callback that switches back to this view.
		if (Game.runtimeData.user.inventory.isFull){
			new InventoryRequire(()=>{
				ViewController.SwitchView (viewIdentifier);
			});
			return false;
		}
		if (Game.tutorialMode)
		{
			SetupTutorial();
		}
		_titleName = Locale.t ("MENU_49");
		var adapter = new ListViewAdapter ();
		foreach (var f in Game.runtimeData.currentStage.availableFloors)
		{
			var floor = f;
			var _floor = floor;
			// Floors locked behind an item that isn't yet unlocked still appear, but tapping one
			// only shows a block message naming the required item.
			if(_floor.unlockByItem && !_floor.unlocked)
			{
				adapter.Add (_floor,()
				                =>{
					this.BlockMessage (Locale.t ("DIALOG_276",new object[]{"@name",Locale.t("ITEM_" + floor.requiredItemId)}));
				});
			}
			else
			{
				adapter.Add (_floor,()
				                =>
				{
					this._EnterFloor (_floor);
				});
			}
		}

		adapter.Reverse ();
		// The callback records every scroll position into the static field, and Setup below starts
		// the list at the stored one.
		listPrefab = ListPrefab.Create (transform, (position) => {
			_storedPosition = position;
		});

		// The counter exists only when the stage has an item collection limit; the scroll area is
		// set to a smaller rect to leave room for it.
		if (Game.runtimeData.currentStage.requiredItemCollectLimit > 0)
		{
			listPrefab.scrollAreaRect = new Rect(0f, 260f, 640f, 490f);
			var titleSize = Instantiate(Core.globalPrefab.MenuTitleBarSize) as GameObject;
			titleSize.transform.parent = titleBar.transform;
			titleSize.transform.localPosition = new Vector3(-250f, -85f, -30f);
			_titleSize = titleSize.GetComponent<MenuTitleBarSize>();
			_titleSize.Setup (string.Empty, Game.database.storyItem_SpriteName[Game.runtimeData.currentStage.requiredItemId], true);
			_titleSize.button.onTap +=()=>{
				AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
				AudioController.bgm.FadeOut();
				var storyItem = (Instantiate(storyItemPrefab) as GameObject).GetComponent<StoryItem_Animation>();
				storyItem.transform.parent = this.transform;
				storyItem.transform.localPosition = new Vector3(320, -480, -3000);
				storyItem.transform.localScale = Vector3.one;
				storyItem.Setup(Game.runtimeData.currentStage.requiredItemId);
				string describe = string.Empty;

				// With challenge floors, the text also names the first of them; otherwise a
				// shorter message naming only the item is used.
				if(Game.runtimeData.currentStage.challengeFloors != null && Game.runtimeData.currentStage.challengeFloors.Count > 0)
				{
					describe = Locale.t("DIALOG_309", new object[]{"@name1", Locale.t("ITEM_" + Game.runtimeData.currentStage.requiredItemId), "@name2", Game.runtimeData.currentStage.challengeFloors.First().name});
				}
				else 
				{
					describe = Locale.t("DIALOG_311", new object[]{"@name1", Locale.t("ITEM_" + Game.runtimeData.currentStage.requiredItemId)});
				}
				
				this._CreateOwlDialog(describe, false, new Rect(320, 480, 0, 0), true, () => {
					AudioController.bgm.FadeIn();
					Destroy(storyItem.gameObject);
				});
			};

			// Right after a result on this same stage, the counter shows the count before the new
			// items, so _PlayNewItemAnimation can count up from it: 7 collected with 2 new shows
			// 5/limit. Otherwise the full collected count is shown.
			if(Game.runtimeData.resultNewItemCount > 0 &&
			   Game.runtimeData.resultLastStageId > 0 &&
			   Game.runtimeData.resultLastStageId == Game.runtimeData.currentStage.stageId)
			{
				resultNewItemCurrentCount = Game.runtimeData.currentStage.itemCollected - Game.runtimeData.resultNewItemCount;
				_SetNewItemText(resultNewItemCurrentCount);
			}
			else
			{
				_SetNewItemText(Game.runtimeData.currentStage.itemCollected);
			}
		}
		listPrefab.Setup (adapter, Core.globalPrefab.ScrollMenuOptionFloor, _storedPosition);
		return base.ShouldEnterScene ();
	}

	private void _SetNewItemText(int current)
	{
		_titleSize.Text = current + "/" + Game.runtimeData.currentStage.requiredItemCollectLimit;
	}
	private void BlockMessage (string message)
	{

		AudioController.sfx.Play (SfxId.MENUITEM_BLOCK);
		Owl.Create ();
		DialogBuilder builder = new DialogBuilder (message);
		builder.AddButton (string.Empty, () => {
			Owl.instance.Kill ();
		}, false, true, 500);
		builder.Show (true);	
	}
	public override void BackPressed ()
	{
		ViewController.SwitchView (ViewIndex.WORLDMAP_STAGE);
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		base.BackPressed ();
	}

	/// <summary>
	/// Checks run in order, and the first failing one shows its dialog and stops. The level and
	/// diamond-cost prompts go on to the stamina check on confirm and do nothing on cancel. With a
	/// STAMINA bonus, the cost is halved and rounded up for the max-stamina check: 15 becomes 8.
	/// </summary>
	private void _EnterFloor(Floor floor)
	{
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);

		Game.SetCurrentFloor(floor);

		float requiredFloorStamina = floor.stamina;
		if(floor.stage.bonusType == Stage.BonusType.STAMINA)
		{
			requiredFloorStamina = Mathf.CeilToInt(floor.stamina / 2.0f );
		}
		else 
		{
			requiredFloorStamina = floor.stamina;
		}

		if (Game.runtimeData.user.diamond < floor.diamondRequire)
		{
			PresetDialog.Create.User_Not_Enough_Diamond();
		}
		else if (floor.maxPlayCount > 0 && floor.remainCount == 0)
		{
			// maxPlayCount 0 means no limit; otherwise a floor with no remaining plays is refused.
			PresetDialog.Create.FloorEnterRemainCountNotEnough();
		}
		else if (Game.runtimeData.user.maxStamina < requiredFloorStamina)
		{
			PresetDialog.Create.User_Not_Enough_Max_Stamina();
		}
		else 
		if (floor.suggestLevel >Game.runtimeData.user.level)
		{
			PresetDialog.Create.SuggestLevelEnterPreEnter(floor.suggestLevel, () =>
			                                              {
				CheckCurrentStaminaAndContinue(floor);
				},()=>{
				
			});
		}
		else
		if ( floor.diamondRequire > 0)
		{
			PresetDialog.Create.DiamondRequireFloorPreEnter(floor.diamondRequire, () =>
			{
				CheckCurrentStaminaAndContinue(floor);
			},()=>{
				
			});
		}
		else 
		{
			CheckCurrentStaminaAndContinue(floor);
		}
	}

	private void CheckCurrentStaminaAndContinue (Floor floor)
	{
		// Here the STAMINA bonus halves without rounding, so a cost of 15 is compared as 7.5
		// against current stamina.
		float requiredFloorStamina = floor.stamina;
		if(floor.stage.bonusType == Stage.BonusType.STAMINA)
		{
			requiredFloorStamina = floor.stamina / 2.0f;
		}	

		if (Game.runtimeData.user.currentStamina < requiredFloorStamina)
		{
			// When stamina is short, the out-of-stamina dialog opens through a SwitchView
			// callback. Success loads the helper list, then shows helper selection and the stamina
			// cutscene; failure returns to this view.
			ViewController.SwitchView (delegate() {
				this._OutOfStamina (floor, () => {
					Game.GetHelperList (floor.floorId, () => {
						ViewController.SwitchView (ViewIndex.WORLDMAP_HELPER_SELECTION);
						CutsceneAnimationController.CreateStamina();
					});
				}, () => {
					ViewController.SwitchView (viewIdentifier);
				});
			});
		}
		else
		{
			// Otherwise helper selection opens and the helper list is fetched, with
			// ViewController.waiting cleared once it arrives.
			ViewController.SwitchView (ViewIndex.WORLDMAP_HELPER_SELECTION,() => {
				Game.GetHelperList (floor.floorId, () => {
					ViewController.waiting = false;
				});
			});
		}	
	}
	private void _OutOfMaxStamina (Floor floor)
	{
		var builder	= new DialogBuilder ();
		builder.SetTitle (Locale.t ("DIALOG_74"));
		builder.AddButton (Locale.t ("LABEL_OK"), null, false, true);
		builder.Show ();
	}

	private void _OutOfStamina (Floor floor, System.Action onCompleteAction, System.Action onFailAcion)
	{
		PresetDialog.Create.User_Not_Enough_Stamina(viewIdentifier, onCompleteAction, onFailAcion);
	}
	
	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
	}
	
	public override void OnEnterDidFinish ()
	{
		base.OnEnterDidFinish ();

		// There are three paths. If flow 01 is unseen, a four-step owl dialog plays (the mask
		// moves to the list's top row after step two), then the counter animation. If flow 03 is
		// unseen, the animation runs first and its dialog follows. Otherwise only the animation
		// runs. Each flag is set at the end of its last dialog.
		if(!Game.runtimeData.isSeenNewItemFlow01)
		{
			this._CreateOwlDialog(Locale.t ("DIALOG_300"), false, new Rect(415f, 192f, 200f, 60), false,
			() => {
				this._ContinueOwlDialog(Locale.t ("DIALOG_301"), false, () => {
					MenuLayer.KillTutorMask ();
					Common.CreateGameMenuMask (new Rect (0f, 260f, 640f, 120f), false, 0.8f);
					this._ContinueOwlDialog(Locale.t ("DIALOG_302"), false, () => {
						this._ContinueOwlDialog(Locale.t ("DIALOG_303"), true, () => {
							Game.runtimeData.isSeenNewItemFlow01 = true;
							StartCoroutine(_PlayNewItemAnimation());
						});
					});
				});
			});
		}
		else if(!Game.runtimeData.isSeenNewItemFlow03)
		{
			StartCoroutine(_PlayNewItemAnimation(
				() => {
					this._CreateOwlDialog(Locale.t ("DIALOG_306"), false, new Rect(0f, 260f, 640f, 120f), false,
					() => {
						this._ContinueOwlDialog(Locale.t ("DIALOG_307"), false, () => {
							this._ContinueOwlDialog(Locale.t ("DIALOG_308"), true, () => {
								Game.runtimeData.isSeenNewItemFlow03 = true;
							});
						});
					});
				}));
		}
		else 
		{
			StartCoroutine(_PlayNewItemAnimation());
		}

	}

	/// <summary>
	/// The first yield delays the work by one frame. Only a fresh result from this stage animates,
	/// and resultNewItemCount is zeroed on both branches so it plays once. Touch stays disabled
	/// until the tween's oncomplete, which then runs onComplete; without a fresh result, onComplete
	/// runs at once.
	/// </summary>
	private IEnumerator _PlayNewItemAnimation(System.Action onComplete = null)
	{
		yield return null;

		if(Game.runtimeData.resultNewItemCount > 0 &&
		   Game.runtimeData.resultLastStageId > 0 &&
		   Game.runtimeData.resultLastStageId == Game.runtimeData.currentStage.stageId)
		{
			Game.runtimeData.resultNewItemCount = 0;

			iTouch.enable = false;
			if(!Game.runtimeData.isSeenNewItemFlow02)
			{
				this._CreateOwlDialog(Locale.t ("DIALOG_304"), false, new Rect(415f, 192f, 200f, 60), false,
				() => {
					this._ContinueOwlDialog(Locale.t ("DIALOG_305"), true, () => {
						Game.runtimeData.isSeenNewItemFlow02 = true;
					});
				});

				yield return new WaitForSeconds(0.5f);
			}
			var newItemPS_GO = Instantiate(newItem_Prefab) as GameObject;
			newItemPS_GO.transform.parent = transform;
			newItemPS_GO.transform.localPosition = new Vector3(475f, -220f, -200f);
			newItemPS_GO.transform.localScale = Vector3.one;
			
			yield return new WaitForSeconds(1f);
			// Counts from the pre-result value set in ShouldEnterScene to itemCollected over 0.4
			// s, rounding each step up so the last frame shows the full total.
			iTween.ValueTo (gameObject, iTween.Hash ("from", resultNewItemCurrentCount, 
			                                         "to", Game.runtimeData.currentStage.itemCollected,
			                                         "time", 0.4f,
			                                         "onstart", (System.Action<object>) (
				(newVal) =>
			{
				
			}),
			                                         "onupdate", (System.Action<object>) (
				(newVal) =>
			{
				_SetNewItemText(Mathf.CeilToInt((float) newVal));
			}),
			                                         "oncomplete", (System.Action<object>) (
				(newVal) =>
			{
				iTouch.enable = true;
				if(onComplete != null)
				{
					onComplete();
				}
			})
			                                         ));
		}
		else
		{
			Game.runtimeData.resultNewItemCount = 0;
			if(onComplete != null)
			{
				onComplete();
			}
		}
	}
	public override bool ShouldExitScene ()
	{
		if (Arrow.instance != null)
			Arrow.instance.Kill ();
		return base.ShouldExitScene ();
	}

	public override void OnExitDidFinish ()
	{
		// _titleSize was parented to the title bar, and moving it under this view makes it travel
		// with this view instead of staying on the title bar.
		if(_titleSize != null)
		{
			_titleSize.transform.parent = transform;
		}
		base.OnExitDidFinish ();
	}

	/// <summary>
	/// Both select-floor steps do the same thing: mask the first row, point an arrow at it and
	/// advance the tutorial; on the next view switch, the mask is removed and
	/// ViewController.waiting is cleared.
	/// </summary>
	public override void SetupTutorial ()
	{
		switch (TutorialController.currentStep) {
		case TutorialController.Step.PHASE2_SELECT_FLOOR:{
				Common.CreateGameMenuMask (new Rect (0f, 230f, 600f, 100f), true, 0.8f);
				onSwitchingView += () =>
				{
					MenuLayer.KillTutorMask ();
					ViewController.waiting = false;
				};
				Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (300f, -330f, -200f), Arrow.direction.UP, 0);
				Arrow.instance.PlayAnimation ();
				TutorialController.Continue();
				break;
			}
		case TutorialController.Step.PHASE6_SELECT_FLOOR:{
				Common.CreateGameMenuMask (new Rect (0f, 230f, 600f, 100f), true, 0.8f);
				onSwitchingView += () => {
					MenuLayer.KillTutorMask ();
					ViewController.waiting = false;
				};
				Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (300f, -330f, -200f), Arrow.direction.UP, 0);
				Arrow.instance.PlayAnimation ();
				TutorialController.Continue();
				break;
			}
		}
	}

	private void _CreateOwlDialog(string message, bool isTransparent, Rect rect, bool destoryOnComplete, System.Action onComplete)
	{
		Owl.Create ();
		Common.CreateGameMenuMask (rect, isTransparent, 0.8f);
		_ContinueOwlDialog(message, destoryOnComplete, onComplete);
	}

	private void _ContinueOwlDialog(string message, bool destoryOnComplete, System.Action onComplete)
	{
		DialogBuilder builder = new DialogBuilder ();
		builder.Title = message;
		// With destoryOnComplete, the owl and the mask are removed before onComplete runs, so only
		// the final step of a dialog chain tears them down.
		builder.AddButton (string.Empty, () => {
			if(destoryOnComplete)
			{
				Owl.instance.Kill ();
				MenuLayer.KillTutorMask ();
			}
			if(onComplete != null){onComplete();}
		}, false, true, 500);
		builder.Show (true);	
	}


}
