/*
 * Base class for suggestion tutorials that draw a move path over the board. DrawArrow builds dots,
 * connecting bars and an end triangle under one parent transform, snakeArrowT, then adds a hand
 * cursor that patrols the same gem positions. Destroy removes both this object and that parent.
 * Awake registers the instance as Tutorial.instance and leaves it disabled.
 */
using System;
using System.IO;
using UnityEngine;
public abstract class TutorSuggestParent : Tutorial
{
    void Awake() {
        Tutorial.instance = this;
        enabled = false;
        step = -1;
    }

    public void DrawArrow(int[] gemPos) {
		float arrowWidth = 0.1f;
		
        // Creates a new half-transparent black material on each call and shares it across every
        // piece of this path.
        Material arrowMat = new Material(ShaderLib.pureCoverShader);
		arrowMat.color = new Color(0.0f, 0.0f, 0.0f, 0.65f);
		snakeArrowT = new GameObject().transform;
		
        // gemPos needs at least two cells: the last entry reads gemPos[i - 1], and the cursor
        // patrol starts at its second point.
        for(int i = 0; i < gemPos.Length; i++) {
            if(i < gemPos.Length - 1) {
                GameObject arrow = CreateRect.Create(arrowWidth, arrowMat, null);
				arrow.layer = 8;
				Transform arrowTmp = arrow.transform;
				arrowTmp.position = new Vector3(Puzzle.puzzleGems[gemPos[i]].myT.position.x, Puzzle.puzzleGems[gemPos[i]].myT.position.y, Puzzle.puzzleGems[gemPos[i]].myT.position.z);
				arrowTmp.parent = snakeArrowT;
                // Cells in the same column get a vertical bar whose length is half the gap minus
                // arrowWidth, centred at the midpoint. For example, gems 1.0 apart give a bar of
                // 0.4.
                if(PuzzleGem.findXPos(gemPos[i]) == PuzzleGem.findXPos(gemPos[i + 1])) {
                    arrow = CreateRect.Create(arrowWidth, Mathf.Abs(Puzzle.puzzleGems[gemPos[i]].myT.position.y - Puzzle.puzzleGems[gemPos[i + 1]].myT.position.y) / 2 - arrowWidth, arrowMat, null, 64);
                } else {
					arrow = CreateRect.Create(Mathf.Abs(Puzzle.puzzleGems[gemPos[i]].myT.position.x - Puzzle.puzzleGems[gemPos[i + 1]].myT.position.x) / 2 - arrowWidth, arrowWidth, arrowMat, null, 64);
                }
				arrow.layer = 8;
                arrowTmp = arrow.transform;
                arrowTmp.position = (Puzzle.puzzleGems[gemPos[i]].myT.position + Puzzle.puzzleGems[gemPos[i + 1]].myT.position)/2;
                arrowTmp.parent = snakeArrowT;
            } else {
				GameObject arrow = CreateMesh.CreatePoly(new Vector3[] {
					new Vector3(-arrowWidth * 2, arrowWidth, 0),
					new Vector3(arrowWidth * 2, arrowWidth, 0),
					new Vector3(0, -arrowWidth, 0)
				}, arrowMat);
				arrow.layer = 8;
				Transform obj = arrow.transform;
				// The triangle's tip sits at -arrowWidth in y. It turns 90 or -90 degrees for a
				// horizontal last step, and 180 when the last cell's findYPos is smaller than the
				// previous cell's.
				if(PuzzleGem.findXPos(gemPos[i]) != PuzzleGem.findXPos(gemPos[i - 1])) {
					if(PuzzleGem.findXPos(gemPos[i]) > PuzzleGem.findXPos(gemPos[i - 1])) {
						obj.eulerAngles = new Vector3(0,0,90);
					} else {
						obj.eulerAngles = new Vector3(0,0,-90);
					}
				} else {
					if(PuzzleGem.findYPos(gemPos[i]) < PuzzleGem.findYPos(gemPos[i - 1])) {
						obj.eulerAngles = new Vector3(0,0,180);
					}
				}
					
				obj.position = Puzzle.puzzleGems[gemPos[i]].myT.position;
                obj.parent = snakeArrowT;
            }
        }
		// This local arrowT hides the inherited field of the same name, so the cursor can be
		// reached only through snakeArrowT.
		Transform arrowT = MonoBehaviour.Instantiate(Puzzle.instance.handTKPrefab) as Transform;
		tk2dSprite handSprite = arrowT.GetComponent<tk2dSprite>();
		
		handSprite.spriteId = handSprite.GetSpriteIdByName("TutorialCursor");
    	arrowT = GUILib.addGO(0, 0, 0.0890625f, 0.0875f, arrowT, ScaleMode.StretchToFill);
		arrowT.localScale = new Vector3(arrowT.localScale.x, arrowT.localScale.y, 1);
		GameObject arrow3 = arrowT.gameObject;
		arrow3.layer = 8;
		Transform obj2 = arrow3.transform;
		obj2.parent = snakeArrowT;
		// The cursor patrols the gem positions shifted by -10 in z, at speed 2.
		arrow3.AddComponent<TutorSmallArrow>().init(GetGemPos(gemPos), 2.0f);
		// Then shifts the whole group, cursor included, by -20 in z.
		snakeArrowT.position += new Vector3(0f, 0f, -20f);
    }

	Vector3[] GetGemPos(int[] gemPos) {
		Vector3[] returnArray = new Vector3[gemPos.Length];
		for(int i = 0; i < gemPos.Length; i++) {
			returnArray[i] = Puzzle.puzzleGems[gemPos[i]].myT.position + new Vector3(0,0,-10);
		}
		return returnArray;
	}
	
	public override void Destroy() {
		// Object.Destroy takes effect at the end of the frame, so the check below still runs.
		// snakeArrowT is a separate root object, so it needs its own Destroy.
		UnityEngine.Object.Destroy(gameObject);
		if(snakeArrowT != null) {
			GameObject.Destroy(snakeArrowT.gameObject);
		}
	}
}
