/*
 * Boss entrance effect on a list of face materials: the caller fills enmeyFace_Mat, then
 * StartEffect plays the boss music and sound, blacks out the materials and enables Update. Over
 * aimAppearLong seconds Update slides the texture's vertical offset from 2 to 1 and, in the last
 * fifth, fades the colour from black to white, then restores the materials and destroys the
 * component.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossAppear : MonoBehaviour {
	
	private Matrix4x4 theMatrix;
	public float aimScale = 2f;
	private Color _mColor;
	public float aimAppearLong = 0.3f;
	private Material _mMaterial;
	private float _proccessedAppear;
	
	public float aimDarkScale = 0f;
	
	private float _processRatio;
	
	public List<Material> enmeyFace_Mat;
	
	protected void Awake(){
		enabled = false;
		enmeyFace_Mat = new List<Material>();
	}

	void Update () {
		
		_proccessedAppear += Time.deltaTime;
		_processRatio = _proccessedAppear/aimAppearLong;
		if(_processRatio < 0.1f){
			aimDarkScale = 0f;
		}
		
		aimScale = 2f - 1f * _processRatio;
		if(_processRatio > 0.8f){
			// From ratio 0.8 to 1 this runs from 0 to 1; each colour channel, alpha included,
			// becomes 0.02 plus 0.98 of it, so ratio 0.9 gives 0.51.
			aimDarkScale = 5f * (_processRatio - 0.8f);
			CountTheColor();
		}	
		
		for (int i = 0; i < enmeyFace_Mat.Count; i++){
			changeOffeset(i);
			AssignMaterial(i);
		
		
			if(_proccessedAppear > aimAppearLong){
				enmeyFace_Mat[i].color = new Color(1f,1f, 1f, 1f);
				enmeyFace_Mat[i].SetTextureOffset("_MainTex", new Vector2(0f, 0f));
				// The clear and destroy sit inside the loop, so they need at least one material in
				// the list.
				if(i == enmeyFace_Mat.Count-1){
					enmeyFace_Mat.Clear();
					Destroy(this);
				}
				
			}
		}
	}
	
	
	
	private void changeOffeset(int i){
		enmeyFace_Mat[i].SetTextureOffset("_MainTex", new Vector2(0f, aimScale));
	}
	
	void CountTheColor(){
		_mColor.r = aimDarkScale * 0.98f +0.02f;
		_mColor.g = aimDarkScale * 0.98f +0.02f;
		_mColor.b = aimDarkScale * 0.98f +0.02f;
		_mColor.a = aimDarkScale * 0.98f +0.02f;
	}
	
	private void AssignMaterial(int i){
		enmeyFace_Mat[i].color = _mColor;
	}
	
	public void StartEffect(){
		AudioController.bgm.Play(Game.runtimeData.currentFloor.bossMusic);
		AudioController.sfx.Play(Sound1.instance.bossAppear);
		_mColor = Color.black;
		for (int i = 0; i < enmeyFace_Mat.Count; i++){
			AssignMaterial(i);
		}
		
		enabled = true;
	}
}
