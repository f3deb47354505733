/*
 * Scripts a guided battle as a step machine. Awake sets step to -6 and loads the help-string keys,
 * and each showTutorial call runs the case that matches the current step, setting up the board,
 * masks, arrows and dialogs for that moment. Steps advance in three ways: timed NextStep
 * coroutines, the enterBattleZoneEvent subscription to _ShowTutorialNextBattle, and
 * _CheckIfEnemyTapped, which polls UpdateControl until an enemy is selected. Each case that clears
 * blockControlMaskC for a drag or a tap is followed by a case that enables it again. The static
 * Puzzle and Labyrinth values changed here outlive this object.
 */
using System.IO;
using UnityEngine;
public class NewTutorial2 : NewTutorial
{
    void Awake() {
        MyAwake();
		step = -6;
        // Nine keys, the same count as the cases below that call ShowDialog; the last key appears
        // twice.
        helpStrings = new string[] {
            "TUTORIAL_38",
            "TUTORIAL_39",
            "TUTORIAL_40",
            "TUTORIAL_41",
            "TUTORIAL_42",
            "TUTORIAL_43",
            "TUTORIAL_44",
            "TUTORIAL_45",
            "TUTORIAL_45"
        };
    }

	public override void showTutorial() {
	
        switch(step) {
            case -6:                
                // Limits the board to elements 1, 2, 3 and 6 and sets the drop sequence before
                // ArrangePuzzle runs.
                Puzzle.canOnlyHaveThisElement = new int[] {1,2,3,6};
                Puzzle.useFixedDrop = true;
                Puzzle.fixedDropArray = new int[] {1,3,2,3,1,2,4,5,1};
                ArrangePuzzle();
                // Overrides single cells of the 30-gem board, which is 6 columns by 5 rows as the
                // mask fractions in case 5 assume. Gem 13 is written twice, and the later value 4
                // is the one that stays.
                Puzzle.puzzleGems[1].element = 2;
                Puzzle.puzzleGems[8].element = 2;
                Puzzle.puzzleGems[2].element = 1;
                Puzzle.puzzleGems[6].element = 1;
                Puzzle.puzzleGems[13].element = 2;
                Puzzle.puzzleGems[21].element = 3;

                Puzzle.puzzleGems[10].element = 5;
                Puzzle.puzzleGems[12].element = 6;
                Puzzle.puzzleGems[13].element = 4;
                Puzzle.puzzleGems[5].element = 2;
                Puzzle.puzzleGems[11].element = 2;
                Puzzle.puzzleGems[17].element = 4;
                Puzzle.puzzleGems[23].element = 2;
                Puzzle.puzzleGems[29].element = 2;
                Puzzle.puzzleGems[22].element = 1;

                // Redraws after the element edits so the shown gems match the values just written.
                UpdatePuzzleAppearance();
                for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    // Sets both the current and the total active-skill rounds to 30 for every
                    // party monster.
                    Labyrinth.LevelPlayerMonster[i].mData.currentActiveSkillRound = Labyrinth.LevelPlayerMonster[i].mData.totalActiveSkillRound = 30;
                }
                // The next fight's entry advances the tutorial; cases 4 and 9 subscribe again for
                // later fights.
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
            break;
            case -5:
                // Copies the first party monster's attack onto the last one.
                Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1].mData.mAttack = Labyrinth.LevelPlayerMonster[0].mData.mAttack;
				CoroutineControl.instance.StartCoroutine(NextStep(0.1f));
            break;
            case -4:
                ShowDialog();
            break;
            case -3:
                Owl.instance.Kill();
				GUILibObject.blockControlMaskC.enabled = false;
				GUILibObject.currentGUILayer = 11;
			    maskGO = ((Transform)GUILib.DrawMask(0.41f, 0.1f, 0.18f, 0.2f, 0.1f)).gameObject;
				UpdateControl.myEvent += _CheckIfEnemyTapped;
				// The arrow points at the middle enemy, index FloorToInt(Count / 2.0f): 3 enemies
				// give 1, 2 give 1 and 1 gives 0. arrow is declared at switch level and all switch
				// sections share one scope, so case 5 assigns it without declaring it again.
				Arrow arrow = Arrow.Create(Labyrinth.enemyButtonT[Mathf.FloorToInt(Labyrinth.BattleZoneEnemy.Count / 2.0f)].position + new Vector3(0, -0.3f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem) - 1), Arrow.direction.UP, 0, false);
				arrow.PlaySmallAnimation();
				arrowT = arrow.transform;
				arrowT.localScale = new Vector3(0.004166667f, 0.004166667f, 0.004166667f);
            break;
            case -2:
				GUILibObject.blockControlMaskC.enabled = true;
                ShowDialog();
				// Uses the same middle-enemy index as case -3. The prediction is set up while that
				// enemy's HP is 1000000000, and HP drops to 1 only afterwards, so the two values
				// differ.
				Labyrinth.BattleZoneEnemy[Mathf.FloorToInt(Labyrinth.BattleZoneEnemy.Count / 2.0f)].mData.mCurrentHP = 1000000000;
				Labyrinth.InitBattleZoneEnemyPredict();
				Labyrinth.BattleZoneEnemy[Mathf.FloorToInt(Labyrinth.BattleZoneEnemy.Count / 2.0f)].mData.mCurrentHP = 1;
				// Disables every enemy button collider so no other target can be tapped. The loop
				// indexes enemyButtonT by the enemy count, so that array needs at least as many
				// entries.
				for(int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
					Labyrinth.enemyButtonT[i].collider.enabled = false;
				}
            break;
            case -1:
                // The allowed path 2, 8, 14, 13, 12 runs down column 2 from row 0 to row 2, then
                // left along row 2 to column 0, and ends at target cell 12.
                setTargetGem(2,12, true);
                // Removes the enemy-tap mask from case -3 before the puzzle masks are drawn.
                GameObject.Destroy(maskGO);
                maskGO = null;
                DrawNewPuzzleMaskConcave(0,0,6,5,0,0,3,3);
                DrawNewPuzzleMaskConvex(0,0,2,2,5);
                canOnlyMoveThisGem = new int[]{2,8,14,13,12};
                CreateArrow(7,Arrow.direction.LEFT,7);
				GUILibObject.blockControlMaskC.enabled = false;
            break;
            case 0:
                // Lifts the move restriction and blocks input again while the step waits 3.0
                // seconds.
                canOnlyMoveThisGem = null;
				GUILibObject.blockControlMaskC.enabled = true;
                DestroyObjects(true);
                CoroutineControl.instance.StartCoroutine(NextStep(3.0f));
            break;
            case 1:
                DestroyObjects(true);
                ShowDialog();
            break;
            case 2:
                ShowDialog();
            break;
            case 3:
                DestroyObjects(true);
                setTargetGem(12, 17, true);
                CreateArrow(14,Arrow.direction.RIGHT,6);
				GUILibObject.blockControlMaskC.enabled = false;
            break;
            case 4:
                DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
            break;
            case 5:
                ShowDialog();
                // Finds the first cell that holds a level-2, element-2 gem. The break inside
                // leaves only this for loop, so later matches are ignored, and the switch reaches
                // its own break after the pulse below. If no cell matches, no mask or arrow is
                // drawn here.
                for(int i = 0; i < 30; i++) {
                    if(Puzzle.puzzleGems[i].lv == 2 && Puzzle.puzzleGems[i].element == 2) {
                        // The mask origin is the cell's column over 6 and its row over 5, as board
                        // fractions, and the mask is one cell wide.
                        maskGO = ((Transform)GUILib.DrawPuzzleMask(PuzzleGem.findXPos(i) * 1.0f/6.0f, PuzzleGem.findYPos(i) * 1.0f/5.0f, 1.0f/6.0f, 0.111112f, 0.1f)).gameObject;
	                    arrow = Arrow.Create(new Vector3(Puzzle.puzzleGems[i].myT.position.x, Puzzle.puzzleGems[i].myT.position.y - 0.15f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0, false);
						arrowT = arrow.transform;
						arrow.sprite.color = Color.white;
						arrow.PlaySmallAnimation();
	                	arrowT.localScale = new Vector3(0.004166667f, 0.004166667f, 0.004166667f);
                        break;
                    }
                }
                // Makes gem 5 pulse between full and 0.4 alpha; the end action passed to init is
                // then replaced by destroyScript. Case 7 fetches this component by type, so case 5
                // must run first.
                Puzzle.puzzleGems[5].myGO.AddComponent<Animate_Color>().init(new Color[]{new Color(1,1,1,1), new Color(1,1,1,0.4f)}, 0.5f, CurveMode.linear, -1, AniEndAction.disableGO, null).aniEndAction = AniEndAction.destroyScript;
            break;
            case 6:
                ShowDialog();
            break;
            case 7:
                // Stops the pulse started in case 5 before objects are cleared.
                Puzzle.puzzleGems[5].myGO.GetComponent<Animate_Color>().endBehaviour();
                DestroyObjects(false);
                ShowDialog();
            break;
            case 8:
                DestroyObjects(true);
                setTargetGem(5, 3, true);
                CreateArrow(4,Arrow.direction.LEFT,3);
				GUILibObject.blockControlMaskC.enabled = false;
            break;
            case 9:
                DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
                tutorNum = 2;
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
            break;
            case 10:
                ShowDialog();
            break;
            case 11:
                DestroyObjects(true);
                setTargetGem(20, 21, true);
                CreateArrow(20,Arrow.direction.RIGHT,2);
				GUILibObject.blockControlMaskC.enabled = false;
            break;
            case 12:
                DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
                // Unlike the other delays, this coroutine runs on this component rather than on
                // CoroutineControl.instance, so it ends with this object.
                StartCoroutine(NextStep(2.2f));
            break;
            case 13:
                setTargetGem(8, 0, true);
                // The allowed path 8, 7, 6, 0 runs left along row 1 from column 2 to column 0,
                // then up to row 0 at target 0.
                canOnlyMoveThisGem = new int[]{0,6,7,8};
				GUILibObject.blockControlMaskC.enabled = false;
                GameObject.Destroy(maskGO);
                maskGO = null;
                DrawNewPuzzleMaskConcave(0,1,6,4,0,1,3,1);
                DrawNewPuzzleMaskConvex(1,0,2,1,6);
                DrawNewPuzzleMaskConvex(3,0,3,1,0);
                // Sets a new drop sequence before this move; only the second value changes, from 3
                // to 4.
                Puzzle.fixedDropArray = new int[] {1,4,2,3,1,2,4,5,1};
                CreateArrow(1,Arrow.direction.UP,8);
            break;
            case 14:
                DestroyObjects(true);
                canOnlyMoveThisGem = null;
				GUILibObject.blockControlMaskC.enabled = true;
                StartCoroutine(NextStep(2.3f));
            break;
            case 15:
                // Turns fixed drops off before control returns to normal puzzle play.
                Puzzle.useFixedDrop = false;
                ShowDialog();
            break;
            case 16:
                passControlToPuzzle();
            break;
        }
    }

	/// <summary>
	/// Runs on every UpdateControl event once case -3 subscribes it. When Labyrinth has a selected
	/// target, it advances to case -2 and removes itself, so it fires once per subscription.
	/// </summary>
	void _CheckIfEnemyTapped() {
		if(Labyrinth.currentSelectedTarget != null) {
			step += 1;
			showTutorial();
			UpdateControl.myEvent -= _CheckIfEnemyTapped;
		}
	}
}
