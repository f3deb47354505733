/*
 * Shows a dropped story item and flies it to the item icon when picked up. SetUp picks the sprite
 * for an item id, starts it transparent and plays the drop animation; Update copies the alpha
 * field into the sprite every frame. PickUpItem records the loot, throws the dummy transform
 * toward Labyrinth.cardItemFinalPos and hooks MoveUp into UpdateControl.myEvent. MoveUp fades the
 * shadow and shrinks the item; on arrival it unhooks itself, and the pickup finishes 0.75 s later.
 * SetDummyPos must run first so the shrink has a start point.
 */
using UnityEngine;
using System.Collections;

public class OtherItemController : MonoBehaviour {

	public tk2dSprite item_TK2D;
	public Transform shadow_T;
	public Transform dummy_T;
	public Renderer shadow_R;

	public ParticleSystem starEffect_PS;

	public float alpha;

	Vector3 rotation;

	int itemId;

    float moveY;

	public Vector3 dummyOPos;

	public void SetUp(EnemyInstance enemyInstance)
	{
		itemId = enemyInstance.mData.itemId;

        item_TK2D.spriteId = item_TK2D.GetSpriteIdByName(Game.database.storyItem_SpriteName[itemId]);

        item_TK2D.color = new Color(1, 1, 1, 0);

        this.animation.Play("DropItem");
	}

    public void SetUp(int itemId1)
    {
        itemId = itemId1;

        item_TK2D.spriteId = item_TK2D.GetSpriteIdByName(Game.database.storyItem_SpriteName[itemId]);

        item_TK2D.color = new Color(1, 1, 1, 0);

        this.animation.Play("DropItem");
    }

	public void SetDummyPos()
	{
		dummyOPos = dummy_T.position;
	}

	void Update()
	{
		item_TK2D.color = new Color(1,1,1,alpha);
	}

    public void PickUpItem()
    {
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, GUILib.getLayerZPos(0));

        // Angle in degrees of the line from the dummy to a point just beside the icon, made
        // non-negative.
        rotation = new Vector3(0, 0, Mathf.Atan((Labyrinth.cardItemFinalPos.y + 0.1f - dummy_T.position.y) / (Labyrinth.cardItemFinalPos.x + 0.15f - dummy_T.position.x)) * -180 / Mathf.PI);

        if (rotation.z < 0)
        {
            rotation = new Vector3(rotation.x, rotation.y, -rotation.z);
        }

        Loot loot = new Loot(Loot.Type.ITEM, itemId);

        Game.runtimeData.gamePlayLoot.Add(loot);

        MoveToICon();

        starEffect_PS.Play();

        // MoveUp runs from the shared update event until it removes itself.
        UpdateControl.myEvent += MoveUp;
    }

    IEnumerator WaitPickUpItemAnimation()
    {
        yield return new WaitForSeconds(0.75f);

        EndPickUpItem();
    }

    public void EndPickUpItem()
    {
        Labyrinth.totalGotItem++;

        Labyrinth.itemAmount_JText.text = "" + Labyrinth.totalGotItem;

        // Only the last item in Labyrinth.itemArray advances the game: it starts the next battle
        // zone in state 0, or sets a flag for after a retry in state 2. The list is then cleared.
        if (Labyrinth.itemArray.Count > 0 && this.gameObject == Labyrinth.itemArray[Labyrinth.itemArray.Count - 1])
        {
            if (RestoreGameplay.gameState == 0)
            {
                RestoreGameplay.useNewEnemy = true;

                Labyrinth.instance.NextBattleZone();
            }
                
            else if (RestoreGameplay.gameState == 2)
                Labyrinth.moveToNextWaveAfterRetry = true;

            Labyrinth.itemArray.Clear();
        }

        Destroy(this.gameObject);
    }

    public void MoveToICon()
    {
        PlayAudio();

        dummy_T.gameObject.AddComponent<ThrowToPoint>().Init(dummy_T.position, new Vector3(Labyrinth.cardItemFinalPos.x + 0.05f, Labyrinth.cardItemFinalPos.y + 0.04f, transform.position.z), 0.75f, -6);
    }

    public void PlayAudio()
    {
        AudioController.sfx.Play(Sound1.instance.pickUpCard);
    }

    void MoveUp()
    {
        moveY += Time.deltaTime * 15;

        // moveY grows by 15 per second, so the shadow fades out in 0.2 s.
        if (moveY / 3 < 1)
        {
            shadow_R.material.color = new Color(0, 0, 0, 1 - moveY / 3);
        }

        else
        {
            shadow_R.material.color = new Color(0, 0, 0, 0);
        }

        if (dummy_T.position.x >= Labyrinth.cardItemFinalPos.x + 0.05f)
        {
            // Scale is 1 at the starting x and shrinks as the dummy nears the icon; the next line
            // maps 0 to 0.1, so it approaches a tenth rather than zero.
            float scale = (dummy_T.position.x - Labyrinth.cardItemFinalPos.x + 0.05f) / (dummyOPos.x - Labyrinth.cardItemFinalPos.x + 0.05f);
            scale = scale + 0.1f * (1 - scale);
            dummy_T.localScale = new Vector3(scale, scale, scale);
            starEffect_PS.startSize = 0.35f * scale;
            starEffect_PS.transform.localScale = new Vector3(scale, scale, scale);
        }

        // On arrival it hides the item, stops the stars and unhooks MoveUp; EndPickUpItem follows
        // 0.75 s later.
        if (dummy_T.position.x <= Labyrinth.cardItemFinalPos.x + 0.05f)
        {
            dummy_T.renderer.enabled = false;

            starEffect_PS.Stop();

            StartCoroutine(WaitPickUpItemAnimation());
            UpdateControl.myEvent -= MoveUp;
        }
    }
}
