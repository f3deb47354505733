/*
 * Counts down a limit of rounds on a floor and calls ForceGameOver when it runs out with the
 * battle unfinished. The remaining count is drawn as an "RD" label plus a number.
 * EndWholeRoundFunc, hooked to the end of every whole round, decrements it, starts a red-white
 * flash at 3 and checks for a win at 0. Save and ActivateFromRestore write and read that single
 * int at the caller's counter, so they must stay in step with the surrounding save layout.
 */
using UnityEngine;

public class LimitedRoundFA : FloorAttribute {
	private OBDEZA.MIntParam __movedGemTimeLeft = new OBDEZA.MIntParam();
	private int _movedGemTimeLeft{ get{ return __movedGemTimeLeft.Value ;} set{__movedGemTimeLeft.Value = value ;} }

	JText _movedGemTimeLeft_JText;
	JText _rd_JText;

	/// <summary>
	/// Only stores the budget; nothing appears on screen until Activate or ActivateFromRestore runs
	/// ActualActivate.
	/// </summary>
	public LimitedRoundFA(int maxMoveGemTime){
		_movedGemTimeLeft = maxMoveGemTime;
	}

	public override void Activate () {
		ActualActivate();
	}

	void ActualActivate(){
		GUILibObject.currentGUILayer = -1;
		GUILib.addJText(
		    11f / 1000,
			273f/ 1000,
			140f/ 1000 , 
			22f/ 1000 ,
			"RD", 
			25e-3f,
			TextAnchor.MiddleLeft);
		_rd_JText = GUILibObject.tmpJText;
		_rd_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
		_rd_JText.myT.parent = RestoreGameplay.gameObjectDestoryEachGameT;
		
		GUILib.addJText(
		     80f/ 1000, 
			273f/ 1000, 
			140f/ 1000, 
			22f/ 1000, 
			_movedGemTimeLeft.ToString(), 
			25e-3f,
			TextAnchor.MiddleLeft);
		_movedGemTimeLeft_JText = GUILibObject.tmpJText;
		_movedGemTimeLeft_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
		_movedGemTimeLeft_JText.myT.parent = RestoreGameplay.gameObjectDestoryEachGameT;
		
		GUILib.endGUILayer();
		
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = _movedGemTimeLeft;
	}

	public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter) {
		// Reads the value Save wrote, so it must be called at the same counter position; the
		// counter advances by one.
		_movedGemTimeLeft = saveArray[saveArrayCounter++];

		ActualActivate();

		// Uses <= 3 rather than the == 3 test in EndWholeRoundFunc, since a restore can land on
		// any lower count. The flag keeps the flash handler from being added twice. Writing
		// .material gives the renderer its own material copy, so the shared gamePlayMat keeps its
		// shader.
		if (_movedGemTimeLeft <= 3 && !flashingTextDelegateAdded){
			flashingTextDelegateAdded = true;
			_rd_JText.myR.material.shader = ShaderLib.normalShader;
			_movedGemTimeLeft_JText.myR.material.shader = ShaderLib.normalShader;

			UpdateControl.myEvent += UpdateRoundDisplay;
		}

		// A restored game already at 0 is ended again unless gameState is 3 or 1. It ends only
		// while enemies remain or a later battle zone exists: currentWaveIndex1 = 1 with
		// totalBattleZone = 3 gives 2 < 3, a loss.
		if (_movedGemTimeLeft <= 0 && RestoreGameplay.gameState != 3 && RestoreGameplay.gameState != 1){
			if (RestoreGameplay.tmpEnemyInfo.Length != 0 || RestoreGameplay.currentWaveIndex1 + 1 < Labyrinth.totalBattleZone){
				ForceGameOver();
			}
		}
	}
	
	void EndWholeRoundFunc(){
		// Rounds where no gem moved and reduceEnemyRound is false do not spend the budget.
		if (Puzzle.haveMoved || RestoreGameplay.reduceEnemyRound){

			_movedGemTimeLeft--;
			
			_movedGemTimeLeft_JText.text = _movedGemTimeLeft.ToString();
			
			// Only exactly 3 starts the flash. Counting down one at a time passes through 3 unless
			// the starting budget was 3 or less.
			if (_movedGemTimeLeft == 3 && !flashingTextDelegateAdded){

				flashingTextDelegateAdded = true;
				_rd_JText.myR.material.shader = ShaderLib.normalShader;
				_movedGemTimeLeft_JText.myR.material.shader = ShaderLib.normalShader;

				UpdateControl.myEvent += UpdateRoundDisplay;
			}
			
			if (_movedGemTimeLeft <= 0){
				// Flashing stops and both labels are set back to white before the win check.
				_rd_JText.myR.material.color = Color.white;
				_movedGemTimeLeft_JText.myR.material.color = Color.white;
				UpdateControl.myEvent -= UpdateRoundDisplay;
				
				bool isWin = true;
				
				// Any enemy with HP left, or any enemy that evolved this update, counts as not
				// won. So does a current battle zone index below totalBattleZone, such as 2 of 3.
				for (int i=0; i<Labyrinth.BattleZoneEnemy.Count; i++){
					if (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0 || EnemyInstance.haveEvolveThisUpdate){
						isWin = false;
					}
				}

				if (Labyrinth.currentBattleZoneIndex < Labyrinth.totalBattleZone){
					isWin = false;
				}
				
				
				if (!isWin){
					ForceGameOver();
				}
			}
		}
	}
	
	/// <summary>
	/// Guards both subscription points so UpdateRoundDisplay is added at most once per instance.
	/// </summary>
	bool flashingTextDelegateAdded;
	
	
	void UpdateRoundDisplay(){
		// The flash speeds up as the count drops, because the sine argument scales by 4 - left: 3
		// left gives factor 1, 2 gives factor 2, 1 gives factor 3. At |sin| = 0 the colour is red;
		// at 1 it is white.
		Color result = Color.Lerp(Color.red, Color.white, 
		                          Mathf.Abs( Mathf.Sin(Labyrinth.flashFactor * 3.14f*(4 -_movedGemTimeLeft)) )
		                          );
		if (_rd_JText != null){
			_rd_JText.myR.material.color = result;
		}
		
		if (_movedGemTimeLeft_JText != null){
			_movedGemTimeLeft_JText.myR.material.color = result;
		}
	}
}
