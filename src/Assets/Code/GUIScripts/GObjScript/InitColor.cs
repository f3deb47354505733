/*
 * At Start tints the tk2dTextMesh, or else the renderer's material, with aimColor, then removes
 * itself.
 */
using UnityEngine;

public class InitColor : MonoBehaviour {
	
	public Color aimColor;
	
	void Start(){
		if(GetComponent<tk2dTextMesh>()){
			GetComponent<tk2dTextMesh>().color = aimColor;
			GetComponent<tk2dTextMesh>().ForceBuild();
		}
		else{
			renderer.material.color = aimColor;
		}
		
		Destroy(this);
	}
	
	
}
