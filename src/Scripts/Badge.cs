/*
 * Shows a count badge: SetBadge hides it for zero or in tutorial mode, shows "NEW" for negatives,
 * "99+" above 99 and the number otherwise, then stretches the sliced background to the text width.
 * The width step is skipped while inactive, so OnEnable repeats it once a badge has been set.
 */
using UnityEngine;

public class Badge : iMonoBehaviour
{

	public tk2dSlicedSprite background_9Sprite;
	public TextContent number_TC;

	private bool _isset = false;
	
	public int badgeCount;
	
	private float padding = 10;

	public void SetBadge( int number )
	{
		_isset = true;
		badgeCount = number;
		
		// Reset on each call, since the NEW case shrinks it to 5.5.
		number_TC.textmesh.characterSize = 9;

		if( number == 0 || Game.tutorialMode )
		{
			_Disable();
		}
		else if( number < 0 )
		{
			_Enable();
			number_TC.textmesh.characterSize = 5.5f;
			number_TC.Text = "NEW";
		}
		else if ( number > 99 )
		{
			_Enable();
			number_TC.Text = "99+";
		}
		else
		{
			_Enable();
			number_TC.Text = number.ToString();
		}

		_SetBackgroundWidth();
	}
	
	private void _SetBackgroundWidth()
	{
		if( !this.gameObject.activeSelf )
			return;
		
		if( background_9Sprite == null )
			return;
		
		// Text width converted to local units plus padding on both sides, e.g. bounds 30 at scale
		// 1.5 gives 20 + 20 = 40.
		float x = number_TC.renderer.bounds.size.x / this.transform.localScale.x;
		
		background_9Sprite.dimensions = new Vector2(x + ( padding * 2 ), background_9Sprite.dimensions.y);
	}
	
	private void _Disable()
	{
		this.gameObject.SetActive(false);
	}
	private void _Enable()
	{
		this.gameObject.SetActive(true);
	}
	
	public new void OnEnable()
	{
		if( BootLoader.missionCompleted && _isset )
		{
			_SetBackgroundWidth();
		}
	}
	
	public void Darken( float darkenPercentage )
	{
		background_9Sprite.color = new Color(darkenPercentage,darkenPercentage,darkenPercentage,1f);
		number_TC.renderer.material.color = new Color(darkenPercentage,darkenPercentage,darkenPercentage,1f);
	}
	
}
