/*
 * Wraps a tk2d sprite that shows one named frame from a sprite collection, configured through
 * chained setters that each return the same Icon. Create instantiates the shared icon prefab,
 * optionally parents it, and runs _Init. _Init applies the in-game camera scale, the sprite named
 * after the IconIndex and an anchor offset, in that order. The sprite's scale is set to the
 * component-wise product of a preset scale and a camera scale whenever either changes. FadeIn and
 * FadeOut run a 0-to-1 tween on a temporary GameObject and map its value to sprite alpha.
 */
using UnityEngine;
using System;
using System.Linq;

public class Icon : iMonoBehaviour {

	/// <summary>
	/// Counts every Icon created through _Create; used only to make GameObject names unique.
	/// </summary>
	private static int createCount = 0;
	public tk2dSpriteCollectionData spriteData;
	public tk2dSprite _iconSprite;
	/// <summary>
	/// The collection that SetIcon reads frames from; copied from the public spriteData in _Init.
	/// </summary>
	private tk2dSpriteCollectionData _currentSpriteData;
	private Vector2 _size;
	private IconIndex _iconIndex;

	private Vector3 presetScale = Vector3.one;
	private Vector3 cameraScale = Vector3.one;

	public void FadeIn(float time , System.Action onComplete = null) {
		_Animation (
				duration: time , 
				onStart: () => { _iconSprite.color = new Color(1,1,1,0); } , 
				onUpdate: (float val) => { _iconSprite.color = new Color(1,1,1,val); } , 
				onComplete: () => { if(onComplete != null) onComplete(); }
			);
	}

	/// <summary>
	/// Alpha is 1 minus the tween value, so a value of 0.25 gives alpha 0.75, and the sprite ends
	/// fully transparent.
	/// </summary>
	public void FadeOut( float time , System.Action onComplete = null ) {
		_Animation (
				duration: time , 
				onStart: () => { _iconSprite.color = new Color(1,1,1,1); } , 
				onUpdate: (float val) => { float Notval = Mathf.Abs( 1 - val ); _iconSprite.color = new Color( 1,1,1, Notval ); } , 
				onComplete: () => { if(onComplete != null) onComplete(); }
			);
	}

	public void Bounce() {
	}

	public void ZoomIn() {
	}

	public void ZoomOut() {
	}

	private void _Animation( float duration , System.Action onStart , System.Action< float > onUpdate , System.Action onComplete , iTween.EaseType easeType = iTween.EaseType.linear ) {
		// The tween runs on a throwaway object named with the current time. That object is
		// destroyed after onComplete runs, so the icon itself carries no tween.
		GameObject theGO = new GameObject( "iTweenControl" + Time.time );
		iTween.ValueTo( theGO , iTween.Hash(
				"from", 0f ,
				"to" , 1f , 
				"time" , duration , 
				"easetype" , easeType , 
				"onstart" , (System.Action< object >)( (newVal) => { if( onStart != null ) onStart(); } ) ,
				"onupdate" , (System.Action< object >)( (newVal) => { if( onUpdate != null ) onUpdate( (float)newVal ); } ) ,
				"oncomplete" , (System.Action< object >)( (newVal) => { if( onComplete != null ) onComplete(); GameObject.DestroyObject( theGO ); } )
			) );
	}

	public Renderer iconRenderer {
		get{ return _iconSprite.renderer; }
	}

	public Vector2 size {
		get { return _size; }
	}

	public IconIndex iconIndex {
		get { return _iconIndex; }
	}

	public static Icon Create ( Transform parentTransform = null , IconIndex iconIndex = IconIndex.NONE , IconAnchor iconAnchor = IconAnchor.MiddleCenter ) {
		return _Create( parentTransform , iconIndex , iconAnchor );
	}

	private static Icon _Create ( Transform parentTransform , IconIndex iconIndex , IconAnchor iconAnchor ) {
		createCount ++;
		Icon theIconInstance = ( Instantiate( Core.globalPrefab.Icon ) as GameObject ).GetComponent< Icon >();
		if( parentTransform != null ) {
			theIconInstance.transform.parent = parentTransform;
			theIconInstance.transform.localPosition = Vector3.zero;
		}
		return theIconInstance._Init( iconIndex , iconAnchor );
	}

	private Icon _Init( IconIndex iconIndex , IconAnchor iconAnchor ) {
		gameObject.name = "IconPrefab-" + createCount + "::" + iconIndex.ToString() + "::" + iconAnchor.ToString();
		_currentSpriteData = spriteData;
		SetCameraScale( true ).SetIcon( iconIndex ).SetAnchor( iconAnchor );
		return this;
	}

