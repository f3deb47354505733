/*
 * Animates a damage number on a JText: after a half-second delay it counts the shown value toward
 * a target while growing the text (rising value) or shrinking it (falling value). Init caches the
 * components once; each ReInit starts the delayed coroutine that re-enables Update, and Update
 * disables itself when the value settles.
 */
using UnityEngine;
using System.Collections;

public class AnimateEnemyDamage : MonoBehaviour {
	
	private float aimDisplay;
	private float currentDisplay;
	private float changeRate;
	private JText mText;
	private Transform myT;
	private float oScale;
	private float timePassed;
	private float additionalScale = 1f;
	
	public void Init(){
		
		//load component
		myT = transform;
		mText = GetComponent<JText>();
		
		enabled = false;
		
	}
	
	private bool _isEnlarge;
	public void ReInit(float aim, float current){//call when each time damage display refresh
		
		//transform info
		aimDisplay = aim;
		currentDisplay = current;
		changeRate = aimDisplay - currentDisplay;
		// Rising values in a puzzle round grow more for big targets: 80000 or more gives 1.8, and
		// from 2000 it is 1.2 plus 0.6 times MathLib.Normalise over 2000 to 80000; below 2000 the
		// earlier value stays.
		if(changeRate > 0f){//change in redevant to additional scale(damage number) only in a puzzle stop with damage display after combo stop show further use
			if(Puzzle.duringPuzzleRound){
				if(aimDisplay >= 80000f){
					additionalScale = 1.8f;
				}
				else if(aimDisplay >= 2000f){
					additionalScale = 1.2f + 0.6f * MathLib.Normalise(2000f, 80000f, aimDisplay);
				}
			}
		}
		
		oScale = myT.localScale.x;
		timePassed = 0;
		
		if(changeRate > 0){
			_isEnlarge = true;
		}
		else{
			_isEnlarge = false;
		}
		
		
		StartCoroutine(ActualReInit());
		
		
	}
	
	IEnumerator ActualReInit(){
		
		yield return new WaitForSeconds(0.5f);
		enabled = true;
		
		timePassed = 0.51f;//for the first time when come to this, text display wrong time.
		myT.position = new Vector3(myT.position.x, myT.position.y, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem));
		
	}
	
	void Update () {
		float dt = Time.deltaTime;
		
		timePassed += dt;
		
		if(currentDisplay == aimDisplay){
			mText.text = ((int)aimDisplay).ToString();
			enabled = false;
			return;
		}
		
		// Counts at twice changeRate per second, so the whole change takes about half a second:
		// going from 0 to 1000 adds 2000 per second.
		currentDisplay +=   changeRate * dt*2f;
		
		if(changeRate > 0 && currentDisplay > aimDisplay){
			mText.text = ((int)aimDisplay).ToString();
			enabled = false;
			return;
		}
		else if(changeRate < 0 && currentDisplay < aimDisplay){
			mText.text = ((int)aimDisplay).ToString();
			// Snapping to the target lets the equality check above disable Update on the next
			// frame.
			currentDisplay = aimDisplay;
			return;
		}
		
		mText.text = ((int)currentDisplay).ToString();
		
		
		
		
		
		float scale;
		if(_isEnlarge){
			// Scale is measured from the 0.5 s start: at timePassed 1 with additionalScale 1.8
			// this gives 1.9 times oScale; the shrink branch runs from about 1.09 down to 0.7.
			scale = oScale * (1f + (timePassed - 0.5f)*additionalScale);
		}
		else{
			scale = oScale * (1.5f - timePassed*0.8f);
			
		}
		
		myT.localScale = new Vector3(scale, scale, scale);
		
		
		if(timePassed > 1f){
			mText.text = ((int)aimDisplay).ToString();
			enabled = false;
		}
	}
	
}
