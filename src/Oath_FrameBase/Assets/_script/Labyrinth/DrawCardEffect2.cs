/*
 * Runs the card-draw machine scene. In mode 1 the player drags the card down from its rest
 * position, and gears, shadow and scrolling glow textures follow the drag. Releasing after enough
 * travel plays the draw animation and disables this component. For multi-card draws, dummy card
 * groups are spawned at the rest position and played one after another, then gathered under a
 * common parent and moved as one; AddUpdateEvent then switches to mode 3, where each card eases
 * toward its fan angle. The rest position must be captured through getpositiony before dragging or
 * spawning dummies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrawCardEffect2 : MonoBehaviour {
    public GameObject card_GO;
    public Transform card_T;
    public float time=0.5f;

    public Transform allCardT;
    public Transform allCardPrefab;

    /// <summary>
    /// Dummy groups spawned by SetAllDummyCard, indexed in step with lastLuckyDrawCards; index 0
    /// takes over the main card's look in StopAnimation.
    /// </summary>
    public List<DummyCard> cardList = new List<DummyCard>();

    public Renderer cardshawdow_R;
    public Renderer grow_R;
    public Renderer grow2_R;

    public GameObject machineback_GO;
    public Transform machineback_T;

    public GameObject machinetop_GO;

    public GameObject Effect_GO;

    /// <summary>
    /// Screen position where the current drag began.
    /// </summary>
    Vector3 _begin_pointy;
    /// <summary>
    /// Drag offset from the rest position in scaled screen units; y stays at or below zero while
    /// dragging.
    /// </summary>
    Vector3 _now_pointy;
    float _card_positiony;

    Vector3 _card_position;

    /// <summary>
    /// Per-frame step that slides the card back up after release; zero means no return slide is
    /// running.
    /// </summary>
    float _returnspeed;
    /// <summary>
    /// Scroll position of the glow textures; it starts at -0.2 when the machine becomes ready and
    /// wraps from 2.5 to 0.
    /// </summary>
    public float offset;

    public Transform[] Gear_T;

    public ParticleSystem Effect1_PS;
    public ParticleSystem Effect2_PS;
    public ParticleSystem Effect4_PS;
    public ParticleSystem eyeLight;
    public ParticleSystem headLight;

    public int rare;

    public Vector3[] angleForExpand;

    /// <summary>
    /// Number of cards in this draw; a value above 1 enables the dummy card sequence.
    /// </summary>
    public int maxDrawCard = 1;
    /// <summary>
    /// Cards already released in the multi-card sequence, the main card included.
    /// </summary>
    public int drawCardCount = 0;

    /// <summary>
    /// Accumulated drag travel: it starts at 15 on each touch, plays a gear click each time it
    /// passes 60 (then resets to 0), and a release needs more than 15 to draw.
    /// </summary>
    float moveDistance = 15;

    public bool diamondDraw = true;

    /// <summary>
    /// Drag offset seen on the previous move, used to measure each step.
    /// </summary>
    float pasty=0;

    /// <summary>
    /// Screen scale factors applied to the touch box and to the drag distance.
    /// </summary>
    public float scaleX;
    public float scaleY;

    public Card[] cardListDummy;

    public Material growUp_Mat;
    public Material growDown_Mat;
    public Material cardBack;
    public Material backAndrare1;
    public Material rare2And3;
    public Material rare4And5;

    public bool readymachine = false;

    public bool tapCard = false;

    public bool drawcardefect = false;

    public bool drawcard=false;

    public bool getpositiony=false;

    /// <summary>
    /// 1 is drag-to-draw and 3 fans out the results; mode 2 does nothing.
    /// </summary>
    public int mode=1;
    void Awake()
    {
        card_T = card_GO.transform;
        machineback_T = machineback_GO.transform;
    }

    void Update () {
        if (mode == 1)
        {
            // Input is handled only after the machine animation has finished and before a card has
            // been drawn.
            if (!Effect_GO.animation.isPlaying && !drawcard)
            {
                // On the first idle frame, start the machine animation; the gears are shown only
                // for diamond draws.
                if (!readymachine)
                {
                    Effect_GO.animation.Play("MixDrawCardMacchine");
                    readymachine = true;
                    _now_pointy = new Vector3(0, 0, 0);
                    offset = -0.2f;

                    for (int a = 0; a < Gear_T.Length; a++)
                    {
                        if (diamondDraw)
                            Gear_T[a].renderer.enabled = true;
                        else
                            Gear_T[a].renderer.enabled = false;
                    }
                }


                // Positions come from Input.mousePosition rather than from touch.position.
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        if (readymachine && !Effect_GO.animation.isPlaying)
                        {
                            // A new drag may start only while the card sits exactly at its rest
                            // height, so not while it is still sliding back.
                            if (card_T.position.y == _card_positiony)
                            {
                                _begin_pointy = Input.mousePosition;
                                moveDistance = 15;

                                pasty = 0;

                                tapCard = false;

                                // The drag counts only if it begins inside the card's screen box:
                                // x between 170 and 460 and y above 630, each scaled.
                                if (Input.mousePosition.x > 170 * scaleX)
                                {
                                    if (Input.mousePosition.x < 460 * scaleX)
                                    {
                                        if (Input.mousePosition.y > 630 * scaleY)
                                        {
                                            tapCard = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (tapCard)
                    {
                        if (touch.phase == TouchPhase.Moved)
                        {
                            // chage is the step between the previous two offsets. It is made
                            // negative when the current move goes upward, so moveDistance grows
                            // with downward travel and shrinks when the drag reverses.
                            float chage = pasty - _now_pointy.y;

                            pasty = _now_pointy.y;

                            _now_pointy = new Vector3(0, (Input.mousePosition.y - _begin_pointy.y) / scaleY, 0);

                            if (pasty - _now_pointy.y < 0)
                            {
                                chage = -chage;

                            }

                            moveDistance += chage;

                            // Above the rest position, y is clamped to zero (the raw value is
                            // moved into z), any return slide is cancelled and the shadow is fully
                            // opaque.
                            if (_now_pointy.y > 0)
                            {
                                _now_pointy = new Vector3(_now_pointy.x, 0, _now_pointy.y);

                                _returnspeed = 0;

                                cardshawdow_R.material.color = new Color(1, 1, 1, 1);
                            }

                            else if (_now_pointy.y < -_card_positiony + machineback_T.position.y)
                            {
                                // Below the machine back, the offset is clamped to the lowest
                                // value the card may reach.
                                _now_pointy = new Vector3(0, -_card_positiony + machineback_T.position.y, 0);
                            }

                            else if (moveDistance > 60f)
                            {
                                // A gear click plays only when neither clamp applied.
                                _GearAudio();

                                moveDistance = 0;
                            }
                        }

                        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
                            // Release is ignored while other fingers are still down.
                            if (Input.touchCount == 1)
                            {
                                if (readymachine)
                                {
                                    // Release starts a return slide of one twentieth of the offset
                                    // per frame; for example, -100 gives -5, so the card reaches
                                    // rest in 20 frames.
                                    _returnspeed = _now_pointy.y / 20;

                                    tapCard = false;

                                    // The draw needs the accumulated travel to exceed 15, which is
                                    // where it starts on each touch; after a gear click it
                                    // restarts from 0.
                                    if (moveDistance > 15f)
                                    {
                                        if (!drawcard)
                                        {
                                            Effect_GO.animation.Play("DrawCard");

                                            drawcard = true;

                                            _returnspeed = 0;
                                            _now_pointy = new Vector3(0, 0, 0);

                                            pasty = 0;

                                            if (Game.tutorialMode)
                                                DrawCard_FriendDraw_View.KillFinger();

                                            // Disabling stops this Update; the coroutines started
                                            // next still run, since Unity halts them only when the
                                            // object is deactivated or destroyed.
                                            this.enabled = false;

                                            if (maxDrawCard > 1)
                                            {
                                                StopAnimationCheck();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }

            // Return slide: each frame moves the offset back toward zero by -_returnspeed and
            // snaps it to rest at zero. moveDistance falls by the same step, so gear clicks also
            // sound at ±60 during the slide.
            if (_card_positiony != card_T.position.y && _returnspeed != 0 && !tapCard)
            {
                _now_pointy -= new Vector3(0, _returnspeed, 0);

                if (_now_pointy.y >= 0) { _now_pointy = Vector3.zero; _returnspeed = 0; }

                card_T.position = new Vector3(card_T.position.x, _card_positiony + _now_pointy.y, card_T.position.z);

                moveDistance += _returnspeed;

                if (moveDistance > 60f || moveDistance < -60f)
                {
                    _GearAudio();

                    moveDistance = 0;
                }
            }

            // The rest position is captured once on request; drags and dummy spawning are measured
            // from it.
            if (getpositiony)
            {
                _card_position = card_T.position;
                _card_positiony = card_T.position.y;

                getpositiony = false;
            }

            if (readymachine)
            {
                time += Time.deltaTime;

                // offset advances 0.2 per second, so one cycle from 0 to 2.5 lasts 12.5 s. growUp
                // scrolls during the first unit and growDown during roughly the second, and the
                // two overlap near 1.
                offset += Time.deltaTime / 5;

                if (offset > 2.5)
                    offset = 0;

                if (offset < 1)
                    growUp_Mat.SetTextureOffset("_MainTex", new Vector2(0, offset));

                if (offset > 0.95 && offset < 1.98f)
                    growDown_Mat.SetTextureOffset("_MainTex", new Vector2(0, offset - 1));


                if (!Effect_GO.animation.isPlaying)
                {
                    // The card follows the drag only when no scripted animation is playing.
                    card_T.position = new Vector3(card_T.position.x, _card_positiony + _now_pointy.y, card_T.position.z);

                    if (drawcard == true)
                        cardshawdow_R.enabled = false;

                    else if (_now_pointy.y < 0)
                    {
                        // Shadow alpha stays full down to -10. Between -10 and -15 it drops
                        // slightly: -12 gives 1 - 0.02*0.2 = 0.996. Below -15 it falls from 0.8
                        // toward zero near the lower limit: with a limit of -100, y = -100 gives
                        // about 0.04.
                        if (_now_pointy.y > -15)
                        {
                            if (_now_pointy.y > -10)
                            {
                                cardshawdow_R.material.color = new Color(1, 1, 1, 1);
                            }
                            else if (_now_pointy.y < -10)
                            {
                                cardshawdow_R.material.color = new Color(1, 1, 1, 1 - ((_now_pointy.y + 10) / -100f) * 0.2f);
                            }
                        }

                        else
                        {
                            cardshawdow_R.material.color = new Color(1, 1, 1, 1 - (0.2f + ((_now_pointy.y + 15) / (-_card_positiony + machineback_T.position.y + 10)) * 0.8f));
                        }
                    }
                    // Gears turn one degree per unit of drag, with indices 3, 4 and 6 turning the
                    // opposite way; Gear_T needs at least seven entries.
                    if (diamondDraw)
                    {
                        Gear_T[0].eulerAngles = new Vector3(0, 0, -_now_pointy.y + 180);
                        Gear_T[1].eulerAngles = new Vector3(0, 0, -_now_pointy.y + 180);
                        Gear_T[2].eulerAngles = new Vector3(0, 0, -_now_pointy.y + 180);
                        Gear_T[3].eulerAngles = new Vector3(0, 0, _now_pointy.y + 180);
                        Gear_T[4].eulerAngles = new Vector3(0, 0, _now_pointy.y + 180);
                        Gear_T[5].eulerAngles = new Vector3(0, 0, -_now_pointy.y + 180);
                        Gear_T[6].eulerAngles = new Vector3(0, 0, _now_pointy.y + 180);
                    }
                }
            }
        }

        else if (mode == 2)
        {


        }
        else if (mode == 3)
        {
            // Mode 3 eases each card's z rotation toward its fan angle with a lerp factor of
            // deltaTime*3.
            for (int a = 0; a < cardList.Count; a++)
            {
                cardList[a].rotationPrefeb.eulerAngles = new Vector3(0, 0, Mathf.Lerp(cardList[a].rotationPrefeb.eulerAngles.z, angleForExpand[a].z, Time.deltaTime * 3));
            }
        }
    }

    /// <summary>
    /// Counts the main card as drawn, so the sequence starts from cardList[1]; cardList[0] is set
    /// up by StopAnimation.
    /// </summary>
    public void StopAnimationCheck()
    {
        if (maxDrawCard > 1)
        {
            drawCardCount++;

            StartCoroutine(DrawOtherCrdCard(0));
        }
    }

    /// <summary>
    /// Hands the main card over to cardList[0]. It stops the machine animation and starts the
    /// dummy's draw clip two thirds of a second in. It then copies the main card's material and UVs
    /// at 0.8 scale and removes the dummy's shadow.
    /// </summary>
    public void StopAnimation()
    {
        if (maxDrawCard > 1)
        {
            Effect_GO.animation.Stop();

            cardList[0].animation["DummyDrawCard"].time = 0.6666667f;
            cardList[0].animation.Play();

            cardList[0].card.renderer.material = card_GO.renderer.material;
            cardList[0].card.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            cardList[0].card.GetComponent<MeshFilter>().mesh.uv = card_GO.GetComponent<MeshFilter>().mesh.uv;

            cardList[0].DestroyCardShadow();
        }
    }

    /// <summary>
    /// Plays the next dummy, then repeats every 0.25 s until drawCardCount reaches maxDrawCard.
    /// With 3 cards: a count of 1 plays [1], then [2], then a count of 3 starts ExtendAllCard.
    /// </summary>
    IEnumerator DrawOtherCrdCard(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        cardList[drawCardCount].animation.Play();

        drawCardCount++;

        if (drawCardCount != maxDrawCard)
        {
            StartCoroutine(DrawOtherCrdCard(0.25f));
        }

        else
            StartCoroutine(ExtendAllCard());
    }

    /// <summary>
    /// After 0.85 s it places allCardPrefab on the first card's pivot and reparents every pivot
    /// under allCardT. It then puts the three particle systems at that anchor, 20 units along -z,
    /// and parents them to it. Finally it removes the main card and plays the group move.
    /// </summary>
    IEnumerator ExtendAllCard()
    {
        yield return new WaitForSeconds(0.85f);

        allCardPrefab.position = cardList[0].rotationPrefeb.transform.position;

        for (int a = 0; a < cardList.Count; a++)
        {
            cardList[a].rotationPrefeb.transform.parent = allCardT;
        }

        Effect1_PS.transform.position = new Vector3(allCardPrefab.position.x, this.transform.position.y, allCardPrefab.position.z - 20);

        Effect2_PS.transform.position = new Vector3(allCardPrefab.position.x, this.transform.position.y, allCardPrefab.position.z - 20);

        Effect4_PS.transform.position = new Vector3(allCardPrefab.position.x, this.transform.position.y, allCardPrefab.position.z - 20);

        Effect1_PS.transform.parent = allCardPrefab;
        Effect2_PS.transform.parent = allCardPrefab;
        Effect4_PS.transform.parent = allCardPrefab;

        Destroy(card_GO);

        Effect_GO.animation.Play("AllCardMoveUpAndScale");

        FlashAudio2();
    }

    /// <summary>
    /// Calls _PlayDrawCardAnimation from a coroutine after a zero-second wait.
    /// </summary>
    IEnumerator Delay_PlayDrawCardAnimation()
    {
        yield return new WaitForSeconds(0.0f);
        _PlayDrawCardAnimation();
    }

    /// <summary>
    /// For one drawn card, it shows the card, then either offers the pending extra card or goes to
    /// the stored follow-up view. Several cards go straight to the results view.
    /// </summary>
    public void _PlayDrawCardAnimation()
    {
        if (Game.runtimeData.lastLuckyDrawCards.Count == 1)
        {
            CardViewController.CardGet(Game.runtimeData.lastLuckyDrawCards[0], delegate
            {
                if (Game.runtimeData.lastLuckyDrawExtraCard != null)
                {
                    MenuLayer.OnEnterUI();
                    ViewController.SwitchView(delegate
                    {
                        DialogBuilder builder = new DialogBuilder();
                        builder.AddSubView(MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS, null, false).gameObject);
                        builder.SetMessage(Locale.t("LABEL_180"));
                        builder.AddButton(Locale.t("LABEL_OK"), delegate
                        {
                            Game.runtimeData.lastLuckyDrawCards.Clear();
                            Game.runtimeData.lastLuckyDrawCards.Add(Game.runtimeData.lastLuckyDrawExtraCard);
                            Game.runtimeData.lastLuckyDrawExtraCard = null;
                            Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(Game.runtimeData.lastLuckyDrawCards[0].monsterId);
                            Game.runtimeData.isDiamondLuckyDraw = true;

                            ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW, null);
                        }, false, true, 500f, false, 0, false, false);
                        builder.Show(false);
                    });
                }
                else
                {
                    ViewController.SwitchView(Game.runtimeData.afterLuckyDrawView, null);
                }
            }, false);
        }
        else
        {
            ViewController.SwitchView(ViewIndex.SHOP_DRAWCARDS_RESULT, null);
        }
    }

    public void PlayEffect()
    {
        // Since && binds tighter, this plays for a single-card mode 1 draw or for any mode 3; the
        // third system is skipped on low-end devices.
        if (mode == 1 && maxDrawCard == 1 || mode == 3)
        {
            if (!Native.SystemInformation.IsLowEndDevice)
            {
                Effect4_PS.Play();
            }

            Effect1_PS.Play();
            
            Effect2_PS.Play();
        }
    }

    public void FlashAudio()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_DRAW);
    }

    public void FlashAudio2()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_FLASH);
    }
    public void FlashAudio3()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_CLOSE);
    }

    public void ParticleSystemAndPromptCard()
    {
        Effect1_PS.Stop();
        Effect2_PS.Stop();
        Effect4_PS.Stop();

        Effect1_PS.renderer.enabled = false;
        Effect2_PS.renderer.enabled = false;
        Effect4_PS.renderer.enabled = false;

        // Then hides every renderer under this object, including the dummy groups parented here.
        Renderer[] allRender = this.GetComponentsInChildren<Renderer>();
        foreach (var item in allRender)
        {
            item.renderer.enabled = false;
        }
    }

    public void MenuLayerBack()
    {
        this.enabled = false;
    }

    void _GearAudio()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_WHEEL);
    }

    /// <summary>
    /// Must be started with StartCoroutine; the lights come on 2.67 s later.
    /// </summary>
    public IEnumerator EyeLightEffect()
    {
        yield return new WaitForSeconds(2.6666667f);
        eyeLight.Play();
        headLight.Play();
    }

    public void BeginSetDummyCard()
    {
        if (maxDrawCard > 1)
        {
            SetAllDummyCard(maxDrawCard);
        }
    }

    /// <summary>
    /// Spawns one dummy group per drawn card at the captured rest position, 132 units lower and one
    /// more unit along -z per index. It assumes cardList starts empty, so index a matches the new
    /// entry. Each shadow shows the left half of its texture, and each face uses the rarity of
    /// lastLuckyDrawCards[a], which must hold at least number entries.
    /// </summary>
    private void SetAllDummyCard(int number)
    {
        GameObject prefab;
        prefab = Resources.Load("DummyCardGroup") as GameObject;
        

        for (int a = 0; a < number; a++)
        {
            GameObject dummyGroup = (GameObject)Instantiate(prefab, _card_position, Quaternion.identity);

            dummyGroup.transform.parent = this.transform;

            dummyGroup.transform.Translate(new Vector3(0, -132, -a));
            cardList.Add(dummyGroup.GetComponent<DummyCard>());
            cardList[a].cardShadow.renderer.material = backAndrare1;
            cardList[a].cardShadow.GetComponent<MeshFilter>().mesh.uv = new Vector2[] {
                new Vector2(0, 0),
                new Vector2((float)0.5, 0),
                new Vector2(0, 1),
                new Vector2((float)0.5, 1)
            };
            
            DrawCard_FriendDraw_View.instance.SetCardTexture(cardList[a].card, Game.runtimeData.lastLuckyDrawCards[a].rare);
        }
    }

    /// <summary>
    /// Fan angles use integer division: with 5 cards and maxDrawCard 5, the indices give 40, 25,
    /// 10, -5 and -20 degrees. Negative angles become 355 and 340, and those cards start at 359.99,
    /// so the lerp on 0–360 Euler angles turns them the short way rather than through 180.
    /// </summary>
    public void AddUpdateEvent()
    {
        angleForExpand = new Vector3[cardList.Count];

        for (int a = 0; a < cardList.Count; a++)
        {
            angleForExpand[a] = new Vector3(0, 0, (8 - a * 16 / cardList.Count) * maxDrawCard);

            if (angleForExpand[a].z < 0)
            {
                cardList[a].rotationPrefeb.eulerAngles = new Vector3(0, 0, 359.99f);
                angleForExpand[a] = new Vector3(0, 0, 360 + angleForExpand[a].z);
            }
        }

        // Switches Update to the fan-out branch.
        mode = 3;

        this.animation.Play("ReadyGoToResult");
    }
}
