/*
 * Main inventory grid screen. It builds the icon list for the player's cards, labels each icon to
 * suit the current sort, and routes taps to an options popup, the upgrade screen or a
 * box-extension purchase. The sort choice is stored as ints in Game.runtimeData and read back
 * through _sortType and _prevSortType, which fall back to the first allowed sort. A special
 * CANUPGRADE sort turns the screen into an upgrade-base picker. RightPressed enters it,
 * CreateDataCardList hides the side and sort buttons, taps go straight to INVENTORY_UPGRADE, and
 * BackPressed restores the previous sort. The scroll position is kept in a static field, so every
 * instance shares it until ResetStoredPosition clears it.
 */
using System.Collections.Generic;

public class Inventory_Inventory_View : Inventory_BaseGrid_View
{
    /// <summary>
    /// Static, so every instance of this view shares one scroll position and it outlives any single
    /// instance.
    /// </summary>
    private static float _storedPosition = 0;

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    /// <summary>
    /// Puts the shared scroll position back to 0; being static, it can be called without an
    /// instance of the view.
    /// </summary>
    public static void ResetStoredPosition()
    {
        _storedPosition = 0;
    }


    /// <summary>
    /// Sorts this view accepts. Index 0 is the fallback whenever a stored sort value is not in this
    /// list.
    /// </summary>
    List<SortType> _availableSortType;
    /// <summary>
    /// Current sort, stored as an int in runtime data so it outlasts this view. A stored value that
    /// is not in _availableSortType, such as RACE, reads back as _availableSortType[0], which is
    /// RARITY.
    /// </summary>
    SortType _sortType
    {
        get
        {
            var sortType = (SortType)Game.runtimeData.currentSortingType.inventory;
            return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
        }
        set
        {
            // CANUPGRADE is never saved as the previous sort, so after entering upgrade-pick mode
            // _prevSortType still holds the sort that BackPressed returns to.
            if (value != SortType.CANUPGRADE)
            {
                _prevSortType = value;
            }
            Game.runtimeData.currentSortingType.inventory = (int)value;
        }
    }
    /// <summary>
    /// Sort to restore when leaving upgrade-pick mode. It uses the same int storage and the same
    /// RARITY fallback as _sortType.
    /// </summary>
    SortType _prevSortType
    {
        get
        {
            var sortType = (SortType)Game.runtimeData.currentSortingType.inventory_previous;
            return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
        }
        set
        {
            Game.runtimeData.currentSortingType.inventory_previous = (int)value;
        }
    }

    public Inventory_Inventory_View() : base()
    {
        // Order matters because the first entry, RARITY, is the fallback sort. RACE is absent, so
        // a stored RACE value is read back as RARITY.
        this._availableSortType = new List<SortType>{ SortType.RARITY, SortType.NEW_GET, SortType.FAVOUR, SortType.ATTRIBUTE, SortType.HP, SortType.ATTACK, SortType.RECOVER, SortType.CANUPGRADE, SortType.CANEVOLVE };
    }

    protected override bool _ShowFilter()
    {
        return true;
    }

