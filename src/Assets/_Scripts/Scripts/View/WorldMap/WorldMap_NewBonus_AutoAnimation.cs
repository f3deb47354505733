/*
 * Pulses its tk2dSprite's alpha between 1 and 0.5 in an endless 0.5 s ping-pong, applying each
 * step only while the alpha is at least 0.49, so an outside fade below that stops it.
 */
using UnityEngine;

public class WorldMap_NewBonus_AutoAnimation : MonoBehaviour
{
	private tk2dSprite _sprite;
	
	private void Awake()
	{
		_sprite = this.gameObject.GetComponent<tk2dSprite>();
	}
	private void Start () {
		if(_sprite != null)
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0.5f, "time", 0.5f,"looptype", "pingPong", "onupdate",(System.Action<object>)((i) =>{
	        
			if ((float)i >= 0 && (float)i <= 1.0f)
			{
				if(_sprite.color.a >= 0.49f )
					_sprite.color = new Color(1, 1, 1, (float)i);
			}
    	})));
	}
}
