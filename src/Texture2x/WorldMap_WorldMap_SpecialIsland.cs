/*
 * Bobs the object endlessly between local y -5 and 5, one second each way, holding x at 0.
 */
using UnityEngine;

public class WorldMap_WorldMap_SpecialIsland : iMonoBehaviour {

	void Start () 
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", -5f, "to", 5f, "time" , 1f, "looptype", "pingPong", "easeType" , iTween.EaseType.easeInOutQuad, "onupdate", (System.Action<object>)delegate(object i) {
			transform.localPosition = new Vector3 (0f , (float)i , transform.localPosition.z);
		}));
	}
}
