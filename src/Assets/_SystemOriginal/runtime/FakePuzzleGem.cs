/*
 * Shows a gem swinging from one grid slot to another. init hides the renderer, strips the
 * PuzzleGem component so only a visual copy remains, and attaches a RotateAround set to a
 * 180-degree turn at 2160 degrees per second; moveToPos then places the copy and starts that
 * half-turn.
 */
using UnityEngine;

public class FakePuzzleGem : JO {
	
	public Transform myT;
	public Renderer myR;
	public Mesh mesh;
	public RotateAround rotateAround;

	private float xDifference;
	private float yDifference;
	
	
	public void init(){
		myT=transform;
		myR=renderer;
		mesh=GetComponent<MeshFilter>().mesh;
		myR.enabled=false;
		        
        Destroy(GetComponent<PuzzleGem>());
        
		rotateAround=gameObject.AddComponent<RotateAround>();
		rotateAround.init(2160f, 180);
				
		GUILib.changeLayer(myT, GUIDepthLayer.fakePuzzleGem);
	}
	
	
	public void moveToPos(int oriPos, int targetPos, bool isClockwise, PuzzleGem nextGem=null){
		if(rotateAround.enabled){
			rotateAround.end();
		}
		rotateAround.enabled=true;
		myR.enabled=true;
		
		myT.position=new Vector3(PuzzleGem.positions[oriPos].x, PuzzleGem.positions[oriPos].y, myT.position.z);
		// Pivoting on the midpoint of the two slots makes the 180-degree turn end exactly on
		// targetPos.
		rotateAround.pivotPoint= (PuzzleGem.positions[oriPos]+PuzzleGem.positions[targetPos])/2f;
		rotateAround.finishPos=new Vector3(PuzzleGem.positions[targetPos].x, PuzzleGem.positions[targetPos].y, myT.position.z);
		rotateAround.nextGem=nextGem;
		rotateAround.isClockwise=isClockwise;
	}
}
