/*
 * Scripts the second guided battle on the base Tutorial class. Each showTutorial call runs the
 * case for the current step: it sets up a fixed board, guides three single swaps, then points out
 * the money, item-count and menu displays. Dialog cases alternate with cases that kill the Owl,
 * set a target swap and unblock input. The case after each move blocks input again and waits,
 * either on a coroutine or on the next battle-zone event. Fixed drops stay on through the last
 * case, which only changes the drop sequence before passControlToPuzzle.
 */
using System.IO;
using UnityEngine;

public class SecondTutorial : Tutorial {
	
	void Awake() {
        MyAwake();
        step = -1;
        // Eleven keys, matching the eleven cases that call ShowDialog.
        helpStrings = new string[] {
            "TUTORIAL_12",
            "TUTORIAL_13",
            "TUTORIAL_14",
            "TUTORIAL_15",
            "TUTORIAL_16",
            "TUTORIAL_17",
            "TUTORIAL_18",
            "TUTORIAL_7",
            "TUTORIAL_44",
            "TUTORIAL_45",
            "TUTORIAL_19"
        };
    }
	
	public override void showTutorial() {
        switch(step) {
            case -1:
                // Sets the drop sequence before ArrangePuzzle runs.
                Puzzle.fixedDropArray = new int[] {6,2,1,3,6,2,4,5,1};
                Puzzle.useFixedDrop = true;
                ArrangePuzzle();
                // Cell 9 holds element 1 among element-6 gems at 8, 10 and 11; case 9 targets the
                // swap of cells 8 and 9.
                Puzzle.puzzleGems[8].element = 6;
                Puzzle.puzzleGems[9].element = 1;
                Puzzle.puzzleGems[10].element = 6;
                Puzzle.puzzleGems[11].element = 6;
                UpdatePuzzleAppearance();
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                break;
            case 0:
				// Sets the first enemy's ready round to 1 and refreshes its counter so the new
				// value shows.
				Labyrinth.BattleZoneEnemy[0].mData.mReadyRound = 1;
				Labyrinth.BattleZoneEnemy[0].UpdateRoundDisplay();
                ShowDialog();
            break;
            case 1:
                ShowDialog();
            break;
            case 2:
                ShowDialog();
            break;
            case 3:
                ShowDialog();
            break;
            case 4:            
                Owl.instance.Kill();
                // Each of the three guided moves pairs two neighbouring cells in one row (0 and 1,
                // 8 and 9, 18 and 19), with a two-cell arrow.
                setTargetGem(0, 1, false);
                CreateArrow(0,Arrow.direction.RIGHT,2);
				GUILibObject.blockControlMaskC.enabled = false;
            break;
            case 5:
                DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
				// Input stays blocked through the 1.6-second wait.
				CoroutineControl.instance.StartCoroutine(NextStep(1.6f));
            break;
            case 6:
                ShowDialog();
            break;
            case 7:
                ShowDialog();
            break;
            case 8:
                ShowDialog();
            break;
            case 9:
                Owl.instance.Kill();
                setTargetGem(8, 9, false);
                CreateArrow(8,Arrow.direction.RIGHT,2);
				GUILibObject.blockControlMaskC.enabled = false;
            break;
            case 10:
                DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
				CoroutineControl.instance.StartCoroutine(NextStep(1.3f));
            break;
            case 11:
                ShowDialog();
            break;
            case 12:
                Owl.instance.Kill();
                setTargetGem(18, 19, false);
                CreateArrow(18,Arrow.direction.RIGHT,2);
				GUILibObject.blockControlMaskC.enabled = false;
            break;
            case 13:
				GUILibObject.blockControlMaskC.enabled = true;
                DestroyObjects(true);
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
            break;
            case 14:            
	            // Places two arrows just below the money and item-count texts, each offset 0.046
	            // right and 0.12 down; the second is kept in arrowT2.
	            Arrow arrow = Arrow.Create(new Vector3(Labyrinth.money_JText.myT.position.x + 0.046f, Labyrinth.money_JText.myT.position.y - 0.12f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0, false);
				arrowT = arrow.transform;
				arrowT.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
				arrow.sprite.color = Color.white;
				arrow.PlaySmallAnimation();
                arrow = Arrow.Create(new Vector3(Labyrinth.itemAmount_JText.myT.position.x + 0.046f, Labyrinth.itemAmount_JText.myT.position.y - 0.12f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0, false);
				arrowT2 = arrow.transform;
				arrowT2.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
				arrow.sprite.color = Color.white;
				arrow.PlaySmallAnimation();
				GUILibObject.currentGUILayer = 11;
				// Draws the mask anchored at the origin on GUI layer 11.
				maskGO = ((Transform)GUILib.DrawMask(0.0f, 0.0f, 0.55f/2.0f, 0.19f/2.0f, 0.1f)).gameObject;
				ShowDialog();
            break;
           case 15:
                DestroyObjects(false);
				arrow = Arrow.Create(new Vector3(Labyrinth.menuT.position.x, Labyrinth.menuT.position.y- 0.16f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0, false);
				arrowT = arrow.transform;
				arrow.sprite.color = Color.white;
				arrow.PlaySmallAnimation();
				arrowT.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
				GUILibObject.currentGUILayer = 11;
				// Draws a mask that starts at x 0.79 and spans 0.21, reaching the right edge at
				// 1.0.
				maskGO = ((Transform)GUILib.DrawMask(0.79f, 0.0f, 0.21f, 0.194f/2.0f, 0.1f)).gameObject;
				ShowDialog();
            break;
            case 16:
                DestroyObjects(false);
                ShowDialog();
            break;
            case 17:
				// Only the first two drop values change (6, 2 becomes 2, 6). useFixedDrop, set in
				// case -1, is still on when control passes to the puzzle.
				Puzzle.fixedDropArray = new int[] {2,6,1,3,6,2,4,5,1};
                passControlToPuzzle();
            break;
       }
	}
}
