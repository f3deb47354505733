/*
 * Ping-pongs the tk2dSprite's alpha linearly between alpha_from and alpha_to, taking time seconds
 * per leg, forever; each update also resets the RGB channels to white.
 */
using UnityEngine;

public class AutoAlpha : MonoBehaviour {
	public float alpha_to;
	public float time = 1.0f;
	public float alpha_from = 1.0f;


	void Start () {
		tk2dSprite sprite = GetComponent<tk2dSprite> ();
		iTween.ValueTo (gameObject, 
		               iTween.Hash("from", alpha_from, "to", alpha_to, "time", time, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear, "onupdate", (System.Action<object>)((newVal)=>{ 
			sprite.color = new Color(1f, 1f, 1f, (float)newVal);
		}))

		               );
	}
	

}
