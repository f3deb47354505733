/*
 * Named integer depths for GUI layers, from droppedCard at -14 up to dialogBoxLayer at 27;
 * declaration order does not follow value.
 */
using UnityEngine;

public enum GUIDepthLayer{
	droppedCard	 		= -14,
	
	background2	 		= -13,
    monsterFace			= -12,
	monsterFaceEffect 	= -10,
	nonBatched			= -9,
    worldAreaMask       = -8,
	
	playerFace	 		= -7,
	playerFaceEffect1 	= -6,
	playerFaceEffect2 	= -5,
	playerFaceEffect3 	= -4,
	
    background	 		= -3,
	logonTarget        	= -2,
    textLayer           = -1,
    scaledTextLayer     = 0,
	
	puzzleGemBottom		= 1,
	puzzleGem	 		= 2,
	fakePuzzleGem	 	= 11,
	puzzleGemMask    	= 3,
	currentGem		 	= 5,
	
	timeBar             = 6,
	projectile          = 7,
	
	/// <summary>
	/// dialogBlockControlMask, tutorialPic and onScreenKeyBoard share 10, and inactiveMask shares
	/// 11 with fakePuzzleGem, so these compare equal.
	/// </summary>
	dialogBlockControlMask	= 10,
	inactiveMask 				= 11,
	
	tutorialPic			= 10,
	
	onScreenKeyBoard			= 10,
	
	dialogBoxLayer				= 27,
	
	blackBorder					= 12,
}
