using UnityEngine;

/// <summary>
/// Animates one world-map cloud sprite: FadeIn tweens alpha from 0 to 1, FadeTo sets it directly,
/// and MoveOut fades the cloud out while sliding it sideways, then calls an optional callback.
/// </summary>
public class WorldMap_Cloud : iMonoBehaviour {
	private readonly float TIME = 1.5f;
	private readonly float DISTANCE_FACTOR = 10f;
	private readonly float DELAY_TIME = 0.3f;

	public float ORIGIN_X;
	public float TARGET_X;
	public tk2dSprite sprite;

	// Use this for initialization
	public void Start () {
		if(sprite == null) sprite = GetComponent<tk2dSprite>();
	}

	public void Disappear(System.Action onComplete = null) {
		MoveOut(onComplete);
	}

	public void FadeIn() {
		sprite.color = new Color(1,1,1,0);
		iTween.ValueTo(gameObject, iTween.Hash("time", TIME, "from", 0.0f, "to", 1.0f, "easetype", iTween.EaseType.linear, "onupdate", (System.Action<object>)delegate(object newVal)
		{
			sprite.color = new Color(1,1,1,(float)newVal);

		}));
	}

	public void FadeTo(float v) {
		sprite.color = new Color(1,1,1,v);
	}

	public void MoveOut(System.Action onComplete = null) {
		sprite.color = new Color(1,1,1,1);

		// After a 0.3 s delay, alpha goes from 1 to 0 over 1.5 s. The x position is set to
		// ORIGIN_X/10 times (1 - alpha), so it starts at 0 and ends at ORIGIN_X/10; ORIGIN_X 500
		// ends at x 50.
		iTween.ValueTo(gameObject, iTween.Hash("delay", DELAY_TIME, "time", TIME, "from", 1.0f, "to", 0.0f, "easetype", iTween.EaseType.linear, "onupdate", (System.Action<object>)delegate(object newVal)
		{
			sprite.color = new Color(1,1,1,(float)newVal);
			gameObject.transform.localPosition = new Vector3(ORIGIN_X / DISTANCE_FACTOR * (1f - (float)newVal),
			   										 		  	 	gameObject.transform.localPosition.y,
			   										             		gameObject.transform.localPosition.z);

		}, "oncomplete", (System.Action<object>)delegate(object newVal)
		{
			if(onComplete != null) onComplete();
		}));
	}
}
