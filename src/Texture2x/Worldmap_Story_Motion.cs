using UnityEngine;
using System.Collections;

public class WorldMap_Story_Motion : MonoBehaviour {

	public tk2dSprite dargon_Tk2dSprite;
	public ParticleSystem particle;
	public string[] spriteName;
	public float[] delay;
	public Vector2[] particleOffset;

	public WorldMap_WorldMap_View worldMapView;

	void Start () 
	{
		StartCoroutine(LoopAnimation(true , 0));
	}

	/// <summary>
	/// Ping-pongs through the frames without repeating the ends. With 4 names: 0,1,2,3,2,1,0,1,…
	/// Needs at least two names, and delay and particleOffset must be as long as spriteName.
	/// </summary>
	private IEnumerator LoopAnimation(bool toward, int index)
	{
		dargon_Tk2dSprite.spriteId = dargon_Tk2dSprite.GetSpriteIdByName(spriteName[index]);
		particle.transform.localPosition = new Vector3(particleOffset[index].x , particleOffset[index].y , 0);

		if (worldMapView._currentZoneType == Zone.Type.STORY) {
			// The highlight frame name is the frame name plus "HighLight".
			worldMapView.worldMapHighLight_Sprite.spriteId = dargon_Tk2dSprite.GetSpriteIdByName (spriteName [index] + "HighLight");
		}

		yield return new WaitForSeconds(delay[index]);
		
		//Q: What does it mean? 
		//A: In order to change animation index bigger or smaller;
		if(toward)
		{
			index ++;
		}
		else
		{
			index --;
		}
		//Q: Why index >= spriteName.Length, so we need index - 2?
		//A: Avoid half-loop animation. 
		if(index >= spriteName.Length)
		{
			toward = !toward;
			index -= 2;
		}
		if(index < 0)
		{
			toward = !toward;
			index = 1;
		}

		// Each step starts a new coroutine rather than looping.
		StartCoroutine(LoopAnimation(toward, index));

	}

	private void Play()
	{
	}
	
	
}
