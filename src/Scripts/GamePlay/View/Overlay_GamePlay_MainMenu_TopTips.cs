/*
 * Rotates a banner sprite through spritesName, advancing on its own every 4 seconds until any of
 * the three buttons is tapped, after which it moves only on taps.
 */
using UnityEngine;
using TOS;

public class Overlay_GamePlay_MainMenu_TopTips : iMonoBehaviour {

	public string[] spritesName;
	public int currentIndex = 0;

	public tk2dSprite target_Sprite;
	
    private bool _autoChange = true;
	
	public Button nextButton;
	public Button nextButton2;
	public Button backButton;

	public void Start () {
		nextButton.onTap = delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			_autoChange=false;
			Next();
		};
        
		nextButton2.onTap = delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			_autoChange=false;
			Next();
		};

		backButton.onTap = delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			_autoChange=false;
			Back();
		};
		Invoke("Next", 4);
	}
	
	public void Next () {
		currentIndex ++;
		_ChangeSprite();
	}

	public void Back () {
		currentIndex --;
		_ChangeSprite();
	}

	/// <summary>
	/// Wraps the index at both ends: with 3 names, Next from 2 goes to 0 and Back from 0 goes to 2.
	/// </summary>
	private void _ChangeSprite(){
		if(currentIndex < 0){
			currentIndex = spritesName.Length - 1;
		} 

		if(currentIndex >= spritesName.Length){
			currentIndex = 0;
		}

		target_Sprite.spriteId = target_Sprite.GetSpriteIdByName(spritesName[currentIndex]);
		// Cancelling before re-invoking keeps a single pending auto-advance.
		CancelInvoke("Next");
        if (_autoChange) {
		    Invoke("Next", 4);
        }
	}
}
