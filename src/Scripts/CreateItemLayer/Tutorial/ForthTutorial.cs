/*
 * Runs the fourth tutorial as a step machine that starts at -4, with fixed drops on and a seeded
 * board. showTutorial takes the player through tapping the third enemy, two guided gem drags, a
 * highlighted Water gem at lv 2 and a final drag, then hands control to the puzzle. Progress comes
 * from NextStep hooked to SkillInstance.enterBattleZoneEvent, from a coroutine, and from
 * _CheckIfEnemyTapped, which polls each frame and advances one step itself.
 */
using UnityEngine;
public class ForthTutorial : Tutorial {
    public ForthTutorial() {	
    }
	private void Awake() {
		MyAwake();
		step = -4;
		helpStrings = new string[] {"TUTORIAL_30", "TUTORIAL_52", "TUTORIAL_31", "TUTORIAL_32", "TUTORIAL_33", "TUTORIAL_34", "TUTORIAL_35"};
	}
	
	public override void showTutorial() {
		switch(step) {
			case -4:
				Puzzle.useFixedDrop = true;
				ArrangePuzzle();
				Puzzle.puzzleGems[0].element = ElementLib.Fire;
				Puzzle.puzzleGems[1].element = ElementLib.Heart;
				Puzzle.puzzleGems[2].element = 4;
				Puzzle.puzzleGems[3].element = ElementLib.Fire;
				Puzzle.puzzleGems[4].element = ElementLib.Fire;
				Puzzle.puzzleGems[5].element = ElementLib.Heart;
				Puzzle.puzzleGems[6].element = ElementLib.Water;
				Puzzle.puzzleGems[21].element = ElementLib.Water;
				Puzzle.puzzleGems[25].element = ElementLib.Water;
				Puzzle.puzzleGems[26].element = ElementLib.Water;
				Puzzle.puzzleGems[27].element = 4;
				Puzzle.puzzleGems[28].element = ElementLib.Water;
				Puzzle.puzzleGems[29].element = ElementLib.Water;
				UpdatePuzzleAppearance();
				SkillInstance.enterBattleZoneEvent += NextStep;
				break;
			case -3: ShowDialog(); break;
			
			case -2:
				Owl.instance.Kill();
				GUILibObject.blockControlMaskC.enabled = false;
				GUILibObject.currentGUILayer = 11;
				maskGO = GUILib.DrawMask(0.45f, 0.1f, 0.1f, 0.25f, 0.1f).gameObject;
				// From here each frame checks for a selected target; see _CheckIfEnemyTapped.
				UpdateControl.myEvent += _CheckIfEnemyTapped;
				Arrow monsterArrow = Arrow.Create(
					Labyrinth.enemyButtonT[2].position +
					new Vector3(0, -0.3f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem) - 1),
					Arrow.direction.UP
					);
				monsterArrow.PlaySmallAnimation();
				arrowT = monsterArrow.transform;
				// Each axis is 90/288*10/750 ≈ 0.0041667.
				arrowT.localScale = new Vector3(90f / 288f * 10f / 750, 90f / 288f * 10f / 750, 90f / 288f * 10f / 750);
				break;
			
			case -1:
				GUILibObject.blockControlMaskC.enabled = true;
				ShowDialog();
				// InitBattleZoneEnemyPredict runs while enemy 2 has 999999999 HP. HP then drops to
				// 1, so anything the prediction reads from HP comes from the large value, while
				// the enemy itself has 1 HP.
				Labyrinth.BattleZoneEnemy[2].mData.mCurrentHP = 999999999;
				Labyrinth.InitBattleZoneEnemyPredict();	
				Labyrinth.BattleZoneEnemy[2].mData.mCurrentHP = 1;
				break;
			
			case 0: 
				Owl.instance.Kill();
				setTargetGem(0, 2, false);
				CreateArrow(1, Arrow.direction.RIGHT, 3);
				GUILibObject.blockControlMaskC.enabled = false;
				break;
			
			case 1:
				DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
				// Started on this component, so the hintAppearTime wait stops if this GameObject
				// is deactivated or destroyed.
				StartCoroutine(NextStep(hintAppearTime, false));
				break;
			
			case 2:
				ShowDialog();
				break;
			
			case 3: ShowDialog(); break;
			
			case 4: 
				setTargetGem(21, 27, false);
				GUILibObject.currentGUILayer = 10;
				CreateArrow(21, Arrow.direction.DOWN, 2);
				GUILibObject.blockControlMaskC.enabled = false;
				Owl.instance.Kill();
				break;
			
			case 5:
				GUILibObject.blockControlMaskC.enabled = true;
				DestroyObjects(true);
				SkillInstance.enterBattleZoneEvent += NextStep;
				SlowDown(0.5f, 0.4f);
				break;
			
			case 6:
				// Only the first gem with lv 2 and Water gets the mask and arrow. The break leaves
				// the for loop, not the switch, so ShowDialog still runs, and if no gem matches
				// only the dialog appears.
				for(int i = 0; i < 30; i ++)
					if(Puzzle.puzzleGems[i].lv == 2 && Puzzle.puzzleGems[i].element == ElementLib.Water){
						// The mask's x is findXPos divided by 6 and its y is findYPos divided by
						// 5; a findXPos of 3, for example, gives 0.5.
						maskGO = GUILib.DrawPuzzleMask(PuzzleGem.findXPos(i)*1f/(5f+1), 
													  PuzzleGem.findYPos(i)*1f/(4f+1), 
													6f/36f, 0.111112f, 0.1f).gameObject;
						Arrow gemArrow = Arrow.Create(new Vector3(Puzzle.puzzleGems[i].myT.position.x,
															  Puzzle.puzzleGems[i].myT.position.y-0.15f,
															  GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)),
										  Arrow.direction.UP
										  );
						arrowT = gemArrow.transform;
						gemArrow.sprite.color = Color.white;
						gemArrow.PlaySmallAnimation();
						arrowT.localScale = new Vector3(90f/288f*10f/750, 90f/288f*10f/750, 90f/288f*10f/750);
						break;
					}
				ShowDialog();
				break;
			case 7: ShowDialog(); break;
			case 8: ShowDialog(); break;
			case 9:
				setTargetGem(1, 0, true);	
				CreateArrow(0, Arrow.direction.LEFT, 2);
				GUILibObject.blockControlMaskC.enabled = false;
				break;
			case 10:
				SlowDown(0.5f, 0.4f);
				passControlToPuzzle();
				break;
			
		}
	}
	/// <summary>
	/// Polls every frame. Once Labyrinth.currentSelectedTarget is not null, it raises step from -2
	/// to -1 and runs that case, then unsubscribes so it advances only once.
	/// </summary>
	private void _CheckIfEnemyTapped() {
		if(Labyrinth.currentSelectedTarget != null){
			step ++;
			showTutorial();
			UpdateControl.myEvent -= _CheckIfEnemyTapped;
		}
	}
}
