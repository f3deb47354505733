/*
 * Drives a fill-level shader by turning a 0–1 ratio into two scale-and-offset matrices, which
 * Commit uploads to the material as _theMatrix and _theLightLineMatrix. Only AjustFilledPercent
 * uploads them; Start just fills in the fields.
 */
using UnityEngine;

public class BallTankShaderControl : MonoBehaviour {
	
	Matrix4x4 theMatrix;
	Matrix4x4 theLightLineMatrix;
	public float filledRatio = 1f;
	// Use this for initialization
	void Start () {
		theMatrix[13] = filledRatio*-2/4 + 0.5f;
		theMatrix[0] = 0.5f;
		theMatrix[5] = 0.5f;
		theMatrix[10] = 0.5f;
		theMatrix[15] = 1.0f;
		
		theLightLineMatrix[0] = 1f;
		theLightLineMatrix[5] = 16f;
		theLightLineMatrix[10] = 1f;
		theLightLineMatrix[15] = 1f;
	}
	
	public void AjustFilledPercent(float percent){
		if(percent <0){
			percent = 0;
		}
		
		if(percent >1){
			percent = 1;
		}
		
		filledRatio = percent;
		Commit();
	}
	
	void Commit(){
		CountTheMatrix();
		renderer.material.SetMatrix("_theMatrix",theMatrix);
		renderer.material.SetMatrix("_theLightLineMatrix",theLightLineMatrix);
	}
	
	void CountTheMatrix(){
		// Index 13 is the Y translation in Unity's column-major layout, so ratio 1 gives 0 and
		// ratio 0 gives 0.5; the light line sits at 0.381 - 16*ratio.
		theMatrix[13] = filledRatio*-2/4 + 0.5f;
		theMatrix[0] = 0.5f;
		theMatrix[5] = 0.5f;
		theMatrix[10] = 0.5f;
		theMatrix[15] = 1.0f;
		
		theLightLineMatrix[13] = filledRatio*-16 + 0.381f;
		theLightLineMatrix[0] = 1f;
		theLightLineMatrix[5] = 16f;
		theLightLineMatrix[10] = 1f;
		theLightLineMatrix[15] = 1f;
	}
}
