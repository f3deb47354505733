/*
 * Plays a modal reward cutscene. Show sets the title and message, fades a white overlay out and
 * the background in, and widens the message box while the text fades in. It then hands control to
 * the subclass's PlayMainAnimation. When that animation reports completion, a confirm button fades
 * in and becomes tappable. Tapping it runs a two-stage exit tween, calls the caller's onComplete
 * and destroys the cutscene object. Awake must run first, because it collapses the box to zero
 * width and hides the text that Show animates back.
 */
using UnityEngine;
using System;
using ResourcesManager;
using TOS;

public abstract class CutsceneAnimation : MonoBehaviour {

	private static CutsceneAnimation _instance;
	public GameObject background_GO;
	public GameObject lightOverlay_GO;
	public tk2dSlicedSprite messageBox_Sprite;
	public TextContent title_TC;
	public TextContent message_TC;
	public Transform ConfirmButton_T;
	/// <summary>
	/// Created in Show from the global prefab set; it stays null when Core.globalPrefab is null.
	/// </summary>
	private SingleButton_Prefab confirmButton;
	public GameObject mainContent;

	public void Show( string title , string message , System.Action onComplete ) {
		AudioController.sfx.Play( SfxId.CUTSCENE_FX01 );
		title_TC.Text = title;
		message_TC.Text = message;
		lightOverlay_GO.renderer.material.color = new Color( 1f , 1f , 1f , 1f );
		background_GO.renderer.material.color = new Color( 1f , 1f , 1f , 0f );
		iTween.FadeTo( lightOverlay_GO , iTween.Hash (
			"alpha" , 0f , 
			"time" , 0.3f , 
			"delay" , 0.1f , 
			"oncomplete" , (System.Action< object >) ( ( x ) => { 
				lightOverlay_GO.renderer.enabled = false;
			} ) 
		) );
		iTween.FadeTo( background_GO , iTween.Hash (
			"alpha" , 1f,
			"time" , 0.4f , 
			"delay" , 0.15f
		) );
		iTween.ScaleTo( messageBox_Sprite.gameObject , iTween.Hash (
			"x" , 1f, 
			"time" , 0.5f , 
			"oncomplete" , (System.Action< object >) ( ( x ) => {
				iTween.ColorTo( title_TC.gameObject , iTween.Hash (
					"a" , 1f ,
					"time" , 0.3f
				) );
			} ) 
		) );
		if( Core.globalPrefab != null ) confirmButton = (Instantiate( Core.globalPrefab.SingleButton ) as GameObject).GetComponent< SingleButton_Prefab >();
		if( confirmButton != null ) {
			confirmButton.transform.parent = ConfirmButton_T;
			confirmButton.transform.localPosition = Vector3.zero;
			confirmButton.transform.localScale = new Vector3( 1f , 1f , 1f );
			confirmButton.SetUp( Locale.t("LABEL_OK") );
			// Starts fully transparent with its collider off, so it cannot be tapped until the
			// main animation has finished and the fade-in below completes.
			confirmButton.spriteTexture.color = new Color( 1f , 1f , 1f , 0f );
			confirmButton.title_TM.renderer.material.color = new Color( 1f , 1f , 1f , 0f );
			confirmButton.collider.enabled = false;
		}
		PlayMainAnimation( ()=> {
			if( confirmButton != null ) iTween.ValueTo( confirmButton.gameObject , iTween.Hash (
				"from" , 0f, 
				"to"  , 1f , 
				"time" , 0.3f , 
				"onupdate" , (System.Action< object >)( (newVal) => {
					float val = (float)newVal;
					confirmButton.spriteTexture.color = new Color( 1f , 1f , 1f , val );
					confirmButton.title_TM.renderer.material.color = new Color( 1f , 1f , 1f , val );
				} ),
				"oncomplete" , (System.Action< object >)( (newVal) => {
					confirmButton.collider.enabled = true;
					// The collider is switched off first so that a second tap during the exit
					// tween cannot start another exit.
					confirmButton.onTap += ()=> {
						confirmButton.collider.enabled = false;
						AudioController.sfx.Play( SfxId.MENUOPTION_CLICK );
						PlayExitAnimation( onComplete );
					};
				} )
			) );
		} );
	}

	void Awake() {
		// The message text is given the title's material instance, so every alpha change made to
		// the title material also applies to the message. This covers the fade-in in Show and the
		// fade-out on exit.
		message_TC.renderer.sharedMaterial = title_TC.renderer.material;
		title_TC.renderer.material.color = new Color( 1f , 1f , 1f , 0f );
		// Zero x scale is the starting point for the widening tween in Show.
		messageBox_Sprite.transform.localScale = new Vector3( 0f , 1f , 1f );
	}

	public abstract void PlayMainAnimation( System.Action onComplete );
	private void PlayExitAnimation( System.Action onComplete ) {
		// Stage one (0.2 s) fades the button and text and shrinks mainContent uniformly from 1 to
		// 0. Stage two (0.15 s) starts only after it, narrowing the box while fading the box and
		// background. onComplete runs before the object is destroyed.
		iTween.ValueTo( gameObject , iTween.Hash (
			"from" , 1f ,
			"to" , 0f ,
			"time" , 0.2f ,
			"onupdate" , (System.Action< object >)( (newVal) => {
				var val = (float)newVal;
				confirmButton.spriteTexture.color = new Color( 1f , 1f , 1f , val ); 
				confirmButton.title_TM.renderer.material.color = new Color( 1f , 1f , 1f , val );
				mainContent.transform.localScale = new Vector3( val , val , 1f );
				title_TC.renderer.material.color = new Color( 1 , 1 , 1 , val );
			} ) ,
			"oncomplete" , (System.Action< object >)( (newVal) => {
				iTween.ValueTo( gameObject , iTween.Hash (
					"from" , 1f ,
					"to" , 0f ,
					"time" , 0.15f ,
					"onupdate" , (System.Action< object >)( (newVal2) => {
						float val = (float)newVal2;
						messageBox_Sprite.transform.localScale = new Vector3( val , 1 , 1 );
						messageBox_Sprite.color = new Color( 1 , 1 , 1 , val ); 
						background_GO.renderer.material.color = new Color( 1 , 1 , 1 , val );
					} ) ,
					"oncomplete" , (System.Action< object >)( (x) => {
						if( onComplete != null ) onComplete();
						if( this.gameObject != null ) GameObject.Destroy( this.gameObject );
					} )
				) );
			} )
		) );
	}

}
