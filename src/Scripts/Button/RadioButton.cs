/*
 * Sliced-sprite toggle: setting selected switches the sprite between selectedName and
 * unselectedName, and setting size resizes the sliced sprite. Both setters need slicedSprite
 * assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using Coroutine=System.Collections.IEnumerator;

public class RadioButton : MonoBehaviour {
	public string selectedName;
	public string unselectedName;
	public tk2dSlicedSprite slicedSprite;
	public float defaultTop,defaultBot,defaultLeft,defaultRight;
	private bool _selected;
	private Vector2 _size;
	
	public void Start(){
		_SetBorder();
	}

	private void _SetBorder(){
	}
	public bool selected{
		get{return _selected;}
		// The flag is stored before the sprite changes. Setting the same value again still reloads
		// the sprite.
		set{
			this._selected = value;
			if(value){
				this.slicedSprite.SetSprite(this.selectedName);
			}
			else{
				this.slicedSprite.SetSprite(this.unselectedName);
			}
		}
	}
	public Vector2 size{
		get{return _size;}
		set{
			this._size = value;
			this.slicedSprite.dimensions = value;
			_SetBorder();
		}
	}
}
