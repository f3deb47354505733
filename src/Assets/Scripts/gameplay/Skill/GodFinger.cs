/*
 * Runs a timed free-move phase on the puzzle board. It saves, pauses the labyrinth timer and sets
 * the countdown to _time with free movement allowed. It then adds a mask button and three white
 * pictures that fade over _time, and starts a forced drag from the first gem with a new time bar
 * of the same length. When each picture's fade ends, _ReturnNormal resumes the timer, fades that
 * picture out and removes the mask.
 */
using UnityEngine;

public class GodFinger : ActiveSkill {
	public float _time;
	public GameObject maskGO;
	
	public GodFinger(float time) {
		_time = time;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster) {
		RestoreGameplay.SaveGame(false);
		AudioController.sfx.Play(Sound1.instance.godFinger);
		SkillInstance.lab.timePause = true;
		Puzzle.timeBarCountDownTime = _time;
		Puzzle.isFreeToMoveWithinTime = true;
		
		GUILibObject.currentGUILayer = 12;
		// The button made on layer 12 is kept in maskGO so _ReturnNormal can destroy it later.
		GUILib.addButton(0, 0, 1f, 0.44444f);
		maskGO = GUILibObject.tmpGO;
		GameObject.Destroy(CreateRect.tmpR);
		
		GUILibObject.currentGUILayer = 1;
		GUILib.addPic(0, 0.05f, 1f, 0.25f);
		GameObject dimScreen = GUILibObject.tmpGO;
		dimScreen.renderer.material.color = new Color(1f, 1f, 1f, 1f);
		
		// Each of the three pictures fades its alpha over _time and then calls _ReturnNormal with
		// its own transform, so _ReturnNormal runs once per picture.
		dimScreen.AddComponent<AnimateOnce_Alpha>().init(0, _time, AniEndAction.destroyScript, _ReturnNormal);

		GUILibObject.currentGUILayer = -8;
		GUILib.addPic(0, 0, 1f, 0.05f);
		dimScreen = GUILibObject.tmpGO;
		dimScreen.renderer.material.color = new Color(1f, 1f, 1f, 1f);
		dimScreen.AddComponent<AnimateOnce_Alpha>().init(0, _time, AniEndAction.destroyScript, _ReturnNormal);
		
		GUILib.addPic(0, 0.3f, 1f, 0.24444f);
		dimScreen = GUILibObject.tmpGO;
		dimScreen.renderer.material.color = new Color(1f, 1f, 1f, 1f);
		
		dimScreen.AddComponent<AnimateOnce_Alpha>().init(0, _time, AniEndAction.destroyScript, _ReturnNormal);
		
		// Setting the current gem to gem 0 and lastPos to 0 gives the forced mouse-down a defined
		// starting gem before the time bar starts.
		Puzzle.currentGem = Puzzle.puzzleGems[0];
		Puzzle.lastPos = 0;
		Puzzle.ForceMouseButtonDowm();
		Puzzle.StartNewTimeBar(_time);
		CoroutineControl.instance.StartCoroutine(Puzzle.EndNewTimeBar(_time));
	}
	
	/// <summary>
	/// Runs on every fade end: the timer resumes at the first call, and the maskGO check skips
	/// destruction once the mask is gone.
	/// </summary>
	void _ReturnNormal(Transform t) {
		SkillInstance.lab.timePause = false;
		
		t.gameObject.AddComponent<AnimateOnce_Alpha>().init(0, 0.5f, AniEndAction.destroyGO);
		if (maskGO) {
			GameObject.Destroy(maskGO);
		}
	}
}
