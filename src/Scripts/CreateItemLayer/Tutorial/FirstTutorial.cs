/*
 * Runs the first tutorial as a step machine that starts at -5. showTutorial switches on step to
 * seed the board, fade gems, show dialogs, guide gem drags and point arrows at the HP bar and an
 * enemy's killer icon, then passes control to the puzzle. Some steps attach a per-frame handler or
 * a battle-zone handler that a later step relies on or removes, so the cases depend on running in
 * order. _timePassed and _isHPBar hold the HP-bar blink state shared by steps 4 and 5.
 */
using UnityEngine;

public class FirstTutorial : Tutorial {
    public FirstTutorial() {	
    }
	private void Awake() {
		MyAwake();
		step = -5;
		helpStrings = 		new string[] {"TUTORIAL_3", "TUTORIAL_4", "TUTORIAL_5", "TUTORIAL_6", "TUTORIAL_52", 
										  "TUTORIAL_50",  "TUTORIAL_7", "TUTORIAL_8", "TUTORIAL_9"};
	}
	private float _timePassed;
	private bool _isHPBar;
	public override void showTutorial() {
		switch(step) {
			case -5:
				ArrangePuzzle();
				Puzzle.canOnlyHaveThisElement = new int[4]{1,2,3,6};
				Puzzle.puzzleGems[0].element = ElementLib.Fire;
				Puzzle.puzzleGems[1].element = ElementLib.Water;
				Puzzle.puzzleGems[2].element = 3;
				Puzzle.puzzleGems[3].element = 4;
				Puzzle.puzzleGems[4].element = 5;
				Puzzle.puzzleGems[5].element = ElementLib.Heart;
				
				Puzzle.puzzleGems[6].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
				// This replaces the Heart set on gem 5 above, so gem 5 ends up with the first
				// party monster's element, as gems 6 and 17 do.
				Puzzle.puzzleGems[5].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
				Puzzle.puzzleGems[17].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
			
				Puzzle.puzzleGems[11].element = ElementLib.Heart;
				Puzzle.puzzleGems[28].element = ElementLib.Water; 
				UpdatePuzzleAppearance();
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
				break;
			case -4: ShowDialog(); break;
			case -3: ShowDialog(); break;
			case -2:
				DestroyObjects(true);
				// Each of gems 0–4 pulses linearly between alpha 1 and 0.3 every 0.5 s, and its
				// end action is switched to destroyScript after init; step 1 ends these
				// components.
				Puzzle.puzzleGems[0].myGO.AddComponent<Animate_Color>().init(
					new Color[2]{new Color(1, 1, 1, 1), new Color(1, 1, 1, 0.3f)},
					0.5f, CurveMode.linear, -1, AniEndAction.disableGO).aniEndAction = AniEndAction.destroyScript; 
				Puzzle.puzzleGems[1].myGO.AddComponent<Animate_Color>().init(
					new Color[2]{new Color(1, 1, 1, 1), new Color(1, 1, 1, 0.3f)},
					0.5f, CurveMode.linear, -1, AniEndAction.disableGO).aniEndAction = AniEndAction.destroyScript; 
				Puzzle.puzzleGems[2].myGO.AddComponent<Animate_Color>().init(
					new Color[2]{new Color(1, 1, 1, 1), new Color(1, 1, 1, 0.3f)},
					0.5f, CurveMode.linear, -1, AniEndAction.disableGO).aniEndAction = AniEndAction.destroyScript; 
				Puzzle.puzzleGems[3].myGO.AddComponent<Animate_Color>().init(
					new Color[2]{new Color(1, 1, 1, 1), new Color(1, 1, 1, 0.3f)},
					0.5f, CurveMode.linear, -1, AniEndAction.disableGO).aniEndAction = AniEndAction.destroyScript; 
				Puzzle.puzzleGems[4].myGO.AddComponent<Animate_Color>().init(
					new Color[2]{new Color(1, 1, 1, 1), new Color(1, 1, 1, 0.3f)},
					0.5f, CurveMode.linear, -1, AniEndAction.disableGO).aniEndAction = AniEndAction.destroyScript; 
				// The coroutine is started on CoroutineControl.instance rather than on this
				// component, so the wait of hintAppearTime belongs to that object.
				CoroutineControl.instance.StartCoroutine(NextStep(hintAppearTime, false));
				break;
			case -1: ShowDialog(); break;
			case 0: ShowDialog(); break;
			
			case 1:
				// This step needs the Animate_Color added to gems 0–4 at step -2; without it
				// GetComponent returns null and the endBehaviour call throws.
				for(int i = 0; i < 5; i ++) {
					Puzzle.puzzleGems[i].myGO.GetComponent<Animate_Color>().endBehaviour();
					Puzzle.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
				}
				ShowDialog();
				break;
			case 2:
				DestroyObjects(true);
				setTargetGem(6, 11, false);
				CreateArrow(8, Arrow.direction.RIGHT, 6);
				GUILibObject.blockControlMaskC.enabled = false;
				break;
			case 3:
				GUILibObject.blockControlMaskC.enabled = true;
				DestroyObjects(true);
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
				break;
				
			case 4: 
				ShowDialog();
				// Switches the HP bar to the hourglass and counter sprites; _ChangeHPBar then
				// alternates them with the heart sprites until step 5.
				Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-HourGlass");
				Labyrinth.newHPBar.ChangeHpSprite("HpBar-Counter-Full");
				Arrow hpArrow = Arrow.Create(
					Labyrinth.playerDamageDisplayHandler.myT.position+
					new Vector3(0, -0.28f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), 
					Arrow.direction.UP);
				hpArrow.PlaySmallAnimation();
				arrowT = hpArrow.transform;
				// Each axis is 20/288*9/100 = 0.00625.
				arrowT.localScale = new Vector3( 20f/288f*9f/100f, 20f/288f*9f/100f, 20f/288f*9f/100f);
				UpdateControl.myEvent += _ChangeHPBar;
				break;
			case 5: 
				DestroyObjects(false);
				// The handler is removed before the sprites are reset, so a later frame cannot
				// switch the bar back to the hourglass.
				UpdateControl.myEvent -= _ChangeHPBar;
				Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-Heart");
				Labyrinth.newHPBar.ChangeHpSprite("HpBar-SelfHp-Full");
				ShowDialog(); 
				break;
			
			case 6:
				setTargetGem(21, 27, false);
				CreateArrow(21, Arrow.direction.DOWN, 2);
				GUILibObject.blockControlMaskC.enabled = false;
				Owl.instance.Kill();
				break;
			case 7:
				DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
				break;
				
			case 8:
				ShowDialog();
				// The attack is set first so that CalculateDisplayKiller runs with the value 300.
				Labyrinth.BattleZoneEnemy[0].mData.mAttack = 300;
				Labyrinth.CalculateDisplayKiller();
				Arrow attackArrow = Arrow.Create(new Vector3(Labyrinth.BattleZoneEnemy[0].killerIconT.position.x,
									  Labyrinth.BattleZoneEnemy[0].killerIconT.position.y-0.2f,
									  GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP);
				attackArrow.PlaySmallAnimation();
				arrowT = attackArrow.transform;
				arrowT.localScale = new Vector3(90f/288f*10f/1000f, 90f/288f*10f/1000f, 90f/288f*10f/1000f);
				maskGO = GUILib.DrawMask(0.41f, 0.11f, 0.2f, 0.3f * GUILibObject.widthToHeight).gameObject;
				break;
			
			case 9:
				DestroyObjects(false);
				ShowDialog();
				break;
			
			case 10:
				passControlToPuzzle();
				break;
			
		}
	}
	
	/// <summary>
	/// Runs every frame while subscribed. It adds up frame time, and each time the total passes 0.5
	/// s it swaps the HP bar sprites. _isHPBar starts false, so the first swap, about 0.5 s after
	/// step 4 set the hourglass, shows the heart pair; the next swap shows the hourglass again.
	/// </summary>
	private void _ChangeHPBar() {
		_timePassed += Time.deltaTime;
		if (_timePassed > 0.5f) {
			// The timer is reset to 0 instead of having 0.5 subtracted, so any overshoot is
			// dropped: with 0.52 s added up, the extra 0.02 s is lost.
			_timePassed = 0;
			if(_isHPBar) {
				Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-HourGlass");
				Labyrinth.newHPBar.ChangeHpSprite("HpBar-Counter-Full");
			}
			else {
				Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-Heart");
				Labyrinth.newHPBar.ChangeHpSprite("HpBar-SelfHp-Full");
				
			}
			_isHPBar = !_isHPBar;
		}
	}
}
