/*
 * Slides a name badge in and out, driven by one tween value from 0 (hidden) to 1 (shown). ShowName
 * sets the text, sizes the slide from the rendered text width and tweens up to 1. If a name is
 * already shown, it first runs Dismiss and then shows the new title from Dismiss's completion.
 * _Animation maps the value to the badge offset and to both alphas, storing it so the next tween
 * starts from where the last one stopped.
 */
using UnityEngine; 

public class WorldMap_WorldMap_Name : iMonoBehaviour
{
	public tk2dSprite badge_Sprite;
	public TextContent name_TC;
	
	private bool isShow;
	private float tweenVal;
	
	private float targetX;
	
	public bool right = true;
	
	public void ShowName(string title)
	{
		if(isShow)
		{
			Dismiss(delegate() {
				ShowName(title);
			});
		}
		else
		{
			name_TC.Text = "<color=#341205FF>" + title +"</color>";
			// The slide distance is the text width plus 80, so longer titles travel further.
			targetX = 80 + name_TC.textmesh.renderer.bounds.size.x;
			
			
			isShow = true;
			iTween.Stop(gameObject);
			iTween.ValueTo(gameObject, iTween.Hash("delay" , 0.3f , "from", tweenVal, "to", 1.0f, "time", 0.2f, "onupdate", (System.Action<object>)delegate(object newVal) {
				_Animation((float)newVal);
			}));
		}
		
	}
	
	public void Dismiss(System.Action onComplete = null)
	{
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", tweenVal, "to", 0.0f, "time", 0.1f, "onupdate", (System.Action<object>)delegate(object newVal) {
			_Animation((float)newVal);
		}, "oncomplete", (System.Action<object>)delegate(object newVal) {
			isShow = false;
			if(onComplete != null) onComplete();
		}));
	}
	
	private void _Animation(float val)
	{
		tweenVal = val;
		
		// At val 1 the badge sits at -targetX, or +targetX when right is false, with alpha 0.9.
		float posX = -targetX * val;
		float alpha = 0.9f * val;
		
		badge_Sprite.transform.localPosition = new Vector3( posX * (right ? 1f : -1f), badge_Sprite.transform.localPosition.y, badge_Sprite.transform.localPosition.z);
		badge_Sprite.color = new Color(1, 1, 1, alpha);
		
		name_TC.renderer.material.color = new Color(1, 1, 1, val);
	}
	
}
