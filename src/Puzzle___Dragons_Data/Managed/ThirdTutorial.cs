/*
 * Scripts a short tutorial. Case -1 paints a fixed board and waits for the battle-zone event;
 * three dialogs follow, then one guided move and another battle-zone wait before
 * passControlToPuzzle.
 */
using UnityEngine;

public class ThirdTutorial : Tutorial {
    
	void Awake() {
        MyAwake();
        step = -1;
        helpStrings = new string[] {
            "TUTORIAL_23",
            "TUTORIAL_24",
            "TUTORIAL_25"
        };
    }
    
    public override void showTutorial() {
        switch(step) {
            case -1:            
                // Row 2 (cells 12 to 17) becomes elements 2, 3, 4, 5, 6, 1; the guided move in
                // case 3 drags cell 17 to cell 12 along this row.
                for(int i = 0; i < 5; i++) {
                    Puzzle.puzzleGems[i + 12].element = i + 2;
                }
                Puzzle.puzzleGems[17].element = 1;
                // Rows 3 and 4 get element i + 1 in column i: cells 18 and 24 get 1, and cells 23
                // and 29 get 6.
                for(int i = 0; i < 6; i++) {
                    for(int j = 0; j < 2; j++) {
                        Puzzle.puzzleGems[(j + 3) * 6 + i].element = i+1;
                    }
                }
                UpdatePuzzleAppearance();
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                break;
            case 0:
                ShowDialog();
            break;
            case 1:
                ShowDialog();
            break;
            case 2:
                ShowDialog();
            break;
            case 3:            
                Owl.instance.Kill();
				// Sets GUI layer 10 before the target and arrow are created.
				GUILibObject.currentGUILayer = 10;
                setTargetGem(17, 12, false);
                CreateArrow(14,Arrow.direction.LEFT,6);
				GUILibObject.blockControlMaskC.enabled = false;
            break;
            case 4:
                DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
            break;
            case 5:
                passControlToPuzzle();
            break;
       }
    }
}
