/*
 * Plays and ends the monster upgrade effect. UpgradeAnimation_View calls GetFoodData to choose
 * food slots from the number of consumed cards, then Setfood_GORender to put a card icon in each
 * chosen slot. The view then plays the PowerUp animation. Once that animation stops, Update waits
 * for a tap or 1.3 s of idle time, then fades to the upgrade result view.
 */
using System.Collections.Generic;
 
using UnityEngine;
 
using TOS;
 
public class PowerUpEffect : MonoBehaviour
{		
	public GameObject[] food_GO;		
	public GameObject[] lighEffect_GO;	
	public GameObject[] icon_GO;	
	public GameObject baseMonster_GO;	
	public GameObject success_GO;	
	public GameObject findSuccess_GO;	
	public Renderer light_R;
	
	public ParticleSystem mainMonsterEffect_PS;	
	
	/// <summary>
	/// One flag per food slot; GetFoodData sets them, and Setfood_GORender and CloseFoodRender read
	/// them by index alongside food_GO.
	/// </summary>
	public bool[] food_GORend;
	public bool goToNext;
	public bool playEffect;	
	public int food_GOCount;
	public float time;	
			
	private List<CardIcon> cardIcons;
	public CardIcon mainIcon;					

	void Update()
	{				
		
		#region TouchAction
		// The idle timer only advances once the animation has stopped.
		if(!animation.isPlaying)
			time+=Time.deltaTime;	
	
		foreach(Touch touch in Input.touches)
		{						
			if(touch.phase==TouchPhase.Began)
			{								
				if(!gameObject.animation.isPlaying)
				{
					enabled = false;			
					AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
					
					// Overlay in, view switch, destroy the success object, overlay out, then show
					// the result view, re-enable iTouch and fade the music back in; OnEnter of the
					// view had disabled both.
					MenuLayer.OverlayFadeIn( delegate() {	
						ViewController.SwitchView( delegate() {	
							Destroy(findSuccess_GO);
							MenuLayer.OverlayFadeOut( delegate() {	
								MenuLayer.OnEnterUI( delegate() {	
									ViewController.SwitchView(ViewIndex.INVENTORY_UPGRADE_RESULT);							
									Game.UserInfoUpdated();																					
									iTouch.enable = true;					
									AudioController.bgm.FadeIn(null);
								});	
							});	
						});	
					});	
				}	
			}
		}
		
		if( time > 1.30f && !gameObject.animation.isPlaying)
		{			
			enabled = false;												
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			
			MenuLayer.OverlayFadeIn( delegate() {	
				ViewController.SwitchView( delegate() {	
					Destroy(findSuccess_GO);
					MenuLayer.OverlayFadeOut( delegate() {	
						MenuLayer.OnEnterUI( delegate() {	
							ViewController.SwitchView(ViewIndex.INVENTORY_UPGRADE_RESULT);							
							Game.UserInfoUpdated();																					
							iTouch.enable = true;					
							AudioController.bgm.FadeIn(null);
						});	
					});	
				});	
			});						
		}		
		#endregion
		
		// Restarting from Stop means each request replays the particles from the beginning.
		if(playEffect)
		{
			mainMonsterEffect_PS.Stop();
			mainMonsterEffect_PS.Play();
			
			playEffect = false;
		}
	}
		
	public void GetFoodData(int count)
	{		
		food_GOCount = count;
		
		// Chooses slots by count: 1 shows slot 0, 2 shows 1 and 2, 3 shows 0, 3 and 4, and 4 shows
		// 1 to 4; any other count, including 0, shows every slot.
		switch(food_GOCount)
		{
		case 1:
			food_GORend[0] = true;
			food_GORend[1] = false;
			food_GORend[2] = false;
			food_GORend[3] = false;
			food_GORend[4] = false;
				break;
		case 2:
			food_GORend[0] = false;
			food_GORend[1] = true;	
			food_GORend[2] = true;
			food_GORend[3] = false;
			food_GORend[4] = false;
			break;
		case 3:
			food_GORend[0] = true;
			food_GORend[1] = false;
			food_GORend[2] = false;
			food_GORend[3] = true;	
			food_GORend[4] = true;
			break;
		case 4:
			food_GORend[0] = false;
			food_GORend[1] = true;
			food_GORend[2] = true;
			food_GORend[3] = true;	
			food_GORend[4] = true;
			break;
		default:
			for(int i = 0; i < food_GORend.Length; i++)			
				food_GORend[i] = true;				
			break;
		}
				
		enabled = true;
	}
		
	public void Setfood_GORender( List<CardIcon> _cardIcons )
	{
		int j = 0;
		cardIcons = new List<CardIcon>();
		
		// Every slot renderer ends up disabled; flagged slots get a card icon instead, and the
		// icons are taken from _cardIcons in order.
		for(int i = 0; i < food_GORend.Length; i++)
		{
			food_GO[i].renderer.enabled = food_GORend[i];
						
			if(food_GORend[i])
			{
				food_GO[i].renderer.enabled = false;
					
				CardIcon cardIcon = CardIcon.Create( _cardIcons[j].card, food_GO[i].transform );					
				// Evaluates to a uniform scale of 1.28.
				cardIcon.transform.localScale = new Vector3( 128/ (float)100*64/(float)64, 128/ (float)100*64/(float)64, 128/ (float)100*64/(float)64 );				
				cardIcon.transform.localPosition = new Vector3( -64, 64, 0);
										
				cardIcons.Add( cardIcon );
				
				j++;
			}
		}
	}		
	
	public void CloseFoodRender()
	{
		for(int i = 0;i < food_GORend.Length;i++)
		{
			if(food_GORend[i])
			{
				food_GO[i].SetActive(false);
			}
		}	
	}
	
	public void StartAudio()
	{
		// Pitch follows the bonus: 0.8, 1 and 1.2 for bonus 0, 1 and 2; any other value plays
		// nothing.
		if(Game.runtimeData.monsterUpgradeBonus == 0)
			AudioController.sfx.PlayPitch(TOS.SfxId.MONSTER_UPGRADE, 0.8f );
		else if(Game.runtimeData.monsterUpgradeBonus == 1)
			AudioController.sfx.PlayPitch(TOS.SfxId.MONSTER_UPGRADE, 1f );
		else if(Game.runtimeData.monsterUpgradeBonus == 2)
			AudioController.sfx.PlayPitch(TOS.SfxId.MONSTER_UPGRADE, 1.2f );
	}	
	
	public void Success()
	{
		// Kept in findSuccess_GO so the exit chain in Update can destroy it.
		findSuccess_GO = Instantiate(success_GO, transform.position + new Vector3(0, 350, -38), Quaternion.identity) as GameObject;	
	}
		
	public void LightOnFoodIconColor()
	{
		// cardIcons is created in Setfood_GORender, which has to run first.
		foreach( CardIcon cardIcon in cardIcons )		
			cardIcon.GoLighten( true,0.25f,null );		
	}
	
	public void LightOffFoodIconColor()
	{
	}
	
	public void LightOnMainIconColor()
	{
		mainIcon.GoLighten( true, 0.25f, null );
	}
	
	public void LightOffMainIconColor()
	{
		mainIcon.GoLighten( false, 0.7f, null );
	}			
}
