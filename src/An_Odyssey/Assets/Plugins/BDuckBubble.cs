/*
 * Fades a bubble sprite in over its first second, holds it opaque, lifts it one unit per second
 * and destroys it after a random 8 to 11 seconds.
 */
using UnityEngine;

public class BDuckBubble : MonoBehaviour {
	public GameObject bubble;
	public tk2dSprite bubble_tk2ds;
	float time;
	float finalTime;


	void Awake(){

		Init(1.0f);
	}

	public void Init(float setAlphaLimit ){

		bubble_tk2ds.color = new Color(1,1,1,0);

		finalTime =Random.Range(8f,11f);

	}
	
	void Update () {
		time += Time.deltaTime;

		if(time<1){
			bubble_tk2ds.color = new Color(1,1,1,time);
		}
		else if(time<1.2f){
			bubble_tk2ds.color = new Color(1,1,1,1);
		}
		else if(time>finalTime){
			
			Destroy(gameObject);
		}
	
		transform.Translate (0 , 1*Time.deltaTime, 0);

	}
}