	public Icon SetPosition ( int x , int y , float z = 0 ) {
		// Integer coordinates are divided by 640, so (320, -160) becomes (0.5, -0.25) in local
		// units; z is used unchanged.
		transform.localPosition = new Vector3( x / 640.0f , y / 640.0f , z );
		return this;
	}

	public Icon SetPresetScale ( IconPresetScaleType type ) {
		
		switch ( type ) {
		case IconPresetScaleType.GAMEPLAY_ATTACK_HINT:
			presetScale = new Vector3( 0.8f , 0.8f , 1 );
			break;
		case IconPresetScaleType.GAMEPLAY_ENEMY_STATUS:
			presetScale = new Vector3( 0.5f , 0.5f , 1 );
			break;
		case IconPresetScaleType.GAMEPLAY_PLAYER_STATUS:
			presetScale = new Vector3( 0.6f , 0.6f , 1 );
			break;
		case IconPresetScaleType.GAMEPLAY_ENEMY_SKILL:
			presetScale = new Vector3( 0.5f , 0.5f , 1 );
			break;
		case IconPresetScaleType.GAMEPLAY_UI_CORNER:
			presetScale = new Vector3( 0.5f , 0.5f , 1 );
			break;
		case IconPresetScaleType.GAMEPLAY_BOSSDESCRIPION:
			presetScale = new Vector3( 0.75f , 0.75f , 1 );
			break;
		// Any other type resets the preset to unit scale.
		default:
			presetScale = Vector3.one;
			break;
		}
		_Rescale();
		return this;
	}

	/// <summary>
	/// Replaces any preset type. z stays 1, so the preset changes only x and y.
	/// </summary>
	public Icon SetScale ( float scale ) {
		presetScale = new Vector3( scale , scale , 1 );
		_Rescale();
		return this;
	}

	public Icon SetCameraScale( bool isInGame ) {
		// In game each axis is multiplied by 0.00625. A preset of 0.8 therefore gives a sprite
		// scale of 0.005 on x and y and 0.00625 on z.
		cameraScale = isInGame ? new Vector3( 0.00625f , 0.00625f , 0.00625f ) : Vector3.one;
		_Rescale();
		return this;
	}

	public Icon SetIcon ( IconIndex iconIndex ) {
		_iconIndex = iconIndex;
		_iconSprite.SetSprite( _currentSpriteData , iconIndex.ToString() );
		// _size is read from the sprite collider's bounds at this moment. SetAnchor depends on it,
		// so an icon must be set before it is anchored, and later scale changes do not update
		// _size.
		_size = new Vector2( _iconSprite.collider.bounds.size.x , _iconSprite.collider.bounds.size.y );
		return this;
	}

	public Icon SetVisibility ( bool show ) {
		if( show ) _iconSprite.renderer.enabled = true;
		else _iconSprite.renderer.enabled = false;
		return this;
	}

	public Icon SetAnchor ( IconAnchor iconAnchor ) {
		
		// The sprite is shifted by half its size toward the opposite side, so the chosen corner or
		// edge sits on the Icon's origin. For example, UpperLeft with size (2, 1) gives (1, -0.5).
		// Anchors not listed leave a zero shift.
		Vector2 shift = Vector2.zero;
		switch ( iconAnchor ) {
		case IconAnchor.UpperLeft:
			shift = new Vector2( _size.x / 2f , _size.y / -2f );
			break;
		case IconAnchor.UpperCenter:
			shift = new Vector2( 0 , _size.y / -2f );
			break;
		case IconAnchor.UpperRight:
			shift = new Vector2( _size.x / -2f , _size.y / -2f );
			break;
		case IconAnchor.MiddleLeft:
			shift = new Vector2( _size.x / 2f , 0 );
			break;
		case IconAnchor.MiddleCenter:
			shift = Vector2.zero;
			break;
		case IconAnchor.MiddleRight:
			shift = new Vector2( _size.x / -2f , 0 );
			break;
		case IconAnchor.LowerLeft:
			shift = new Vector2( _size.x / 2f , _size.y / 2f );
			break;
		case IconAnchor.LowerCenter:
			shift = new Vector2( 0 , _size.y / 2f );
			break;
		case IconAnchor.LowerRight:
			shift = new Vector2( _size.x / -2f , _size.y / 2f );
			break;
		}
		_iconSprite.transform.localPosition = new Vector3( shift.x , shift.y , 0 );
		return this;
	}

	private void _Rescale() {
		_iconSprite.scale = _Vector3Product( presetScale , cameraScale );
	}

	private Vector3 _Vector3Product ( Vector3 VectA , Vector3 VectB ) {
		return new Vector3( VectA.x * VectB.x , VectA.y * VectB.y , VectA.z * VectB.z );
	}

}
