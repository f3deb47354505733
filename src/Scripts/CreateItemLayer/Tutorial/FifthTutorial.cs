/*
 * Scripts the fifth tutorial as a step machine: Awake starts step at -1, and showTutorial runs the
 * case for the current step. The steps seed a fixed gem layout, show dialogs, guide one gem drag,
 * point an arrow at the second party monster and then return control to the puzzle. Later steps
 * are reached through handlers subscribed to SkillInstance events, so each subscribing case has to
 * run before the event it waits for.
 */
using UnityEngine;

public class FifthTutorial : Tutorial {
    public FifthTutorial() {	
    }
	private void Awake() {
		MyAwake();
		step = -1;
		helpStrings = new string[] {"TUTORIAL_36", "TUTORIAL_37", "TUTORIAL_38", "TUTORIAL_39"};
	}
	public override void showTutorial() {
		switch(step) {
			case -1:
				// Puts the second party monster's currentActiveSkillRound at 1 ahead of the
				// skill-use step at case 6.
				Labyrinth.LevelPlayerMonster[1].mData.currentActiveSkillRound = 1;
				ArrangePuzzle();
				Puzzle.puzzleGems[0].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
				Puzzle.puzzleGems[1].element = 5;
				Puzzle.puzzleGems[2].element = 4;
				// Gems 0, 3 and 4 take the first party monster's element, whatever it is for this
				// party.
				Puzzle.puzzleGems[3].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
				Puzzle.puzzleGems[4].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
				Puzzle.puzzleGems[5].element = 5;
				UpdatePuzzleAppearance();
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
				break;
			case 0: ShowDialog(); break;
			case 1: ShowDialog(); break;
			case 2:
				Owl.instance.Kill();
				setTargetGem(0, 2, false);
				GUILibObject.currentGUILayer = 10;
				CreateArrow(1, Arrow.direction.RIGHT, 3);
				// Lifting the block mask lets the player make the guided drag; case 3 turns the
				// mask back on.
				GUILibObject.blockControlMaskC.enabled = false;
				break;
			case 3:
				GUILibObject.blockControlMaskC.enabled = true;
				DestroyObjects(true);
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
				break;
			case 4: ShowDialog(); break;
			case 5: ShowDialog(); break;
			
			case 6:
				Owl.instance.Kill();
				GUILibObject.blockControlMaskC.enabled = false;
				GUILibObject.currentGUILayer = 11;
				maskGO = GUILib.DrawMask(6f/36f, 10.584f/36f, 6f/36f, 6f/36f * GUILibObject.widthToHeight).gameObject;
				// The x position comes from the second party monster and the y position from the
				// first, lowered by 0.15.
				Arrow monsterArrow = Arrow.Create(new Vector3(Labyrinth.LevelPlayerMonster[1].myT.position.x, Labyrinth.LevelPlayerMonster[0].myT.position.y-0.15f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)-1), Arrow.direction.UP);
				arrowT = monsterArrow.transform;
				monsterArrow.PlaySmallAnimation();	
				// Each axis is 90/288*10/1000 = 0.003125.
				arrowT.localScale = new Vector3(90f/288f*10f/1000f, 90f/288f*10f/1000f, 90f/288f*10f/1000f);
				// Case 7 removes this handler again once it runs.
				SkillInstance.useSkillEvent += NextStep;
				break;
			
			case 7:
				DestroyObjects(true);
				SkillInstance.useSkillEvent -= NextStep;
				passControlToPuzzle();
				break;
			
		}
	}
}
