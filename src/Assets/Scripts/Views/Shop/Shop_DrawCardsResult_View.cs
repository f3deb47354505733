/*
 * Shows the cards from the last lucky draw face-down as rarity icons and reveals them in order.
 * ShouldEnterScene sets the titles and heading, builds the cards and hooks taps to _Next; a draw
 * of exactly one card skips all this and opens the card-get screen. OnEnterDidFinish arms a
 * one-shot _nextAction, so the first tap starts the _ShowNextCard coroutine, which then chains
 * itself through every card. New cards get a spark and a card-get popup, and known cards get a
 * shine. After the last card the tap area is hidden and the right button leads to
 * afterLuckyDrawView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shop_DrawCardsResult_View : View {
    
    //===================================================================================================
    // PRIVATE VARIABLES
    //===================================================================================================
    private Action _nextAction;                     //each card can call next card
    
    //===================================================================================================
    // PUBLIC VARIABLES
    //===================================================================================================
    //
    //Components
    public Button touchDectection;
    /// <summary>
    /// Resized in _CreateCards to fit one row or two.
    /// </summary>
    public tk2dSlicedSprite cardContainerBackGround_9Sprite;
    public ContainerObject cardsContainer;
    /// <summary>
    /// Parent transform for both icons of every card.
    /// </summary>
    public Transform cardsContainer_T;
    
    /// <summary>
    /// One entry per drawn card, in the order of lastLuckyDrawCards.
    /// </summary>
    private List<CardStore> _cardStores;
    
    public ContainerObject headingContainer;
    public TextContent heading_TC;
    
    //dynamic stuff
    private int showCardCursor;
    
    public Shop_DrawCardsResult_View() {

    }

    public override void Setup(View.ViewData data = null) {
        base.Setup(data);
    }
    
	public override bool ShouldEnterScene() {
        _titleName = Locale.t(Game.runtimeData.isDiamondLuckyDraw ? "LABEL_TC_38" : "MENU_13_1");
        _rightBtnName = Locale.t("LABEL_OK");
        
        headingContainer.ForceOut();
        cardsContainer.ForceOut();
        
        // The heading shows the diamond balance for a diamond draw and the friend-point balance
        // otherwise.
        heading_TC.Text = Game.runtimeData.isDiamondLuckyDraw ? Locale.t("LABEL_TC_39", "@num", Game.runtimeData.user.diamond) : Locale.t("DIALOG_14_1", "@num", Game.runtimeData.user.friendPoint);
        
        if (Game.runtimeData.isRewardResult == true) {
            // The reward flag is cleared as it is read, so only this entry uses the reward title
            // with the heading hidden.
            Game.runtimeData.isRewardResult = false;
            _titleName = Locale.t("LABEL_178");
            headingContainer.SetActive(false);
        }
        
        //IF ONLY ONE CARD IS REWARDED => NO NEED TO SHOW ANYTHING, GO TO CARD GET DIRECTLY
        if (Game.runtimeData.lastLuckyDrawCards.Count == 1) {
            // The container is destroyed and set to null, so OnExit sees null and returns 0.
            // Returning false keeps this view from being entered.
            Destroy(cardsContainer.gameObject);
            cardsContainer = null;
            ViewController.SwitchView(delegate {
                ViewController.waiting = false;
                CardViewController.CardGet(Game.runtimeData.lastLuckyDrawCards[0], delegate {
                    ViewController.SwitchView(Game.runtimeData.afterLuckyDrawView);
                }, false);
            });
            return false;
        }
        
        MenuLayer.EnableMenuBackground();
        
        _CreateCards();
        
        // Taps only act once OnEnterDidFinish has set _nextAction. That delegate clears itself on
        // its first run, so later taps do nothing and the coroutine drives the rest.
        touchDectection.onTap += _Next;
        
        return base.ShouldEnterScene();
    }
    
    //===================================================================================
    // Core Function
    //===================================================================================
    private void _Next () {
        if (_nextAction != null) {
            _nextAction();
        }
    }

    //===================================================================================================
    // VIEW'S DELEGATE METHODS
    //===================================================================================================
    public override float OnEnter ()
    {
        AudioController.bgm.FadeIn();
        titleBar.OnEnter();
        backBtn.OnEnter();
        headingContainer.OnEnter();
        // The cards container's enter value is what this view returns.
        return cardsContainer.OnEnter(0.025f);
    }

    public override float OnExit ()
    {
        //this is called twice for unknown reason, skip the second call
        if (cardsContainer == null) {
            return 0;
        }
        base.OnExit();

        headingContainer.OnExit();
        return cardsContainer.OnExit(0.025f);
    }
    
    public override void OnEnterDidFinish() {
        base.OnEnterDidFinish();

        showCardCursor = 0;
        _nextAction = delegate
        {
            _nextAction = null;
            StartCoroutine(_ShowNextCard());
        };
    }
    
	//===================================================================================================
    // COROUTINE
    //===================================================================================================
    private IEnumerator _ShowNextCard() {
        
        //single case
        if (showCardCursor < _cardStores.Count) {
            CardStore cardStore = _cardStores[showCardCursor];
            showCardCursor++;
            
            //if new card, play flash and wait
            if (cardStore.isNew) {
                // The index is already advanced before any wait, so a card is never revealed
                // twice.
                yield return new WaitForSeconds(.25f);// If remove this line, then it can not match with borrow new card
                // The next card starts only from the card-get callback, after the face-down icon
                // is swapped for the card icon.
                cardStore.menuIcon.playSparkAnimation(delegate {
                    AudioController.bgm.FadeOut();
                    //popup new card with message
                    Game.runtimeData.isNewCard = true;
                    CardViewController.CardGet(cardStore.card, cardStore.cardIcon, delegate {
                        cardStore.menuIcon.gameObject.SetActive(false);
                        cardStore.cardIcon.gameObject.SetActive(true);
                        StartCoroutine(_ShowNextCard());
                    }, false);
                });
            }
            //else play card change animation and flash
            else {
                // A known card is swapped and shined at once. Then the sound plays, and after the
                // wait the next card follows.
                cardStore.menuIcon.gameObject.SetActive(false);
                cardStore.cardIcon.gameObject.SetActive(true);
                cardStore.cardIcon.PlayAnimationShinningFast();
                AudioController.sfx.Play(TOS.SfxId.CARD_CHANGE);
                yield return new WaitForSeconds(0.5f);// Add this line to adjust the glow speed
                StartCoroutine(_ShowNextCard());
            }
        }
        //end result
        else {
            // All cards are shown, so taps are no longer caught and the right button takes over.
            touchDectection.gameObject.SetActive(false);

            setUpRightBtn();
        }
    }

    public void setUpRightBtn(){
        menuBtn_R.OnEnter(0);
        // Assigning with = replaces any earlier tap handlers on the right button.
        menuBtn_R.onTap = delegate{
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            ViewController.SwitchView(Game.runtimeData.afterLuckyDrawView);
        };
    }
    
    //OVERRIDE
    public override void BackPressed () {
        Watchdog.Log("Shop_DrawCardResult_View::backPressed");
        base.BackPressed();
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        
        // Back leads to the same after-draw view as the right button.
        ViewController.SwitchView(Game.runtimeData.afterLuckyDrawView);
    }
    
    private void _CreateCards() {
        _cardStores = new List<CardStore>();
        //draw cards - max per row = 5
        Vector3 position = new Vector3(30f, -30f, -10f);
        foreach (Card card in Game.runtimeData.lastLuckyDrawCards) {
            // isNew is checked before the id is added. If one monster appears twice in a draw, the
            // first copy is new and the second is not.
            bool isNew = !Game.runtimeData.storedCollectedMonstersId.Contains(card.monsterId);
            Game.runtimeData.storedCollectedMonstersId.Add(card.monsterId);
            CardStore cardStore = new CardStore(card, isNew);
            _cardStores.Add(cardStore);
            
            //attach
            cardStore.menuIcon.transform.parent = cardsContainer_T;
            cardStore.menuIcon.transform.localPosition = position;
            cardStore.menuIcon.transform.localScale = Vector3.one;
            
            cardStore.cardIcon.transform.parent = cardsContainer_T;
            cardStore.cardIcon.transform.localPosition = position;
            cardStore.cardIcon.transform.localScale = Vector3.one;
            
            //increment position
            //row end? => 5
            if (_cardStores.Count % 5 == 0) {
                position.x = 30f;
                position.y -= 130;
            }
            else {
                position.x += 120f;
            }
        }

        if(_cardStores.Count>5){
            // More than five cards uses the taller two-row background; five or fewer uses the
            // one-row height.
            cardContainerBackGround_9Sprite.dimensions = new Vector2(580,265);
        }else{
            cardContainerBackGround_9Sprite.dimensions = new Vector2(580,145);
        }
    }
    
    /// <summary>
    /// Pairs a face-down rarity icon with the face-up card icon for one drawn card. Both start at
    /// the same spot, and the card icon starts inactive until it is revealed.
    /// </summary>
    public class CardStore {
        public Card card;
        public readonly MenuIcon menuIcon;
        public readonly CardIcon cardIcon;
        public readonly bool isNew;
        
        public CardStore(Card card, bool isNew) {
            this.isNew = isNew;
            this.card = card;
            cardIcon = CardIcon.Create(card);
            // Bronze, silver, gold and platinum map to their own icons; any other rarity uses the
            // normal card icon.
            switch (card.rare) {
            case Monster.RareType.BRONZE: menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_BRONZE); break;
            case Monster.RareType.SILVER: menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_SILVER); break;
            case Monster.RareType.GOLD: menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_GOLD); break;
            case Monster.RareType.PLATINUM: menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_PLATINUM); break;
            default: menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_NORMAL); break;
            }
            
            menuIcon.isNew = isNew;
            menuIcon.transform.localPosition = Vector3.zero;
            cardIcon.transform.localPosition = Vector3.zero;
            cardIcon.gameObject.SetActive(false);
        }
    }
}
