/*
 * On start, sets the result text sprite and success sound from
 * Game.runtimeData.monsterUpgradeBonus: 0 gives Upgrade_Great, 1 gives Upgrade_Brilliant and 2
 * gives Upgrade_Perfect, each with its own sound. Any other value leaves the text sprite unchanged
 * and plays no sound.
 */
using UnityEngine;

public class UpGradeSuccess : MonoBehaviour {

	public GameObject[] Grow_GO;
	public GameObject Text_GO;
	
	void Start () 
	{
		int i = (int)Game.runtimeData.monsterUpgradeBonus;	
		
		switch(i)
		{
		case 0:			
			Text_GO.GetComponent<tk2dSprite>().spriteId = Text_GO.GetComponent<tk2dSprite>().GetSpriteIdByName( "Upgrade_Great" );
			AudioController.sfx.Play(TOS.SfxId.MONSTER_UPGRADE_SUCCESS);
			break;
		case 1:			
			Text_GO.GetComponent<tk2dSprite>().spriteId = Text_GO.GetComponent<tk2dSprite>().GetSpriteIdByName( "Upgrade_Brilliant" );
			AudioController.sfx.Play(TOS.SfxId.MONSTER_UPGRADE_HUGE_SUCCESS);
			break;
		case 2:			
			Text_GO.GetComponent<tk2dSprite>().spriteId = Text_GO.GetComponent<tk2dSprite>().GetSpriteIdByName( "Upgrade_Perfect" );
			AudioController.sfx.Play(TOS.SfxId.MONSTER_UPGRADE_BIG_SUCCESS);
			break;
		}
		
		// Enables the first bonus-many of three glows, with the text's sprite, so bonus 2 lights
		// Grow_GO[0] and [1] and bonus 0 lights none. Values above 2 light all three with
		// unchanged sprites.
		for(int g = 0; g < 3; ++g)
		{
			if(g+1 <= i)
			{				
				Grow_GO[g].renderer.enabled = true;
				
				switch(i)
				{
				case 0:			
					Grow_GO[g].GetComponent<tk2dSprite>().spriteId = Grow_GO[g].GetComponent<tk2dSprite>().GetSpriteIdByName( "Upgrade_Great" );
					break;
				case 1:			
					Grow_GO[g].GetComponent<tk2dSprite>().spriteId = Grow_GO[g].GetComponent<tk2dSprite>().GetSpriteIdByName( "Upgrade_Brilliant" );
					break;
				case 2:			
					Grow_GO[g].GetComponent<tk2dSprite>().spriteId = Grow_GO[g].GetComponent<tk2dSprite>().GetSpriteIdByName( "Upgrade_Perfect" );
					break;
				}
			}
		}
	}
}
