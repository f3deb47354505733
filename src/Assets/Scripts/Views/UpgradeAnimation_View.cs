/*
 * View that stages the upgrade animation on a PowerUpEffect. WillEnter makes a temporary icon for
 * the upgrade target and one per non-null consumed card. OnEnter blocks touch, places a fresh
 * target icon under the effect's hidden base monster and fades the music out. When
 * MenuLayer.WalkOutUI calls back, the view passes the consumed icons to the effect, starts PowerUp
 * and destroys those icons; PowerUpEffect later restores touch and music.
 */
using System;
using System.Collections.Generic;


using UnityEngine;

using TOS;

public class UpgradeAnimation_View : View
{	
	public PowerUpEffect upgradeEffect;
	
	private CardIcon baseIcon;
	private List<CardIcon> _cardIcons = new List<CardIcon>();	

	public override void Setup( ViewData data = null )
	{				
		upgradeEffect.light_R.material.color = new Color( 0, 0, 0, 1 );
		
		base.Setup(data);
	}
	
	public override void WillEnter()
	{						
		baseIcon = CardIcon.Create( Game.runtimeData.monsterUpgradeTarget, null );
		
		// Cleared on each entry so icons from an earlier visit are not reused.
		_cardIcons.Clear();
					
		foreach( Card card in Game.runtimeData.monsterUpgradeChildrens )
		{
			if( card != null )
				_cardIcons.Add( CardIcon.Create( card, null ) );
		}									
		
		base.WillEnter();
	}
	
	public override float OnEnter()
	{				
		iTouch.enable = false;		
		upgradeEffect.light_R.material.color = new Color( 0, 0, 0, 1 );
			
		// icon_GO needs at least as many slots as there are consumed cards.
		for( int j = 0; j < _cardIcons.Count; j++ )
			upgradeEffect.icon_GO[j] = _cardIcons[j].GetComponent<CardIcon>().avatar_GO;		
		
		upgradeEffect.baseMonster_GO.renderer.enabled = false;
		
		CardIcon cardIcon = CardIcon.Create( baseIcon.card, upgradeEffect.baseMonster_GO.transform );
		
		cardIcon.transform.localPosition = new Vector3(-64,64,0);
				
		cardIcon.transform.localScale = new Vector3( 128/ (float)100*64/(float)64, 128/ (float)100*64/(float)64, 128/ (float)100*64/(float)64 );								
		
		upgradeEffect.mainIcon = cardIcon;
		
		// Only the temporary target icon is destroyed; the copy under baseMonster_GO stays as
		// mainIcon.
		Destroy( baseIcon.gameObject );		
			
		AudioController.bgm.FadeOut(null);
		
		MenuLayer.WalkOutUI( delegate
		{			
			upgradeEffect.GetFoodData(_cardIcons.Count);				
			upgradeEffect.Setfood_GORender(_cardIcons);
			
			// A higher bonus plays slower: 1.2, 1 and 0.8 for bonus 0, 1 and 2; other values keep
			// the clip's current speed.
			if(Game.runtimeData.monsterUpgradeBonus == 0)			
				upgradeEffect.animation["PowerUp"].speed = 1.2f;
			else if(Game.runtimeData.monsterUpgradeBonus == 1)			
				upgradeEffect.animation["PowerUp"].speed = 1f;		
			else if(Game.runtimeData.monsterUpgradeBonus == 2)			
				upgradeEffect.animation["PowerUp"].speed = 0.8f;
			
			upgradeEffect.animation.Play("PowerUp");						
			
			for( int i = 0; i < _cardIcons.Count; i++)
				Destroy( _cardIcons[i].gameObject );
		});
						
		return base.OnEnter();
	}
	
	public override float OnExit()
	{
		return base.OnExit();
	}
}
