/*
 * A drag switch that steps through a strip of sprites as the finger moves, with index 0 meaning on
 * and the last index meaning off. On release it moves one step per frame toward the nearer end and
 * then calls the matching callback. Awake installs empty callbacks.
 */
using UnityEngine;
using System.Collections;

public class ToogleButton : MonoBehaviour
{
	#region Variables
	
#region DEFAULT_SPRITES
	/// <summary>
	/// Shared by every instance: it is filled once from the first instance's names and reused
	/// afterwards.
	/// </summary>
	static int[] toogleSpriteIds = new int[0];
	void Awake()
	{
		if(toogleSpriteIds.Length == 0)
		{
			toogleSpriteIds = new int[toogleSpriteNames.Length];
			for(int i=0; i<toogleSpriteNames.Length; i++)
			{
				toogleSpriteIds[i] = toogle_Sprite.GetSpriteIdByName(toogleSpriteNames[i]);
			}
		}
		
		totalWidth = button.collider.bounds.size.x;
		init(()=>{},()=>{});
	}
#endregion DEFAULT_SPRITES

	public tk2dSprite toogle_Sprite;
	public string[] toogleSpriteNames;
	private int currentIndex;
	public Button button;
	public float totalWidth;
	
	public bool active;
	public Vector2 downPosition;
	
	private System.Action onTurnOn;
	private System.Action onTurnOff;
	#endregion Variables
		
	#region Constructors 
	public bool enabled = true;
	private void init(System.Action onTurnOn, System.Action onTurnOff)
	{
		this.onTurnOn = onTurnOn;
		this.onTurnOff = onTurnOff;
		
		this.button.onFingerDown = delegate(Vector2 vector2) {
			if(!enabled)
				return;
			
			active = true;
			downPosition = vector2;

			// From the off end the start point is shifted by the full width, so the same offset
			// math maps a rightward drag back toward index 0.
			if((currentIndex == toogleSpriteIds.Length -1))
			{
				downPosition = new Vector2(downPosition.x+totalWidth,downPosition.y);
			}
		};
		
		iTouch.onGlobalFingerMove += this._OnFingerMove;
		this.button.onFingerUp = (Vector2 obj) => { active = false; StartCoroutine(_AutoSwitch()); };
	}
	
	private void OnDestroy()
	{
		iTouch.onGlobalFingerMove -= this._OnFingerMove;
	}
	
	private void _OnFingerMove(Vector2 vector2)
	{
		if(!active)
			return;	
		
		if(!enabled)
			return;
		
		float moveWidth = downPosition.x - vector2.x;
		if(moveWidth > totalWidth)
		{
			moveWidth = totalWidth;
		}
		if(moveWidth < -totalWidth)
		{
			moveWidth = -totalWidth;
		}
		
		// The offset is divided by the slot width and truncated; width 200 with 5 sprites gives 40
		// per slot, so a 90 leftward drag picks index 2, and negative offsets clamp to 0 in
		// _SwitchTo.
		_SwitchTo((int)(moveWidth/(totalWidth/toogleSpriteIds.Length)));
	}
	
	private IEnumerator _AutoSwitch()
	{
		yield return null;
		enabled= false;
		
		if(currentIndex == 0)
		{
			enabled = true;
			onTurnOn();
		}
		else
		if(currentIndex == toogleSpriteIds.Length -1)
		{
			enabled = true;
			onTurnOff();
		}
		else
		{
			// Middle positions move toward the nearer end; with 5 sprites, index 3 steps to 4 and
			// turns off, while index 2 steps down to 0 and turns on.
			if(currentIndex > toogleSpriteIds.Length/2f)
			{
				_SwitchTo(++currentIndex);
			}
			else
			{
				_SwitchTo(--currentIndex);
			}
			
			StartCoroutine(_AutoSwitch());
		}
	}

	private void _SwitchTo(int index)
	{
		if(index<0)
			index = 0;
		
		if(index >= toogleSpriteIds.Length)
			index = toogleSpriteIds.Length-1;
		
		toogle_Sprite.spriteId = toogleSpriteIds[index];
		
		currentIndex = index;
	}
	#endregion Constructors
}