    /// <summary>
    /// Base setup runs first, then this screen's title, side-button labels and scroll rectangle are
    /// set.
    /// </summary>
    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        _titleName    = Locale.t("MENU_2");
        _leftBtnName  = Locale.t("MENU_17");
        _rightBtnName = Locale.t("MENU_19");
        _scrollAreaRect = new UnityEngine.Rect(15, 260, 625, 490);
    }

    public override void LeftPressed()
    {
        ViewController.SwitchView(ViewIndex.INVENTORY_SELL);
    }

    public override void RightPressed()
    {
        // Switches the screen into upgrade-pick mode before going to the tab list. The setter
        // leaves _prevSortType untouched so BackPressed can restore it.
        _sortType = SortType.CANUPGRADE;
        ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST);
    }

    /// <summary>
    /// Rebuilds the grid for the current sort. It sorts the inventory and wraps each filtered card
    /// in an icon. Then, only for a plain unfiltered list, it pads the list with empty slots and an
    /// ADD tile.
    /// </summary>
    public override List<DataCardIcon> CreateDataCardList()
    {
        // Upgrade-pick mode hides both side buttons and the sort button and shows its own title.
        // The else branch puts them back for every other sort.
        if (_sortType == SortType.CANUPGRADE)
        {
            menuBtn_R.SetActive(false);
            menuBtn_L.SetActive(false);
            titleBar.mainTitle.Text = Locale.t("LABEL_TC_106");
            titleBar.mainTitle.Commit();
            titleBar.button.gameObject.SetActive(false);
        }
        else
        {
            menuBtn_R.SetActive(true);
            menuBtn_L.SetActive(true);
            titleBar.mainTitle.Text = Locale.t("MENU_2");
            titleBar.mainTitle.Commit();
            titleBar.button.gameObject.SetActive(true);
        }

        List<DataCardIcon> dataCardList = new List<DataCardIcon>();
        // The button label is set to the sort that is about to be applied.
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        Game.SortInventory(_sortType);
        var FilteredCards = Game.GetFilteredInventory();
        foreach (var card in FilteredCards)
        {
            dataCardList.Add(new DataCardIcon(card));
        }
        // Empty slots and the ADD tile appear only in the full, unfiltered list, never while
        // showing evolve or upgrade candidates.
        if (
            _sortType != SortType.CANEVOLVE &&
            _sortType != SortType.CANUPGRADE &&
            !InventoryFilter.IsFiltering()
        )
        {
            // One NONE placeholder is added per free slot. With maxCapacity 100 and
            // currentCapacity 92 the loop adds 8. If currentCapacity reaches or passes
            // maxCapacity, it adds none.
            for (int i = 0; i < Game.runtimeData.user.inventory.maxCapacity - Game.runtimeData.user.inventory.currentCapacity; i ++)
            {
                dataCardList.Add(new DataCardIcon(DataCardIcon.Type.NONE));
            }

            // The ADD tile is offered only while the box can still grow and outside tutorial mode.
            // _ExtendBox repeats the capacity check when the tile is tapped.
            if (
                Game.runtimeData.user.inventory.maxCapacity < Core.Config.MAX_INVENTORY_CAPACITY &&
                !Game.tutorialMode
            )
            {
                dataCardList.Add(new DataCardIcon(DataCardIcon.Type.ADD));
            }
        }
        return dataCardList;
    }

    /// <summary>
    /// Only card icons are touched. Each gets a bottom label matching the sort, a helper or in-deck
    /// mark, dimming in the evolve sort when it is not ready, and a race display when a race sort
    /// or filter is active.
    /// </summary>
    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        if (data.type == DataCardIcon.Type.INVENTORY_CARD)
        {
            prefab.addOn.BotText_TC.gameObject.SetActive(true);
            // Sorts not listed here make no SetBotText call, so only the bottom text's activation
            // happens for them.
            switch (_sortType)
            {
            case SortType.NEW_GET:
            case SortType.ATTRIBUTE:
            case SortType.FAVOUR:
            case SortType.CANUPGRADE:
            case SortType.CANEVOLVE:
            case SortType.RACE:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
                break;
            case SortType.HP:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.HP);
                break;
            case SortType.ATTACK:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.ATTACK);
                break;
            case SortType.RECOVER:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.RECOVER);
                break;
            case SortType.RARITY:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.RARITY);
                break;

            }
            // Helper takes precedence over in-deck, so a card that is both shows only the helper
            // label. The last branch hides the label explicitly.
            if (data.card.isHelper)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_150"), new UnityEngine.Color(1f, 1f, 0f, 1f));
            } 
            else if (data.card.inDeck) 
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new UnityEngine.Color(1f, 1f, 0f, 1f));
            } 
            else 
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
            }

            // In the evolve sort, cards not ready for evolution are drawn transparent. Other sorts
            // make no Transparent call here.
            if (_sortType == SortType.CANEVOLVE)
            {
                if (!data.card.readyForEvolution)
                {
                    prefab.Transparent(true);
                }
                else
                {
                    prefab.Transparent(false);
                }
            }
            if (_sortType == SortType.RACE || InventoryFilter.IsFilteringRace())
            {
                prefab.ShowRace(true);
            }


        }
    }

    /// <summary>
    /// A card tap plays a click sound, then opens the options popup or, in upgrade-pick mode, picks
    /// the card as upgrade target. In that mode a card not ready for upgrade gets only the sound.
    /// ADD starts box extension, and NONE placeholders do nothing.
    /// </summary>
    public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        switch (data.type)
        {
        case DataCardIcon.Type.INVENTORY_CARD:
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            if (_sortType != SortType.CANUPGRADE)
            {
                PopUpOverlay(data.card, prefab);
            }
            else if (data.card.readyForUpgrade)
            {
                // The target is stored in runtime data and earlier upgrade children are reset
                // before the upgrade view opens, just as in PopUpOverlay's Upgrade entry.
                Game.runtimeData.monsterUpgradeTarget = data.card;
                Game.ResetMonsterUpgradeChildren();
                ViewController.SwitchView(ViewIndex.INVENTORY_UPGRADE);
            }
            break;
        case DataCardIcon.Type.ADD:
            _ExtendBox();
            break;
        }
    }

    /// <summary>
    /// Buys more box capacity. At the limit it only shows a maximum-reached dialog. Otherwise a
    /// confirmation dialog yields extendNum, and inside a view switch the code requests sync data.
    /// With data it calls Game.ExtendBox: success plays the inventory cutscene and returns to this
    /// view, and failure creates a DiamondRequire that returns here. Without data it shows a
    /// not-authorized dialog and requests a token refresh.
    /// </summary>
    void _ExtendBox()
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        if (Game.runtimeData.user.inventory.maxCapacity < Core.Config.MAX_INVENTORY_CAPACITY)
        {
            PresetDialog.Create.Shop_Extend_Box_Confrim(MenuIcon.Create(MenuIcon.IconType.EXTEND_BOX, null).gameObject,
                (int extendNum) =>
                {
                    ViewController.SwitchView(() =>
                    {
                        UnityEngine.Debug.Log("[Inventory_Inventory_View] extendNum: " + extendNum);
                        UnityEngine.Debug.Log("CUrrent view index is " + viewIdentifier);
                        TencentLoginData loginData = TencentManager.GetInstance().RequestSyncData(null, null, TencentManager.STATE_EXTEND_BOX);
                        if (loginData != null)
                        {
                            Game.ExtendBox(
                                () =>
                                {
                                    CutsceneAnimationController.CreateInventory(() =>
                                    {
                                        ViewController.SwitchView(viewIdentifier);
                                    });
                                    // waiting is reset right after the cutscene is started, not
                                    // inside its completion callback.
                                    ViewController.waiting = false;
                                },
                                () =>
                                {
                                    new DiamondRequire(() =>
                                    {
                                        ViewController.SwitchView(viewIdentifier);

                                    }, false);
                                }
                                , extendNum, true, loginData
                            );
                        }
                        else
                        {
                            PresetDialog.Create.TencentNotAuthorize(viewIdentifier);
                            UnityEngine.Debug.Log("[Inventory_Inventory_View] Extend box return login data is null: ");
                            // With no login data, the amount, the return view and the success
                            // steps are stored on static fields of the manager before the token
                            // refresh is requested.
                            TencentManager.outsideNum = extendNum;
                            TencentManager.viewIdentifier = viewIdentifier;
                            TencentManager.successAction = () =>
                            {
                                CutsceneAnimationController.CreateInventory(() =>
                                {
                                    ViewController.SwitchView(viewIdentifier);
                                });
                                ViewController.waiting = false;
                            };
                            TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_EXTEND_BOX);
                        }
                    });

                }).Show();
        }
        else
        {
            // The callback is empty, so the dialog only informs the player.
            PresetDialog.Create.Shop_Extend_Maximum(() => { }).Show();
        }
    }

    /// <summary>
    /// Leaving upgrade-pick mode restores the remembered sort and returns to the tab list;
    /// otherwise back goes to the world map. In both cases the base handler runs after the switch
    /// is requested.
    /// </summary>
    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        if (_sortType == SortType.CANUPGRADE)
        {
            _sortType = _prevSortType;
            ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST);
        }
        else
        {
            ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
        }
        base.BackPressed();
    }

    /// <summary>
    /// Builds the options popup for one card. Detail is always offered, Upgrade only if
    /// readyForUpgrade, and Evolve only if availableForEvolve. Exactly one of Add or Remove
    /// Bookmark appears, and it flips the card's flag and refreshes the list immediately.
    /// </summary>
    public void PopUpOverlay(Card card, GridViewDataCardIcon prefab)
    {
        List<CardOptions_View.Option> arr = new List<CardOptions_View.Option>();
        // Detail
        arr.Add(new CardOptions_View.Option(Locale.t("MENU_40"), () => { CardViewController.PopUp(card, CardOptions_View.cardIcon, () => {}); }, false));
        if (card.readyForUpgrade)
        {
            // Upgrade
            arr.Add(new CardOptions_View.Option(Locale.t("MENU_19"),
                () =>
                {
                    Game.runtimeData.monsterUpgradeTarget = card;
                    Game.ResetMonsterUpgradeChildren();
                    ViewController.SwitchView(ViewIndex.INVENTORY_UPGRADE);
                }, true
            ));
        }
        if (card.availableForEvolve)
        {
            // Ultimate-evolvable cards get a different label key, but both labels lead to the same
            // evolve view.
            string storyTitle = card.isUltimateEvolvable ? "MENU_123" : "MENU_15";
            // Evolve
            arr.Add(new CardOptions_View.Option(Locale.t(storyTitle),
                () =>
                {
                    Game.runtimeData.monsterEvolveTarget = card;
                    Game.ResetMonsterUpgradeChildren();
                    ViewController.SwitchView(ViewIndex.INVENTORY_EVOLVE);
                }, true
            ));
        }

        if (!card.bookmark)
        {
            // Add Bookmark
            arr.Add(new CardOptions_View.Option(Locale.t("LABEL_26"),
                () =>
                {
                    card.bookmark = true;
                    _RefreshList();
                }, true
            ));
        }
        else
        {
            // Remove Bookmark
            arr.Add(new CardOptions_View.Option(Locale.t("LABEL_102"),
                () =>
                {
                    card.bookmark = false;
                    _RefreshList();
                }, true
            ));
        }

        CardOptions_View.Prompt(null, card, arr);
    }

    // The sell view's last step: confirm, sell, then back to the view that sold
    public static void _SellCard(List<Card> cards, ViewIndex viewIdentifier)
    {
        // Static, so it needs no instance of this view. OK sends the player's openId when login
        // data exists and an empty string otherwise. Cancel passes a null action.
        DialogBuilder db = new DialogBuilder();
        db.SetTitle(Locale.t("DIALOG_9"));
        cards.ForEach((Card card) =>
        {
            var icon = CardIcon.Create(card);
            // Icons in the confirmation dialog are disabled, so they only display the cards being
            // sold.
            icon.enable = false;
            db.AddSubView(icon.gameObject);
        });
        db.AddButton(Locale.t("LABEL_OK"), () =>
        {
            string get_tc_user_id = string.Empty;
            TencentLoginData loginData = TencentManager.GetInstance().TC_GetLoginData();
            if (loginData != null) 
            {
                get_tc_user_id = loginData.openId;
            }
            ViewController.SwitchView(() =>
                {
                    Game.SellCards(cards.ToArray(), () =>
                    {
                        AudioController.sfx.Play(TOS.SfxId.SOLD);
                        ViewController.SwitchView(viewIdentifier);
                    }, get_tc_user_id);
                });
        });
        db.AddButton(Locale.t("LABEL_CANCEL"), null);
        db.Show();
    }

    protected override List<SortingOptions.Option> _CreateSortingOptions()
    {
        // Eight sort entries in a fixed order. CANUPGRADE is not among them, since RightPressed is
        // how that mode is entered.
        List<SortingOptions.Option> options = new List<SortingOptions.Option>();
        options.Add(
            new SortingOptions.Option(
                Common.GetSortingTypeName(SortType.RARITY),
                () => _ChangeSorting(SortType.RARITY)
            )
        );
        options.Add(
            new SortingOptions.Option(
                Common.GetSortingTypeName(SortType.NEW_GET),
                () => _ChangeSorting(SortType.NEW_GET)
            )
        );
        options.Add(
            new SortingOptions.Option(
                Common.GetSortingTypeName(SortType.FAVOUR),
                () => _ChangeSorting(SortType.FAVOUR)
            )
        );
        options.Add(
            new SortingOptions.Option(
                Common.GetSortingTypeName(SortType.ATTRIBUTE),
                () => _ChangeSorting(SortType.ATTRIBUTE)
            )
        );
        options.Add(
            new SortingOptions.Option(
                Common.GetSortingTypeName(SortType.HP),
                () => _ChangeSorting(SortType.HP)
            )
        );
        options.Add(
            new SortingOptions.Option(
                Common.GetSortingTypeName(SortType.ATTACK),
                () => _ChangeSorting(SortType.ATTACK)
            )
        );
        options.Add(
            new SortingOptions.Option(
                Common.GetSortingTypeName(SortType.RECOVER),
                () => _ChangeSorting(SortType.RECOVER),
                30
            )
        );
        options.Add(
            new SortingOptions.Option(
                Common.GetSortingTypeName(SortType.CANEVOLVE),
                () => 
                {
                    // The grid jumps to the top before switching to the evolve sort. The other
                    // options keep the current scroll position.
                    gridPrefab.ForceTop();
                    _ChangeSorting(SortType.CANEVOLVE);
                }
            )
        );
        return options;
    }

    void _ChangeSorting(SortType sortType)
    {
        // Going through the _sortType setter also updates _prevSortType, because none of these
        // options is CANUPGRADE.
        _sortType = sortType;
        _RefreshList();
    }

    public override void WillEnter()
    {
        // Creates the capacity counter under the title bar before base entry runs, for example
        // "92/100" for 92 cards in a 100-slot box, using the values at entry time.
        UnityEngine.GameObject instance = UnityEngine.Object.Instantiate(Core.globalPrefab.MenuTitleBarSize) as UnityEngine.GameObject;
        instance.transform.parent = titleBar.transform;
        instance.transform.localPosition = new UnityEngine.Vector3(-250, -85, -30);
        _titleSize = instance.GetComponent<MenuTitleBarSize>();
        _titleSize.Setup(Game.runtimeData.user.inventory.currentCapacity + "/" + Game.runtimeData.user.inventory.maxCapacity, "box");

        base.WillEnter();
    }

    public override float OnEnter()
    {
        // Refreshes the sort button label from the stored sort on every entry.
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        return base.OnEnter();
    }

    public override void OnEnterDidFinish()
    {
        if (Game.tutorialMode)
        {
            SetupTutorial();
        }
        base.OnEnterDidFinish();
    }

    public override void OnExitDidFinish()
    {
        // Side buttons hidden in upgrade-pick mode are force-exited and reactivated after the view
        // exits. The null checks skip a button that is not set.
        if (menuBtn_L != null)
        {
            menuBtn_L.ForceExit();
            menuBtn_L.SetActive(true);
        }
        if (menuBtn_R != null)
        {
            menuBtn_R.ForceExit();
            menuBtn_R.SetActive(true);
        }
        base.OnExitDidFinish();
    }

    /// <summary>
    /// Places the tutorial arrow and input mask for the current step. The first two steps add an
    /// onSwitchingView handler that removes the mask, clears ViewController.waiting and kills the
    /// arrow, then advance the tutorial. PHASE3_EVOLVE only places the mask and arrow.
    /// </summary>
    public override void SetupTutorial()
    {
        UnityEngine.Debug.LogError("TutorialController.currentStep: " + TutorialController.currentStep);
        switch (TutorialController.currentStep)
        {
        case TutorialController.Step.PHASE3_INVENTORY:
            Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new UnityEngine.Vector3(535, -747, -200), Arrow.direction.DOWN);
            Arrow.instance.PlayAnimation();
            Common.CreateGameMenuMask(new UnityEngine.Rect(430, 747, 210, 85));
            this.onSwitchingView += () => { MenuLayer.KillTutorMask(); ViewController.waiting = false; if (Arrow.instance != null) Arrow.instance.Kill(); };
            TutorialController.Continue();
            break;
        
        case TutorialController.Step.PHASE3_SELECT_BASE_MONSTER:
            Owl.Create(false);
            // This step shows a dialog naming the helper card first. The arrow and mask appear
            // only after OK is pressed, which also kills the owl.
            DialogBuilder db = new DialogBuilder();
            db.SetTitle(Locale.t("TUTORIAL_47", "@name", Game.runtimeData.user.helperCard.name));
            db.AddButton(Locale.t("LABEL_OK"), () =>
            {
                Owl.instance.Kill();
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new UnityEngine.Vector3(75, -360, -200), Arrow.direction.UP);
                Arrow.instance.PlayAnimation();
                Common.CreateGameMenuMask(new UnityEngine.Rect(25, 260, 100, 100));
            });
            this.onSwitchingView += () => { if (Arrow.instance != null) Arrow.instance.Kill(); MenuLayer.KillTutorMask(); ViewController.waiting = false; };
            db.Show(true);
            TutorialController.Continue();
            break;

        case TutorialController.Step.PHASE3_EVOLVE:
            Common.CreateGameMenuMask(new UnityEngine.Rect(25, 260, 100, 100));
            Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new UnityEngine.Vector3(75, -360, -200), Arrow.direction.UP);    
            Arrow.instance.PlayAnimation();      
            break;
        }
    }

    public override void WillExit()
    {
        // The arrow is killed on every exit, which also covers the step that adds no
        // onSwitchingView cleanup.
        if (Arrow.instance != null) Arrow.instance.Kill();
        base.WillExit();
    }

}
