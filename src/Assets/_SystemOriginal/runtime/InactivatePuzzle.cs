/*
 * Fades the shared material of the last puzzle gem between alpha 1 and 0.3 over 0.3 seconds, so
 * every renderer using that material dims or brightens together. The static start methods pick a
 * direction and enable the instance, and Update applies the fade each frame, snapping to the end
 * value when timeLeft runs out. _darkenCounter, kept at zero or below, pairs darkens with lightens
 * so only the matching lighten brightens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InactivatePuzzle:JO{
	
	public static float timeLeft = 0;
	
	static int _darkenCounter=0;
	static bool _isDarkening;
	
	static float _toDarkVelocity;
	static float _toLightVelocity;
	public static InactivatePuzzle instance;
	
	void Awake(){
		enabled=false;
		// -0.7/0.3 per second: alpha falls from 1 to 0.3 within the 0.3-second window.
		_toDarkVelocity=-2.3333333f;
		_toLightVelocity=2.3333333f;
		instance=this;
	}
	
	void Update () {
		timeLeft-=Time.deltaTime;
		if(_isDarkening){
			if(timeLeft>0){
				Puzzle.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color+=new Color(0,0,0, _toDarkVelocity* Time.deltaTime);
			}
			else{
				enabled=false;
				Puzzle.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color=new Color(1,1,1,0.3f);
			}
		}
		else{
			if(timeLeft>0){
				Puzzle.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color+=new Color(0,0,0, _toLightVelocity* Time.deltaTime);
			}
			else{
				enabled=false;
				Puzzle.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color=new Color(1,1,1,1);
			}
		}
		
    }
	
	
	public static void StartDarkenWithCount(){
		if(_darkenCounter==0){
			timeLeft=0.3f;
			_isDarkening=true;
			instance.enabled=true;
		}
		_darkenCounter-=1;	
		
	}
	static bool haveDarkenWithoutCount=false;
	
	public static void StartDarken(){
		if(_darkenCounter==0){
			//full counter=-1. i only dark/light when full counter
			haveDarkenWithoutCount=true;
			_darkenCounter-=1;
			timeLeft=0.3f;
			_isDarkening=true;
			instance.enabled=true;
			
			// Scales to the current alpha: starting from 0.65 the rate is -0.35/0.3, about -1.17
			// per second.
			_toDarkVelocity=-Mathf.Abs(Puzzle.puzzleGems[Puzzle.numOfPuzzleGem-1].myR.sharedMaterial.color.a-0.3f)/0.3f;
		}
	}
	
	public static void StartLighten(){
		// Example: two StartDarkenWithCount calls leave -2; the first StartLighten only raises it
		// to -1, and the second fades back and ends at 0.
		if(_darkenCounter==-1 || (haveDarkenWithoutCount && _darkenCounter>=-2)){
			//full counter=-1. i only dark/light when full counter
			haveDarkenWithoutCount=false;
			_darkenCounter=0;
			timeLeft=0.3f;
			_isDarkening=false;
			instance.enabled=true;
			_toLightVelocity=Mathf.Abs(0.7f)/0.3f;
		}
		
		_darkenCounter+=1;
		if(_darkenCounter>0){
			_darkenCounter=0;
		}
		
	}
	
	public static void ForceStartLighten(){
		haveDarkenWithoutCount=false;
		_darkenCounter=0;
		timeLeft=0.3f;
		_isDarkening=false;
		instance.enabled=true;
		_toLightVelocity=Mathf.Abs(0.7f)/0.3f;
		_darkenCounter=0;
	}
	
	/// <summary>
	/// Yields two zero-second waits before forcing the lighten.
	/// </summary>
	public static IEnumerator ForceStartLightenLater(){
		yield return new WaitForSeconds(0.0f);
		yield return new WaitForSeconds(0.0f);
		ForceStartLighten();
	}
}
