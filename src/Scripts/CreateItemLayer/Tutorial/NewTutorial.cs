/*
 * Gives tutorials a shared base for highlighting puzzle gems and playing a scripted finger drag.
 * Three separate flash slots each record their renderers and the shader they replaced, swap in the
 * monster flash shader with a pulsing color animation, and put the shader back on the matching
 * UnFlash. Lighten and NormalFromLighten switch gems between an additive look and the shared
 * puzzle material. AddAnimationFinger sets up the finger and saves every gem's element in
 * puzzleAniSaveElement; EndAni later tears down the fake drag, restores those elements and calls
 * NextStep.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class NewTutorial : Tutorial {
	protected const float flashAlpha = 0.6f;
	protected float leftPos;
	protected float rightPos;
	protected float gemWidth;
	protected int numGemMoved;
    protected NewTutorial() {
    }
	private void Awake() {
		MyAwake();
	}
	
	private Shader beforeFlashShader;
	private Renderer flashingR;
	private AnimateEffect flashingAni;
	
	private Shader beforeFlashShader2;
	private Renderer flashingR2;
	private Animate_ColorMat flashingAni2;
	
	private Shader beforeFlashShader3;
	private Renderer[] flashingR3;
	private Animate_Color[] flashingAni3;
	
	protected IEnumerator ReEnableLater() {
		yield break;
	}
	
	/// <summary>
	/// With null, all 30 gems go back to the shared puzzle material; otherwise only the listed
	/// indices do. This also replaces the per-gem material instances that Lighten creates.
	/// </summary>
	protected void NormalFromLighten(int[] pos = null) {
		if(pos != null)
		{
			for(int i = 0; i < pos.Length; i ++)
				Puzzle.puzzleGems[pos[i]].myR.sharedMaterial = MaterialLib.puzzleMat;
		}
		else
		{
			for(int i = 0; i < 30; i ++)
				Puzzle.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
		}
	}
	
	protected void Lighten(int[] pos) {
		for(int i = 0; i < pos.Length; i ++)
		{
			// Using material gives each of these gems its own material instance, so only they take
			// the additive shader at alpha 0.95.
			Puzzle.puzzleGems[pos[i]].myR.material.shader = ShaderLib.instance.particleAdditiveShader;
			Puzzle.puzzleGems[pos[i]].myR.material.color = new Color(1, 1, 1, 0.95f);
		}
	}
	
	/// <summary>
	/// Flash, Flash2 and Flash3 each own one slot, and a new call in a slot first restores that
	/// slot's previous renderer. The shader is changed on sharedMaterial, so every renderer sharing
	/// that material flashes as well.
	/// </summary>
	protected void Flash(Renderer r) {
		if(flashingR != null)
			UnFlash();
		flashingR = r;
		beforeFlashShader = r.sharedMaterial.shader;
		r.sharedMaterial.shader = ShaderLib.monsterFlashShader;
		flashingAni = r.gameObject.AddComponent<Animate_ColorMat>().init(
				new Color[2]{new Color(1, 1, 1, 1), new Color(1, 1, 1, flashAlpha)},
				0.5f, CurveMode.linear, -1, AniEndAction.disableGO);
		flashingAni.aniEndAction = AniEndAction.destroyScript;
	}
	
	/// <summary>
	/// Valid only after Flash: it reads flashingR, then sets it to null.
	/// </summary>
	protected void UnFlash() {
		flashingR.sharedMaterial.shader = beforeFlashShader;
		flashingR.sharedMaterial.color = Color.white;
		flashingAni.endBehaviour();
		flashingR = null;
	}
	
	protected void Flash2(Renderer r) {
		if(flashingR2 != null)
			UnFlash2();
		flashingR2 = r;
		beforeFlashShader2 = r.sharedMaterial.shader;
		r.sharedMaterial.shader = ShaderLib.monsterFlashShader;
		flashingAni2 = r.gameObject.AddComponent<Animate_ColorMat>().init(
				new Color[2]{new Color(1, 1, 1, 1), new Color(1, 1, 1, flashAlpha)},
				0.5f, CurveMode.linear, -1, AniEndAction.disableGO);
		flashingAni2.aniEndAction = AniEndAction.destroyScript;
	}
	
	protected void UnFlash2() {
		flashingR2.sharedMaterial.shader = beforeFlashShader2;
		flashingR2.sharedMaterial.color = Color.white;
		flashingAni2.endBehaviour();
		flashingR2 = null;
	}
	
	/// <summary>
	/// r needs at least one element. Only r[0]'s original shader is saved, and UnFlash3 puts that
	/// one shader back on every renderer. With unFlash true, the previous set is restored first and
	/// the pulse loops. With false, the previous set is left as it is and stops being tracked, and
	/// each pulse gets aniLoopTime*2 in place of -1 and destroyScript as its end action.
	/// </summary>
	protected void Flash3(Renderer[] r, bool unFlash = true, float aniLoopTime = 0.5f) {
		if(flashingR3 != null && unFlash)
			UnFlash3();
		
		flashingR3 = new Renderer[r.Length];
		
		beforeFlashShader3 = r[0].sharedMaterial.shader;
		flashingR3 = new Renderer[r.Length];
		flashingAni3 = new Animate_Color[r.Length];
		for(int i = 0; i < r.Length; i ++) {
			flashingR3[i] = r[i];
			r[i].material.shader = ShaderLib.monsterFlashShader;
			if(unFlash){
				flashingAni3[i] = r[i].gameObject.AddComponent<Animate_Color>().init(
					new Color[2]{new Color(1, 1, 1, 1), new Color(1, 1, 1, flashAlpha)},
					aniLoopTime, CurveMode.linear, -1, AniEndAction.disableGO);
				flashingAni3[i].aniEndAction = AniEndAction.destroyScript;	
			}
			else
			{
				flashingAni3[i] = r[i].gameObject.AddComponent<Animate_Color>().init(
					new Color[2]{new Color(1, 1, 1, 1), new Color(1, 1, 1, flashAlpha)},
					aniLoopTime, CurveMode.linear, aniLoopTime*2, 
					AniEndAction.destroyScript);	
			}
		}
	}
	
	protected void UnFlash3() {
		for(int i = 0; i < flashingR3.Length; i ++) {
			flashingR3[i].sharedMaterial.shader = beforeFlashShader3;
			flashingR3[i].sharedMaterial.color = Color.white;
			flashingAni3[i].endBehaviour();
			flashingR3[i] = null;
		}
		flashingR3 = null;	
	}
	
	protected int[] puzzleAniSaveElement = new int[30];
	/// <summary>
	/// Reuses the existing finger or instantiates one from the hand prefab, then places it on the
	/// start gem, offset by -30 on z.
	/// </summary>
	protected void AddAnimationFinger(int startPos) {
		
		if(fakeFingerT == null)
		{
			fakeFingerT = Object.Instantiate(Puzzle.instance.handTKPrefab) as Transform;
		}
		tk2dSprite s = fakeFingerT.GetComponent<tk2dSprite>();
		s.spriteId = s.GetSpriteIdByName("TutorialCursor");
		fakeFingerT = GUILib.addGO(0, 0, 0.0890625f, 105f/1200f, fakeFingerT, ScaleMode.StretchToFill);
		ModifyMesh.ChangePivotPoint(fakeFingerT.GetComponent<MeshFilter>().mesh, TextAnchor.UpperLeft);
		fakeFingerT.position = Puzzle.puzzleGems[startPos].myT.position+new Vector3(0, 0, -30);
		
		leftPos = Puzzle.puzzleGems[0].myT.position.x;
		rightPos = Puzzle.puzzleGems[5].myT.position.x;
		fakingInput = true;
		
		startX = 0;
		startY = 0;
		xWidth = 6;
        yWidth = 5;
		// Gem indices run row by row on a 6 by 5 grid: startPos 14 gives column 14 % 6 = 2 and row
		// 14 / 6 = 2.
		touchedGemX = startPos % 6;
		touchedGemY = startPos / 6;
		// EndAni restores this snapshot, so call updateAniSaveElement again if the board changes
		// and the new layout should survive EndAni.
		updateAniSaveElement();
	}
	protected void updateAniSaveElement() {
		for(int i = 0; i < 30; i ++)
			puzzleAniSaveElement[i] = Puzzle.puzzleGems[i].element;
	}
	
	/// <summary>
	/// Undoes the fake drag and advances. It stops faking input, disables this component, puts all
	/// 30 gems back at PuzzleGem.positions with the shared material and their saved elements, and
	/// ends the time bar and attack hint before NextStep runs.
	/// </summary>
	protected void EndAni() {
		Puzzle.fakeCurrentGem.myR.enabled = false;
		fakeFingerT.renderer.enabled = false;
		Puzzle.gemAnimationFake1.myR.enabled = false;
		fakingInput = false;
		enabled = false;
		for(int i = 0;  i < 30; i ++)
			Puzzle.puzzleGems[i].myT.position = PuzzleGem.positions[i];
		for(int i = 0;  i < 30; i ++) {
			Puzzle.puzzleGems[i].myR.enabled = true;
		}
		
		for(int i = 0;  i < 30; i ++) {
			Puzzle.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
			// Restores the elements from the last updateAniSaveElement, discarding whatever the
			// fake drag rearranged.
			Puzzle.puzzleGems[i].changeElement(puzzleAniSaveElement[i]);
		}
		
		Puzzle.gemAnimationFake1.myR.sharedMaterial = MaterialLib.puzzleAlpha20Mat;
		Puzzle.EndNewTimeBar();
		Labyrinth.instance.UnDisplayAttackHint();
		NextStep();
	}
}
