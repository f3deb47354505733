/*
 * Tracks a player's progress through a linear tutorial as an index into the steps list, held in a
 * static field and persisted under a PlayerPrefs key. The currentStepIndex getter rebuilds a step
 * from user data (completed floors, draws, team and inventory size, uid). When that step is not
 * behind the stored one, the getter saves it, so reading the index can change it. currentStep maps
 * the index to a Step, and Continue and StepBack move it. isTutorialMode decides whether tutorial
 * guidance applies, and latches false once the index reaches PHASE6_END.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialController {
	/// <summary>
	/// Every member through PHASE6_END has the same position in the enum and in steps, so its value
	/// (0 to 51) doubles as a list index. The boss steps take 52 to 89, and PHASE_OVER is 90, past
	/// the end of steps.
	/// </summary>
	public enum Step
	{
		PHASE1_SELECT_TOWER,
		PHASE1_PLAY_CONFIRM,
		PHASE1_GAMEPLAY,
		PHASE1_PLAY_RESULT,
		
		PHASE2_STORY,
		
		PHASE2_REGISTER,
		
		PHASE2_SELECT_TOWER,
		PHASE2_SELECT_STAGE,
		PHASE2_SELECT_FLOOR,
		PHASE2_SELECT_HELPER,
		PHASE2_CONFIRM_HELPER,
		PHASE2_PLAY_CONFIRM,
		PHASE2_GAMEPLAY,
		PHASE2_PLAY_RESULT,
		PHASE2_PLAY_FRIEND_POINT,
		
		PHASE3_SELECT_INVENTORY,
		PHASE3_INVENTORY,
		PHASE3_SELECT_BASE_MONSTER,
		PHASE3_UPGRADE_MULTI_BUTTON,
		PHASE3_UPGRADE_SELECTION_MULTI,
		PHASE3_CONFIRM_ADD_MULTI_MONSTER,
		PHASE3_UPGRADE_AFTER_SELECTION,
		PHASE3_UPGRADE_BEFORE_SERVER,
		PHASE3_UPGRADE_RESULT,
		PHASE3_UPGRADE_AFTER_RESULT,
		PHASE3_EVOLVE,
		PHASE3_EVOLVE_BEFORE_SERVER,
		PHASE3_INVENTORY_AFTER_ANIM,
		
		PHASE4_SELECT_SHOP,
		PHASE4_SHOP,
		PHASE4_LUCKYDRAW_MENU,
		PHASE4_BEFORE_SERVER,
		PHASE4_LUCKYDRAW_MENU_AFTER_ANIM,
		
		PHASE4_1_SELECT_HELPER,
		PHASE4_1_SELECT_HELPER_BOX,
		PHASE4_1_CHOOSE_HELPER,
		PHASE4_1_CONFIRM_HELPER,
		PHASE4_1_SELECT_WORLDMAP,

		PHASE5_SELECT_BOX,
		PHASE5_SELECT_REWARD_TAB,
		PHASE5_REWARD,
		PHASE5_SELECT_WORLDMAP,

		PHASE6_SELECT_TOWER,
		PHASE6_SELECT_STAGE,
		PHASE6_SELECT_FLOOR,
		PHASE6_SELECT_HELPER,
		PHASE6_CONFIRM_HELPER,
		PHASE6_CONFIRM_FLOOR,
		PHASE6_GAMEPLAY,
		PHASE6_PLAY_RESULT,
		PHASE6_WORLDMAP_ANNOUNCEMENT,
		PHASE6_END,
		
		PHASE_SPECIAL_BOSS1,
		PHASE_SPECIAL_BOSS2,
		PHASE_SPECIAL_BOSS3,
		PHASE_SPECIAL_BOSS4,
		PHASE_SPECIAL_BOSS5,
		PHASE_SPECIAL_BOSS6,
		PHASE_SPECIAL_BOSS7,
		PHASE_SPECIAL_BOSS8,
		PHASE_SPECIAL_BOSS9,
		PHASE_SPECIAL_BOSS10,
		PHASE_SPECIAL_BOSS11,
		PHASE_SPECIAL_BOSS12,
		PHASE_SPECIAL_BOSS13,
		PHASE_SPECIAL_BOSS14,
		PHASE_SPECIAL_BOSS15,
		PHASE_SPECIAL_BOSS16,
		PHASE_SPECIAL_BOSS17,
		PHASE_SPECIAL_BOSS18,
		PHASE_SPECIAL_BOSS19,
		PHASE_SPECIAL_BOSS20,
		PHASE_SPECIAL_BOSS21,
		PHASE_SPECIAL_BOSS22,
		PHASE_SPECIAL_BOSS23,
		PHASE_SPECIAL_BOSS24,
		PHASE_SPECIAL_BOSS25,
		PHASE_SPECIAL_BOSS26,
		PHASE_SPECIAL_BOSS27,
		PHASE_SPECIAL_BOSS28,
		PHASE_SPECIAL_BOSS29,
		PHASE_SPECIAL_BOSS30,
		PHASE_SPECIAL_BOSS31,
		PHASE_SPECIAL_BOSS32,
		PHASE_SPECIAL_BOSS33,
		PHASE_SPECIAL_BOSS34,
		PHASE_SPECIAL_BOSS35,
		PHASE_SPECIAL_BOSS36,
		PHASE_SPECIAL_BOSS37,
		PHASE_SPECIAL_BOSS38,


		PHASE_OVER
	}

	// Battle milestones of the tutorial: the intro battle, and the first step after it.
	public static class TutorialStep
	{
		public const Step INTRO = Step.PHASE1_GAMEPLAY;
		public const Step POST_BATTLE = Step.PHASE1_PLAY_RESULT;
	}

	/// <summary>
	/// When true, isTutorialMode returns false, and a highest completed floor of 6 recovers to
	/// PHASE6_WORLDMAP_ANNOUNCEMENT rather than PHASE_OVER.
	/// </summary>
	public static bool isShownAnnouncement = false;

	/// <summary>
	/// Latch: only the last check in isTutorialMode clears it, and only Init sets it again.
	/// </summary>
	private static bool _tutorialMode = true;
	
	public static bool isTutorialMode
	{
		get
		{
			// Checks run in order; any of these three forces false, even when no local user
			// exists.
			if (!Core.Config.enableTutorialMode || _tutorialMode == false || isShownAnnouncement)
			{
				return false;
			}
			
			// With no local user yet, no user data is read and the tutorial is on.
			if (!Game.localUserExists)
			{
				return true;
			}
			
			if (Game.runtimeData.user != null && Game.runtimeData.user.uid == 1)
			{
				return true;
			}
			
			if (Game.runtimeData.user != null && Game.runtimeData.user.totalDraw == 0)
			{
				return true;
			}
			
			// A user who has not played floor 6 stays in tutorial mode whatever the step index is.
			if (Game.runtimeData.user != null && !Game.runtimeData.user.playedFloorIds.Contains(6))
			{
				return true;
			}
			
			// Index 51 is PHASE6_END, so reaching it, or a recovered PHASE_OVER value of 90, turns
			// the mode off until Init. Reading currentStepIndex here can also save a new step.
			_tutorialMode = currentStepIndex < 51;
			return _tutorialMode;
		}
	}
	
	/// <summary>
	/// Resets in-memory state only; the saved PlayerPrefs value stays until the currentStepIndex
	/// getter overwrites it.
	/// </summary>
	public static void Init()
	{
		_tutorialMode = true;
		_currentStepIndex = 0;
		isShownAnnouncement = false;
	}

	/// <summary>
	/// Read from PlayerPrefs once, when the class is first used, with 0 as the default.
	/// </summary>
	private static int _currentStepIndex = PlayerPrefs.GetInt("MH_GAME_TUTORIAL_CURRENT_STEP", 0);
	public static int currentStepIndex
	{
		get {
			int loadStep = 0;
			List<int> notRecoverIndex = new List<int>() {
			};
			
			if (notRecoverIndex.Contains(_currentStepIndex))
				return _currentStepIndex;
			
			if (Game.runtimeData.user != null && ViewController.currentViewIndex == ViewIndex.WORLDMAP_WORLD_MAP)
			{
				// Highest completed floor id, which picks the recovery branch below.
				int completeFloor = Mathf.Max(Game.runtimeData.user.completedFloorIds.ToArray());
				
				if (Game.runtimeData.user.uid == 1)
				{
					// uid 1 maps to step 0. Because the check below never lowers the index, this
					// takes effect only while the stored index is still 0.
					loadStep = (int)Step.PHASE1_SELECT_TOWER;
				}
				else if (completeFloor >= 7)
				{
					loadStep = (int)Step.PHASE_OVER;
				}
				else
				{
					// Floors 2 to 5 have no case, so loadStep stays 0 and the stored index is
					// kept.
					switch (completeFloor)
					{
						case 0:
							{
								loadStep = (int)Step.PHASE2_SELECT_TOWER;
							}
							break;
						case 1:
							{
								// Tested top to bottom: totalDraw 1, reward unclaimed and a team
								// of 3 gives PHASE4_1_SELECT_HELPER (33), while no draws and 4
								// inventory cards gives PHASE3_EVOLVE (25).
								if (Game.runtimeData.user.totalDraw > 0 && Game.runtimeData.user.firstRewardClaimed)
								{
									loadStep = (int)Step.PHASE6_SELECT_TOWER;
								}
								else if (Game.runtimeData.user.totalDraw > 0 && Game.runtimeData.teamCardIds.Count == 3) // draw finish, add card
								{
									loadStep = (int)Step.PHASE4_1_SELECT_HELPER;
								}
								else if (Game.runtimeData.user.totalDraw > 0 && Game.runtimeData.teamCardIds.Count == 4 && !Game.runtimeData.user.firstRewardClaimed) // draw finish, won't add card, go to reward box
								{
									loadStep = (int)Step.PHASE5_SELECT_BOX;
								}
								else if (Game.runtimeData.user.inventory.cards.Count == 3)
								{
									loadStep = (int)Step.PHASE4_SELECT_SHOP;
								}
								else if (Game.runtimeData.user.inventory.cards.Count == 4)
								{
									loadStep = (int)Step.PHASE3_EVOLVE;
								}
								else if (Game.runtimeData.user.inventory.cards.Count == 5)
								{
									loadStep = (int)Step.PHASE3_SELECT_INVENTORY;
								}
								else
								{
									loadStep = (int)Step.PHASE_OVER;
								}
							}
							break;
						case 6:
							{
								if (isShownAnnouncement)
								{
									loadStep = (int)Step.PHASE6_WORLDMAP_ANNOUNCEMENT;
								}
								else {
									loadStep = (int)Step.PHASE_OVER;
								}
							}
							break;
					}
				}

				// The index only moves forward here; a recovered 28 against a stored 30 keeps 30,
				// while a recovered 33 replaces it and is saved.
				if (loadStep >= _currentStepIndex)
				{
					PlayerPrefs.SetInt("MH_GAME_TUTORIAL_CURRENT_STEP", loadStep);
					PlayerPrefs.Save();
					_currentStepIndex = loadStep;
				}
				
				
			}
			else if (Game.runtimeData.user != null)
			{
				// Away from the world map, only floor 6 and above is recovered; otherwise loadStep
				// stays 0.
				int completeFloor = Mathf.Max(Game.runtimeData.user.completedFloorIds.ToArray());
				if (completeFloor >= 6)
				{
					if (isShownAnnouncement)
					{
						loadStep = (int)Step.PHASE6_WORLDMAP_ANNOUNCEMENT;
					}
					else {
						loadStep = (int)Step.PHASE_OVER;
					}
				}

				if (loadStep >= _currentStepIndex)
				{
					PlayerPrefs.SetInt("MH_GAME_TUTORIAL_CURRENT_STEP", loadStep);
					PlayerPrefs.Save();
					_currentStepIndex = loadStep;
				}
			}

			return _currentStepIndex;
		}
		set {
			// Changes memory only; nothing is written to PlayerPrefs here.
			_currentStepIndex = value;
		}
	}

	public static Step currentStep {
		get {
			// Once the highest completed floor is above 7, the current floor's own step wins,
			// unless that step is PHASE_OVER.
			if (Game.runtimeData.currentFloor != null && Game.runtimeData.user != null && Mathf.Max(Game.runtimeData.user.completedFloorIds.ToArray()) > 7)
			{
				if (Game.runtimeData.currentFloor.turorialStep != TutorialController.Step.PHASE_OVER)
					return Game.runtimeData.currentFloor.turorialStep;
			}

			// Indexes past the list, such as 90 from PHASE_OVER, fall through to PHASE_OVER.
			if (currentStepIndex < steps.Count)
				return steps[currentStepIndex];
			
			return Step.PHASE_OVER;
		}
	}
	
	public static void Continue ()
	{
		Continue (1);
	}
	
	public static void StepBack ()
	{
		StepBack (1);
	}
	
	public static void Continue (int stepCount)
	{
		// Reads through the getter first, so recovery can move the index before stepCount is
		// added; the sum is kept in memory only.
		currentStepIndex += stepCount;
	}
	
	public static void StepBack (int stepCount)
	{
		currentStepIndex -= stepCount;
	}

	/// <summary>
	/// Order defines each step's index and matches the enum's order, which the enum casts in
	/// currentStepIndex rely on; 53 entries, from 0 to PHASE_OVER at 52.
	/// </summary>
	public static List<Step> steps = new List<Step>() {
		Step.PHASE1_SELECT_TOWER,
		
		Step.PHASE1_PLAY_CONFIRM,
		Step.PHASE1_GAMEPLAY,
		Step.PHASE1_PLAY_RESULT,
		
		Step.PHASE2_STORY,
		Step.PHASE2_REGISTER,
		
		Step.PHASE2_SELECT_TOWER,
		Step.PHASE2_SELECT_STAGE,
		Step.PHASE2_SELECT_FLOOR, 
		Step.PHASE2_SELECT_HELPER,
		Step.PHASE2_CONFIRM_HELPER, 
		Step.PHASE2_PLAY_CONFIRM,
		Step.PHASE2_GAMEPLAY,
		Step.PHASE2_PLAY_RESULT,
		Step.PHASE2_PLAY_FRIEND_POINT,
		
		Step.PHASE3_SELECT_INVENTORY,
		Step.PHASE3_INVENTORY,
		Step.PHASE3_SELECT_BASE_MONSTER,
		Step.PHASE3_UPGRADE_MULTI_BUTTON,
		Step.PHASE3_UPGRADE_SELECTION_MULTI,
		Step.PHASE3_CONFIRM_ADD_MULTI_MONSTER,
		Step.PHASE3_UPGRADE_AFTER_SELECTION,
		Step.PHASE3_UPGRADE_BEFORE_SERVER,
		Step.PHASE3_UPGRADE_RESULT,
		Step.PHASE3_UPGRADE_AFTER_RESULT,
		Step.PHASE3_EVOLVE,
		Step.PHASE3_EVOLVE_BEFORE_SERVER,
		Step.PHASE3_INVENTORY_AFTER_ANIM,
		
		Step.PHASE4_SELECT_SHOP,
		Step.PHASE4_SHOP,
		Step.PHASE4_LUCKYDRAW_MENU,
		Step.PHASE4_BEFORE_SERVER,
		Step.PHASE4_LUCKYDRAW_MENU_AFTER_ANIM,
		
		Step.PHASE4_1_SELECT_HELPER,
		Step.PHASE4_1_SELECT_HELPER_BOX,
		Step.PHASE4_1_CHOOSE_HELPER,
		Step.PHASE4_1_CONFIRM_HELPER,
		Step.PHASE4_1_SELECT_WORLDMAP,

		Step.PHASE5_SELECT_BOX,
		Step.PHASE5_SELECT_REWARD_TAB,
		Step.PHASE5_REWARD,
		Step.PHASE5_SELECT_WORLDMAP,

		Step.PHASE6_SELECT_TOWER,
		Step.PHASE6_SELECT_STAGE,
		Step.PHASE6_SELECT_FLOOR, 
		Step.PHASE6_SELECT_HELPER,
		Step.PHASE6_CONFIRM_HELPER, 
		Step.PHASE6_CONFIRM_FLOOR,
		Step.PHASE6_GAMEPLAY,
		Step.PHASE6_PLAY_RESULT,
		Step.PHASE6_WORLDMAP_ANNOUNCEMENT,
		Step.PHASE6_END,
		
		Step.PHASE_OVER
	};
}
