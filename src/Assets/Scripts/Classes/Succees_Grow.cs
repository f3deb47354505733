/*
 * Fades a tk2d sprite from opaque to clear at speed per second, then disables itself; SetAlphaFull
 * restores opacity.
 */
using UnityEngine;

public class Succees_Grow : MonoBehaviour {
	
	public float alpha;
	public float speed = 1.5f;
	
	public tk2dSprite tk2d_tk2ds;
	
	void Update () 
	{
		alpha += Time.deltaTime * speed;
		
		tk2d_tk2ds.color = new Color( 1,1,1, 1-alpha );
		
		if(alpha >= 1)
			enabled = false;
	}
	
	public void SetAlphaFull()
	{
		tk2d_tk2ds.color = new Color( 1,1,1, 1 );
	}
}
