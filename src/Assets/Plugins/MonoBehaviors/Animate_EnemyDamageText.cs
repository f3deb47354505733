/*
 * Moves a damage text from a point near the enemy back toward the enemy at 0.5 units per second,
 * then fades it out over 0.4 seconds and destroys it. The component stays disabled until init
 * supplies the positions.
 */
using UnityEngine;

public class Animate_EnemyDamageText : AnimateEffect
{
	public Vector3 enemyPos;
	public Vector3 attackerPos;
	public Transform myT;
	
	public float timeUntilEnd;
	
	private Vector3 initPos;
	private Vector3 endPos;
	private Vector3 directionalVector3;
	
	private float timePassed;
	
	void Awake()
	{
		
		myT = transform;
		enabled = false;
	}
	
	public void init(Vector3 attackerPos, Vector3 enemyPosInAnotherCamera, float timeUntilEnd)
	{
		enabled = true;
		this.timeUntilEnd = timeUntilEnd;
		
		enemyPos = GUILib.cameraPosToGUICameraPos(LabyrinthCamera.thisCamera, enemyPosInAnotherCamera);
		this.attackerPos = attackerPos;
		// Starts a fifth of the way from enemy toward attacker on x, so enemy x 0 and attacker x 1
		// give 0.2, and up to 0.2 lower on y.
		initPos = new Vector3(enemyPos.x + (attackerPos.x - enemyPos.x) / 5 , 
								enemyPos.y - Random.value * 0.2f , 
								GUILib.getLayerZPos(GUIDepthLayer.textLayer));
		
		directionalVector3 = new Vector3(enemyPos.x, enemyPos.y, GUILib.getLayerZPos(GUIDepthLayer.textLayer)) - initPos;
		directionalVector3.Normalize();
		directionalVector3 *= 0.5f;
		
		
		myT.position = initPos;
	}
	

	void Update()
	{
		timePassed += Time.deltaTime;
		if(timePassed < timeUntilEnd)
		{
			myT.position += directionalVector3 * Time.deltaTime;
		}
		else
		{
			// Destroy takes effect after this frame, so the fade component is still added to the
			// GameObject.
			Destroy(this);
			gameObject.AddComponent<AnimateOnce_Alpha>().init(0, 0.4f, AniEndAction.destroyGO);
		}
	}
}
