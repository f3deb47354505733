/*
 * Drag preview of a puzzle gem: MyStart copies the gem's UVs onto this mesh, hides the real gem,
 * enlarges the copy to 1.06 and lets Update track the first touch at 65% opacity; End hides the
 * copy and shows the gem again.
 */
using UnityEngine;

public class FollowMouse : MonoBehaviour {
	
	public Transform myT;
	public Renderer myR;
	Mesh mesh;
	
	GUIBar timeBar;
	
	void Awake(){
		myT=transform;
		myR=renderer;
		mesh=GetComponent<MeshFilter>().mesh;
		myR.enabled=false;
		myR.material.shader=ShaderLib.normalShader;
		myR.material.color=new Color(1,1,1,0.65f);
		enabled=false;
	}
	
	public void MyStart(PuzzleGem puzzleGem){
		if(Input.touchCount!=0){
			// Offset upward by 3% of the screen height so the copy sits above the finger.
			myT.position=GUILib.screenToGUIWorldPos(Input.touches[0].position.x, Input.touches[0].position.y+GUILibObject.wholeScreenHeightInPixel*0.03f, myT.position.z);
		}
		
		enabled=true;
		myR.enabled=true;
			puzzleGem.myR.enabled=false;
		
		mesh.uv=puzzleGem.mesh.uv;
		
		myT.localScale=new Vector3(1.06f, 1.06f, 1.06f);
	}
	
	public void End(PuzzleGem puzzleGem){
		enabled=false;
		myR.enabled=false;
		puzzleGem.myR.enabled=true;
	}
	
	void Update () {
		if(Input.touchCount!=0){
			myT.position=GUILib.screenToGUIWorldPos(Input.touches[0].position.x, Input.touches[0].position.y+GUILibObject.wholeScreenHeightInPixel*0.03f, myT.position.z);
		}
	}
}
