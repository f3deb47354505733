/*
 * Scripts a shorter tutorial about the lead monster's element and its active skill. After Awake
 * sets step to -1, each showTutorial call runs the case for the current step: it sets up a board,
 * shows dialogs, guides one move, then waits for the player to use a skill. Steps advance through
 * timed NextStep coroutines, the dialog's OK button, the enterBattleZoneEvent subscription and,
 * from case 9, useSkillEvent. Input is unblocked only in cases 4 and 9, and the case after each
 * blocks it again.
 */
using System.IO;
using UnityEngine;
public class NewTutorial3 : NewTutorial
{
	void Awake() {
        MyAwake();
        step = -1;
        // Six keys: five match the ShowDialog cases and one is read directly in case 3.
        helpStrings = new string[] {
            "TUTORIAL_52",
            "TUTORIAL_53",
            "TUTORIAL_54",
            "TUTORIAL_55",
            "TUTORIAL_56",
            "TUTORIAL_57"
        };
    }

    public override void showTutorial() {
        switch(step) {
            case -1:            
                Puzzle.canOnlyHaveThisElement = new int[] {1,2,3,6};
                Puzzle.useFixedDrop = true;
                Puzzle.fixedDropArray = new int[] {1,3,2,3,1,2,4,5,1};
                ArrangePuzzle();
                // Cells 1, 12 and 14 take the lead monster's element, and cell 13 gets 5. This
                // leaves a gap at 13 between 12 and 14, which case 4 fills by dragging cell 1 down
                // column 1 (cells 1, 7, 13).
                Puzzle.puzzleGems[1].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
                Puzzle.puzzleGems[12].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
                Puzzle.puzzleGems[14].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
                Puzzle.puzzleGems[13].element = 5;
                UpdatePuzzleAppearance();
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                for(int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++) {
                    // Sets every party monster's current active-skill round to 1; the totals are
                    // left unchanged.
                    Labyrinth.LevelPlayerMonster[j].mData.currentActiveSkillRound = 1;
                }
            break;
            case 0:
				CoroutineControl.instance.StartCoroutine(NextStep(0.1f));
            break;
            case 1:
                ShowDialog();
            break;
            case 2:
                ShowDialog();
            break;
            case 3:
                DialogBuilder builder = new DialogBuilder();
				// Reads the next key through helpStringCounter and fills @name, @skillname and
				// @attribute from the lead monster. The OK button advances the step through
				// NextStepNextFrame.
				builder.SetTitle(Locale.t(helpStrings[helpStringCounter++], "@name", Labyrinth.LevelPlayerMonster[0].mData.mData.name, "@skillname", Labyrinth.LevelPlayerMonster[0].mData.mPassiveSkill.name, "@attribute", Locale.t(Element.ELEMENTNAME[Labyrinth.LevelPlayerMonster[0].mData.mElement])));
				builder.AddButton(Locale.t("LABEL_OK"), NextStepNextFrame);
				builder.Show(true);
            	// Creates the Owl only when Owl.instance is null; case 9 later calls Kill on
            	// Owl.instance.
            	if(Owl.instance == null) {
                    Owl.Create(false);
                }
            break;
            case 4:
				GUILibObject.blockControlMaskC.enabled = false;
                setTargetGem(1, 13, true);
                CreateArrow(7,Arrow.direction.DOWN,3);
            break;
            case 5:
				GUILibObject.blockControlMaskC.enabled = true;
                DestroyObjects(true);
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
            break;
            case 6:            
				CoroutineControl.instance.StartCoroutine(NextStep(0.2f));
            break;
            case 7:
                ShowDialog();
				// Draws a full-width mask whose height is one sixth scaled by widthToHeight.
				maskGO = ((Transform)GUILib.DrawMask(0, 0.294f, 1, 1.0f/6.0f * GUILibObject.widthToHeight, 0.1f)).gameObject;
            break;
           case 8:
                ShowDialog();
                // Replaces case 7's mask with one a sixth as wide, then places an arrow under the
                // lead monster.
                GameObject.Destroy(maskGO);
				maskGO = ((Transform)GUILib.DrawMask(0, 0.294f, 1.0f/6.0f, 1.0f/6.0f * GUILibObject.widthToHeight, 0.1f)).gameObject;
				Arrow arrow = Arrow.Create(new Vector3(Labyrinth.LevelPlayerMonster[0].myT.position.x, Labyrinth.LevelPlayerMonster[0].myT.position.y - 0.15f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem) - 1), Arrow.direction.UP, 0, false);
				arrowT = arrow.transform;
				arrow.PlaySmallAnimation();
				arrowT.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
            break;
            case 9:
                Owl.instance.Kill();
				GUILibObject.blockControlMaskC.enabled = false;
				// Using a skill calls NextStep, which reaches case 10, and case 10 unsubscribes
				// it.
				SkillInstance.useSkillEvent += NextStep;
            break;
            case 10:            
				GUILibObject.blockControlMaskC.enabled = true;
                DestroyObjects(true);
				SkillInstance.useSkillEvent -= NextStep;
				tutorNum = 3;
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
            break;
            case 11:
                ShowDialog();
            break;
            case 12:
                passControlToPuzzle();
            break;
       }
    }
}
