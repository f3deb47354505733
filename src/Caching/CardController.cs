/*
 * Drives one collectible monster card in the labyrinth. It picks the card face for a rarity and
 * plays the idle and destroy animations. On pickup it records loot, throws the card toward the
 * item counter after 0.67 seconds and ends the pickup after 1.42 seconds, which can advance the
 * labyrinth when this card is the last one in Labyrinth.itemArray.
 */
using UnityEngine;
using System.Collections;
using System;
using Object = UnityEngine.Object;

public class CardController : MonoBehaviour{
	public Animation cardAnimation;
	public GameObject cardBody;
	public Card cardDummy;
	public GamePlay gamePlay = GamePlay.getInstance();
	/// <summary>
	/// Set by each Awake, so it holds the most recently woken card.
	/// </summary>
	public static CardController instance;
	public Vector3 oPos;
	public int monsterId;

	private void Awake (){
		oPos = transform.position;
		instance = this;
	}
	
	public void  ChangeToIdle (EnemyInstance enemyInstance){//Rare type Card idle
		
		// The UVs select one cell of a three-by-two atlas, with rare 1 to 3 on the top row and
		// rare 4 to 6 on the bottom row; e.g. rare 5 gives a = 4, begin = 3, c = -0.5, so u spans
		// 0.333 to 0.667 and v spans 0 to 0.5.
		int a = (int)(enemyInstance.mData.mItem.rare) - 1;
		this.monsterId = enemyInstance.mData.mItem.monsterId;
		int begin = 0;
		float c = 0f;
		
		//If ID above 4 C Rare Card will be start at second Row
		if((int)enemyInstance.mData.mItem.rare > 3)
		{
			c = -0.5f;
			begin = 3;
		}
		
		cardBody.GetComponent<MeshFilter>().mesh.uv = (new[]{
					new Vector2 (0.333333343f*(a-begin),0.5f+c), 
					new Vector2 (0.333333343f*(a-begin+1),0.5f+c), 
					new Vector2 (0.333333343f*(a-begin),1+c),
					new Vector2 (0.333333343f*(a-begin+1),1+c)
					});
		cardDummy = new Card(10);
		cardBody.animation.Play("Card_Idle");
		cardDummy.rare = enemyInstance.mData.mItem.rare;
	}
	/// <summary>
	/// Same cell selection as the overload above, for callers that have only a rarity and a monster
	/// id.
	/// </summary>
	public void  ChangeToIdle (int rare, int monsterId){//Rare type Card idle
		
		int a = rare - 1;
		this.monsterId = monsterId;
		int begin = 0;
		float c = 0f;
		
		//If ID above 4 C Rare Card will be start at second Row
		if(rare > 3)
		{
			c = -0.5f;
			begin = 3;
		}
		
		cardBody.GetComponent<MeshFilter>().mesh.uv = (new[]{
					new Vector2 (0.333333343f*(a-begin),0.5f+c), 
					new Vector2 (0.333333343f*(a-begin+1),0.5f+c), 
					new Vector2 (0.333333343f*(a-begin),1+c),
					new Vector2 (0.333333343f*(a-begin+1),1+c)
					});
		cardDummy = new Card(10);
		cardBody.animation.Play("Card_Idle");
		cardDummy.rare = (Monster.RareType)rare;
	}

	public void  ChangeToEnd (){
		cardBody.animation.Play("Card_Destory");
	}

	public void  PickUpItem (){
		ChangeToEnd();
		
		Loot newLoot = new Loot(Loot.Type.MONSTER,this.monsterId);
		
		Game.runtimeData.gamePlayLoot.Add(newLoot);
		
		StartCoroutine(PlayCardAnimation());
		StartCoroutine(WaitPickUpItemAnimation());
	}


	private IEnumerator WaitPickUpItemAnimation()
	{
		yield return new WaitForSeconds(1.42f);
		EndPickUpItem();
	}

	/// <summary>
	/// Runs when the 1.42 second wait ends; Unity's Destroy takes effect at the end of the frame,
	/// so the counter update after it still runs.
	/// </summary>
	public void  EndPickUpItem (){
		if(Labyrinth.itemArray.Count > 0){
			if (Labyrinth.itemArray[Labyrinth.itemArray.Count -1] == gameObject){
				if(RestoreGameplay.gameState == 0)
				{
					RestoreGameplay.useNewEnemy = true;
					Labyrinth.instance.NextBattleZone();
				}
				else if(RestoreGameplay.gameState == 2)
				{
						Labyrinth.moveToNextWaveAfterRetry = true;
				}
				Labyrinth.itemArray.Clear();
			}
		}

		Destroy(gameObject);
		Labyrinth.totalGotItem++;
		Labyrinth.itemAmount_JText.text = "" + Labyrinth.totalGotItem;
	}

	private IEnumerator PlayCardAnimation(){
		yield return new WaitForSeconds(0.67f);
		PlayAudio();
		
		ThrowToPoint component = gameObject.AddComponent<ThrowToPoint>();
		
		component.Init(transform.position, new Vector3(Labyrinth.cardItemFinalPos.x+0.05f, Labyrinth.cardItemFinalPos.y+0.1f,transform.position.z), 
						0.75f, -8f);
	}
	
	public void  PlayAudio (){
		AudioController.sfx.Play (Sound1.instance.pickUpCard);
	}
}
