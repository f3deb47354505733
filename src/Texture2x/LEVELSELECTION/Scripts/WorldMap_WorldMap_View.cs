using UnityEngine;
using OBDEZA;

// The world map: one button per zone (locked zones under cloud); a finger on a zone lights it up and shows its name,
// a tap enters its stage list (or the story list). Tells the managers when the map is entered and left.
// Its decorations: the mascot (a tip on tap), the gift box (the rewards menu), the timed chest, the new-zone clouds,
// the seal progress, and the news ticker of the menu frame.
public class WorldMap_WorldMap_View : View
{
	private static WorldMap_WorldMap_View _instance;

	public WorldMapZoneButton[] zoneButtons;
	public tk2dSprite worldMapHighLight_Sprite;
	public WorldMap_WorldMap_Name zoneName;
	public WorldMap_Bduck bduck;
	public WorldMap_Reward reward;
	public WorldMap_FixedTime_Reward fixedTimeReward;
	public WorldMap_Cloud_Controller cloudController;
	public WorldMap_CurrentProgress currentProgress;

	public Zone.Type _currentZoneType = Zone.Type.NONE;

	public static void ButtonHover(WorldMapZoneButton button)
	{
		_instance._currentZoneType = button.identifier;
		_instance.worldMapHighLight_Sprite.SetSprite(button.highLightSpriteName);
		_instance.worldMapHighLight_Sprite.renderer.enabled = true;
		_instance.zoneName.ShowName(button.zone.name);
	}

	public static void ButtonLeave()
	{
		_instance._currentZoneType = Zone.Type.NONE;
		_instance.worldMapHighLight_Sprite.renderer.enabled = false;
		_instance.zoneName.Dismiss();
	}

	public WorldMap_FixedTime_Reward GetFixedTimeReward()
	{
		return fixedTimeReward;
	}

	public override void Setup(ViewData data)
	{
		haveTitleBar = false;
		haveBackButton = false;
		base.Setup(data);
		_instance = this;
	}

	public override bool ShouldEnterScene()
	{
		worldMapHighLight_Sprite.renderer.enabled = false;
		foreach (WorldMapZoneButton button in zoneButtons)
		{
			button.zone = Game.database.zones[(int)button.identifier];
			bool available = button.zone.isAvailable;
			button.enable = available;
			button.cloud_Sprite.gameObject.SetActive(!available);
			button.onTap = () => _OnZoneTapped(button);
		}
		bduck.Setup();
		bduck.SetActive(true);
		bduck.FadeIn(0.5f);
		bduck.onTap = _OnBduckTapped;
		reward.Setup();
		reward.FadeIn(0.5f);
		reward.onTap = _OnRewardTapped;
		fixedTimeReward.Setup();
		fixedTimeReward.onTap = fixedTimeReward.ClaimReward;
		cloudController.Setup();
		currentProgress.SetCurrentProgressName();
		return base.ShouldEnterScene();
	}

	public override float OnEnter()
	{
		MNotificationController.Instance().PostNotification(MNotificationIndex.GameFlow_Enter_WorldMap, this);
		MenuLayer.ShowRollingMessage();
		cloudController.Run();
		return base.OnEnter();
	}

	public override void OnEnterDidFinish()
	{
		if (Game.tutorialMode)
		{
			SetupTutorial();
		}
		base.OnEnterDidFinish();
	}

	public override bool ShouldExitScene()
	{
		if (Arrow.instance != null)
			Arrow.instance.Kill();

		return base.ShouldExitScene();
	}

	// The steps the world map leads to: a zone for a battle, then the footer's inventory, shop and team, and the gift box.
	public override void SetupTutorial()
	{
		switch (TutorialController.currentStep)
		{
			case TutorialController.Step.PHASE2_SELECT_TOWER:
			case TutorialController.Step.PHASE6_SELECT_TOWER:
				_PointAt(new Rect(70, 220, 160, 160), new Vector3(150, -220, -200), Arrow.direction.DOWN);
				break;
			case TutorialController.Step.PHASE3_SELECT_INVENTORY:
			case TutorialController.Step.PHASE3_EVOLVE:
				_PointAt(new Rect(110, 800, 140, 160), new Vector3(180, -800, -200), Arrow.direction.DOWN);
				break;
			case TutorialController.Step.PHASE4_SELECT_SHOP:
				_PointAt(new Rect(390, 800, 140, 160), new Vector3(460, -800, -200), Arrow.direction.DOWN);
				break;
			case TutorialController.Step.PHASE4_1_SELECT_HELPER:
				_PointAt(new Rect(0, 800, 120, 160), new Vector3(60, -800, -200), Arrow.direction.DOWN);
				break;
			case TutorialController.Step.PHASE5_SELECT_BOX:
				Vector3 box = reward.transform.position - MenuLayer.dialogLayer_T.position;
				_PointAt(new Rect(box.x - 60, -box.y - 60, 120, 120), new Vector3(box.x, box.y + 60, -200), Arrow.direction.DOWN);
				break;
		}
	}

	private void _PointAt(Rect mask, Vector3 arrow, Arrow.direction direction)
	{
		Watchdog.Log(TutorialController.currentStep.ToString());
		PointAt(mask, arrow, direction);
		if (TutorialController.currentStep != TutorialController.Step.PHASE3_EVOLVE)	// the evolve lesson's step is the inventory's own
			TutorialController.Continue();
	}

	public override float OnExit()
	{
		MNotificationController.Instance().PostNotification(MNotificationIndex.GameFlow_Exit_WorldMap, this);
		return base.OnExit();
	}

	private void _OnZoneTapped(WorldMapZoneButton button)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		Game.SetCurrentZone((int)button.identifier);
		ViewController.SwitchView(button.identifier == Zone.Type.STORY ? ViewIndex.WORLDMAP_STORYLIST : ViewIndex.WORLDMAP_STAGE);
	}

	private void _OnBduckTapped()
	{
		bduck.Click();
		new DialogBuilder(bduck.GetMessage()).Show();
	}

	private void _OnRewardTapped()
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		Game.runtimeData.enterFromGiftBox = true;
		ViewController.SwitchView(ViewIndex.QUEST_MENU);
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
