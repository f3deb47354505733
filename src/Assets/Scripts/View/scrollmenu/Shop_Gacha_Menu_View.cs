/*
 * Builds the shop's lucky-draw submenu as a scrolling list with a friend-point draw, a single
 * diamond draw and, unless Game.Config.isGradationTest is set, a ten-draw diamond entry. Diamond
 * entries go through _DrawCard. It either shows a confirmation dialog with a remember checkbox or,
 * while a remembered choice has not expired, goes straight to _DiamondLuckDraw. Friend-point
 * entries go through the option dialog in _FriendPointLuckyDraw to FriendPointLuckyDraw. Both draw
 * paths snapshot the collected monster ids and request sync data. With that data they call
 * Game.LuckyDraw; without it they store their success and cancel handling on the manager's static
 * fields and call TC_RefreshToken. Draw results reach the next view through Game.runtimeData.
 */
using System.Linq;
using UnityEngine;
using TOS;

public class Shop_Gacha_Menu_View : ListView
{
    /// <summary>
    /// Shared by every instance and null-checked at each use, so the view still works when nothing
    /// is assigned. Its camera gets the Default layer bit added on enter and on a single draw, and
    /// removed on exit.
    /// </summary>
    public static ScrollMessage scrollMessage;
    /// <summary>
    /// Static so the list's scroll offset survives leaving and re-entering the view: the list
    /// callback writes it and Setup passes it back to the new list.
    /// </summary>
    private static float _storedPosition = 0;

    /// <summary>
    /// Without this call, the next Setup reopens the list at the last saved scroll offset rather
    /// than at 0.
    /// </summary>
    public static void ResetStoredPosition()
    {
        _storedPosition = 0;
    }

    /// <summary>
    /// Order matters here: base.Setup runs first, then the adapter is filled, and only then is the
    /// list created and given the adapter and the saved offset.
    /// </summary>
    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("MENU_10");

        var adapter = new ListViewAdapter();

        adapter.Add(
            new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_13"), MenuIcon.IconType.LUCKYDRAW_FRIEND, false, Game.runtimeData.user.newLuckyDraw),
            () => _FriendPointLuckyDraw()
        );

        adapter.Add(
            new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_14"), MenuIcon.IconType.TENCENT_LUCKYDRAW, Game.runtimeData.luckyDrawBonus, isDiamond: true),
            () =>
            {
                // Only the single-draw entry sets the Default layer bit again before drawing;
                // OR-ing the bit in leaves every other layer of the mask unchanged.
                if (scrollMessage != null)
                    scrollMessage.scrollCamera.cullingMask |= 1 << (LayerMask.NameToLayer("Default"));
                _DrawCard(1);
            }
        );
        // When isGradationTest is set the ten-draw entry is never added, so the list holds two
        // entries instead of three.
        if (Game.Config.isGradationTest)
        {
        }
        else
        {
            adapter.Add(
                new ScrollMenuOptionWithIcon.Content(Locale.t("LABEL_TC_36"), MenuIcon.IconType.TENCENT_LUCKYDRAW, Game.runtimeData.luckyDrawBonus, isDiamond: true),
                () => _DrawCard(10)
            );
        }

        // Every scroll change is written to the static offset, which is why a later visit reopens
        // at the same place.
        listPrefab = ListPrefab.Create(
            transform,
            (float position) =>
            {
                _storedPosition = position;
            }
        );

        listPrefab.Setup(adapter, Core.globalPrefab.ScrollMenuOptionWithIcon, _storedPosition);
    }

    /// <summary>
    /// Runs the diamond draw inside a view switch. With sync data it calls Game.LuckyDraw with
    /// success and fail callbacks. Without it, the not-authorized dialog is shown, and the quantity
    /// and the same success and cancel handling are stored on the manager before TC_RefreshToken is
    /// called.
    /// </summary>
    private void _DiamondLuckDraw(int quantity = 1)
    {
        ViewController.SwitchView(() =>
        {
            // The snapshot is taken before the draw request, and ToList makes a separate list, so
            // later changes to the collection do not alter it; isNewCard is decided against it.
            Game.runtimeData.storedCollectedMonstersId = Game.runtimeData.user.collectedMonsterIds.ToList();

            TencentLoginData tencentData = TencentManager.GetInstance().RequestSyncData(null, null, TencentManager.STATE_LUCKY_DRAW);
            if (tencentData != null)
            {
                Game.LuckyDraw(
                    "diamond",
                    quantity,
                    // success
                    () =>
                    {
                        if (Game.tutorialMode)
                        {
                            // The tutorial is only moved on from inside the success callback, so a
                            // failed draw leaves the tutorial step where it was.
                            if (TutorialController.currentStep == TutorialController.Step.PHASE4_BEFORE_SERVER)
                            {
                                TutorialController.Continue(2);
                                TutorialController.StepBack();
                            }
                        }
                        // A card counts as new only when the first drawn card's monster id is
                        // missing from the pre-draw snapshot; in a ten-draw, the other nine cards
                        // are not checked here.
                        Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(Game.runtimeData.lastLuckyDrawCards[0].monsterId);
                        Game.runtimeData.afterLuckyDrawView = viewIdentifier;
                        Game.runtimeData.isDiamondLuckyDraw = true;
                        // The cutscene amount scales with quantity: 1 draw gives 10000 and 10
                        // draws give 100000. The result view opens only after the cutscene has
                        // finished.
                        CutsceneAnimationController.CreateLuckyDrawGold(10000 * quantity, () =>
                        {
                            ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW);
                        });
                    },
                    // fail
                    () =>
                    {
                        // On failure the diamond-requirement flow opens, with false as its second
                        // argument, and its callback returns to this view.
                        new DiamondRequire(() =>
                        {
                            ViewController.SwitchView(viewIdentifier);
                        }, false);
                    },
                    true,
                    tencentData
                );
            }
            else
            {
                // The quantity and both handlers are stored before the token refresh is started,
                // and they repeat the direct path's success and failure handling.
                PresetDialog.Create.TencentNotAuthorize(viewIdentifier);
                TencentManager.outsideNum = quantity;
                TencentManager.successAction = () =>
                {
                    if (Game.tutorialMode)
                    {
                        if (TutorialController.currentStep == TutorialController.Step.PHASE4_BEFORE_SERVER)
                        {
                            TutorialController.Continue(2);
                            TutorialController.StepBack();
                        }
                    }
                    Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(Game.runtimeData.lastLuckyDrawCards[0].monsterId);
                    Game.runtimeData.afterLuckyDrawView = viewIdentifier;
                    Game.runtimeData.isDiamondLuckyDraw = true;
                    CutsceneAnimationController.CreateLuckyDrawGold(10000 * quantity, () =>
                    {
                        ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW);
                    });
                };
                TencentManager.cancelAction = () =>
                {
                    new DiamondRequire(() =>
                    {
                        ViewController.SwitchView(viewIdentifier);
                    }, false);
                };
                TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_LUCKY_DRAW);
            }
        });
    }

    /// <summary>
    /// Costs 200 friend points per draw. For example, quantity 3 needs at least 600 points, and
    /// with fewer only an informational dialog with an OK button appears. Unlike the diamond path,
    /// success sets isDiamondLuckyDraw to false and goes straight to the result view, without
    /// setting isNewCard or playing a cutscene.
    /// </summary>
    public void FriendPointLuckyDraw(int quantity)
    {
        if (Game.runtimeData.user.friendPoint < quantity * 200)
        {
            DialogBuilder dialogBuilder = new DialogBuilder();
            dialogBuilder.SetTitle(Locale.t("DIALOG_59"));
            dialogBuilder.AddButton(
                Locale.t("LABEL_OK"),
                null,
                false,
                true
            );
            dialogBuilder.Show();
        }
        else
        {
            ViewController.SwitchView(() =>
            {
                // The collection is snapshotted first, as in _DiamondLuckDraw, before any draw
                // request is made.
                Game.runtimeData.storedCollectedMonstersId = Game.runtimeData.user.collectedMonsterIds.ToList();
                TencentLoginData tencentData = TencentManager.GetInstance().RequestSyncData(null, null, TencentManager.STATE_FRIEND_LUCKY_DRAW);
                if (tencentData != null)
                {
                    Game.LuckyDraw(
                        "friendpoint",
                        quantity,
                        // success
                        () =>
                        {
                            Game.runtimeData.afterLuckyDrawView = viewIdentifier;
                            Game.runtimeData.isDiamondLuckyDraw = false;
                            ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW);
                        },
                        // fail
                        () =>
                        {
                            // The failure dialog has the same title as the not-enough-points
                            // dialog, but here OK also switches back to this view.
                            DialogBuilder dialogBuilder = new DialogBuilder();
                            dialogBuilder.SetTitle(Locale.t("DIALOG_59"));
                            dialogBuilder.AddButton(
                                Locale.t("LABEL_OK"),
                                () =>
                                {
                                    ViewController.SwitchView(viewIdentifier);
                                },
                                false,
                                true
                            );
                            dialogBuilder.Show();
                        },
                        true,
                        tencentData
                    );
                }
                else
                {
                    PresetDialog.Create.TencentNotAuthorize(viewIdentifier);
                    // Without sync data, quantity and both callbacks are stored on the manager
                    // before the refresh call, matching the direct path's behaviour.
                    TencentManager.outsideNum = quantity;
                    TencentManager.successAction = () =>
                    {
                        Game.runtimeData.afterLuckyDrawView = viewIdentifier;
                        Game.runtimeData.isDiamondLuckyDraw = false;
                        ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW);
                    };
                    TencentManager.cancelAction = () =>
                    {
                        DialogBuilder dialogBuilder = new DialogBuilder();
                        dialogBuilder.SetTitle(Locale.t("DIALOG_59"));
                        dialogBuilder.AddButton(
                            Locale.t("LABEL_OK"),
                            () =>
                            {
                                ViewController.SwitchView(viewIdentifier);
                            },
                            false,
                            true
                        );
                        dialogBuilder.Show();
                    };
                    TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_FRIEND_LUCKY_DRAW);
                }
            });
        }
    }

    /// <summary>
    /// The shared message object runs its own enter handling first; the base view's return value is
    /// passed through unchanged.
    /// </summary>
    public override float OnEnter()
    {
        if (scrollMessage != null)
            scrollMessage.OnEnter();
        return base.OnEnter();
    }

    /// <summary>
    /// A full inventory blocks entry: the inventory dialog is shown and false is returned, and that
    /// dialog's callback leads to the shop menu instead.
    /// </summary>
    public override bool ShouldEnterScene()
    {
        if (Game.runtimeData.user.inventory.isFull)
        {
            new InventoryRequire(() =>
            {
                ViewController.SwitchView(ViewIndex.SHOP_MENU);
            });
            return false;
        }
        return base.ShouldEnterScene();
    }

    /// <summary>
    /// Tutorial setup runs before base.OnEnterDidFinish, and the message camera gets the Default
    /// layer bit OR-ed into its culling mask.
    /// </summary>
    public override void OnEnterDidFinish()
    {
        if (Game.tutorialMode)
        {
            SetupTutorial();
        }
        if (scrollMessage != null)
            scrollMessage.scrollCamera.cullingMask |= 1 << (LayerMask.NameToLayer("Default"));

        base.OnEnterDidFinish();
    }

    /// <summary>
    /// Reverses the enter step: AND with the inverted bit clears only the Default layer and leaves
    /// every other layer in the mask set.
    /// </summary>
    public override float OnExit()
    {
        if (scrollMessage != null)
        {
            scrollMessage.OnExit();
            scrollMessage.scrollCamera.cullingMask &= ~(1 << (LayerMask.NameToLayer("Default")));
        }
        return base.OnExit();
    }

    private void _CalculateMessageCamera()
    {
        var camaraRect = new Rect(scrollMessage.scrollCamera.rect);
        float worldHeight = Screen.height * MenuLayer.getCamera().rect.height;
        float tmpOffsetY = Mathf.Abs((Screen.height - worldHeight) / 2);
        camaraRect.y = (tmpOffsetY + worldHeight * (340f - (scrollMessage.sprite.dimensions.y / 2f)) / 960f) / Screen.height;
        scrollMessage.scrollCamera.rect = camaraRect;
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        // Back always returns to the shop menu, never to an earlier view.
        ViewController.SwitchView(ViewIndex.SHOP_MENU);
    }

    /// <summary>
    /// Tapping only plays the click sound and starts the temporary button-disable coroutine on the
    /// tapped option.
    /// </summary>
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        StartCoroutine(PresetDialog.tempDisableButton(listOption));
    }

    /// <summary>
    /// Only PHASE4_LUCKYDRAW_MENU does anything; every other step leaves the view untouched. The
    /// onSwitchingView handler removes the mask and arrow and clears ViewController.waiting when
    /// the view changes, and Continue moves the tutorial on as soon as the arrow is shown.
    /// </summary>
    public override void SetupTutorial()
    {
        TutorialController.Step currentStep = TutorialController.currentStep;
        switch (currentStep)
        {
            case TutorialController.Step.PHASE4_LUCKYDRAW_MENU:
                {
                    Common.CreateGameMenuMask(new Rect(0, 355, 595, 100), true, 0.8f);

                    onSwitchingView += () =>
                    {
                        MenuLayer.KillTutorMask();
                        ViewController.waiting = false;
                        if (Arrow.instance != null)
                            Arrow.instance.Kill();
                    };

                    // The arrow is placed relative to the dialog layer's position and points up.
                    // It is kept in Arrow.instance so that other handlers can kill it.
                    Arrow.instance = Arrow.Create(
                        MenuLayer.dialogLayer_T.position + new Vector3(297.5f, -455f, -200),
                        Arrow.direction.UP
                    );
                    Arrow.instance.PlayAnimation();
                    TutorialController.Continue();
                    break;
                }
        }
    }

    /// <summary>
    /// Computes how many draws the user can afford at 200 points each, capped at 10. For example,
    /// 1350 points gives 6, 2500 gives 12 clamped to 10, and 150 gives 0. Zero shows the not-enough
    /// dialog, gradation test mode offers a plain single-draw confirmation, and otherwise the user
    /// picks one draw or drawCount draws.
    /// </summary>
    public void _FriendPointLuckyDraw()
    {
        int luckyDrawPrice = 200;
        int drawCount = Mathf.Clamp(Mathf.FloorToInt(Game.runtimeData.user.friendPoint / luckyDrawPrice), 0, 10);
        if (drawCount == 0)
        {
            DialogBuilder dialogBuilder = new DialogBuilder();
            dialogBuilder.SetTitle(Locale.t("DIALOG_59"));
            dialogBuilder.AddSubView(MenuIcon.Create(MenuIcon.IconType.LUCKYDRAW_FRIEND).gameObject);
            dialogBuilder.AddButton(
                Locale.t("LABEL_OK"),
                null,
                false,
                true
            );
            dialogBuilder.Show();
        }
        else if (Game.Config.isGradationTest)
        {
            DialogBuilder dialogBuilder = new DialogBuilder();
            dialogBuilder.SetTitle(Locale.t("DIALOG_8"));
            dialogBuilder.AddSubView(MenuIcon.Create(MenuIcon.IconType.LUCKYDRAW_FRIEND).gameObject);
            dialogBuilder.SetMessage(Locale.t("DIALOG_14", "@num", Game.runtimeData.user.friendPoint.ToString()));
            dialogBuilder.AddButton(
                Locale.t("LABEL_OK"),
                () =>
                {
                    FriendPointLuckyDraw(1);
                }, false, true
            );
            dialogBuilder.AddButton(
                Locale.t("LABEL_CANCEL" ),
                null,
                false,
                true
            );
            dialogBuilder.Show();
        }
else
{
            // Two instances of the same prefab are loaded, one per choice. The single option
            // starts selected, which matches the default branch of the OK handler.
            LuckyDrawFriendOption optionSingle = ResourcesManager.PrefabLoader.Load<LuckyDrawFriendOption>(ResourcesManager.PrefabLoader.ID.LuckyDrawFriendOption_Prefab);
            LuckyDrawFriendOption optionMulti = ResourcesManager.PrefabLoader.Load<LuckyDrawFriendOption>(ResourcesManager.PrefabLoader.ID.LuckyDrawFriendOption_Prefab);

            // The remaining-points text subtracts the cost. With 1350 points it shows 1150 after
            // one draw and, with drawCount 6, 150 after six draws.
            optionSingle.Init(
                MenuIcon.IconType.LUCKYDRAW_FRIEND_SINGLE,
                Locale.t("DIALOG_336", "@num", 1.ToString()),
                Locale.t("DIALOG_337", "@num1", 1.ToString(), "@num2", (1*luckyDrawPrice).ToString(), "@num3", (Game.runtimeData.user.friendPoint - luckyDrawPrice).ToString())
            );
            optionSingle.selected = true;
            optionMulti.Init(
                MenuIcon.IconType.LUCKYDRAW_FRIEND_MUILT,
                Locale.t("DIALOG_336_1", "@num", drawCount.ToString()),
                Locale.t("DIALOG_337_1", "@num1", drawCount.ToString(), "@num2", (drawCount*luckyDrawPrice).ToString(), "@num3", (Game.runtimeData.user.friendPoint - luckyDrawPrice*drawCount).ToString())
            );

            DialogBuilder dialogBuilder = new DialogBuilder();
            dialogBuilder.AddLinearSubView_V(optionSingle.gameObject, () =>
            {
                optionSingle.selected = true;
                optionMulti.selected = false;
            });
            // With exactly one affordable draw the multi option is never added, so only the single
            // option can be picked.
            if (drawCount > 1)
                dialogBuilder.AddLinearSubView_V(optionMulti.gameObject, () =>
                {
                    optionSingle.selected = false;
                    optionMulti.selected = true;
                });
            dialogBuilder.SetTitle(Locale.t("DIALOG_14", "@num", Game.runtimeData.user.friendPoint.ToString()));
            dialogBuilder.AddButton(
                Locale.t("LABEL_OK"),
                () =>
                {
                    // Index 1 is the second linear sub-view, the multi option. Any other index
                    // falls back to a single draw.
                    switch (Game.runtimeData.dialogLinearSubViewIndex)
                    {
                        default:
                            FriendPointLuckyDraw(1);
                            break;
                        case 1:
                            FriendPointLuckyDraw(drawCount);
                            break;
                    }
                }, false, true
            );
            dialogBuilder.AddButton(
                Locale.t("LABEL_CANCEL"),
                null,
                false,
                true
            );
            dialogBuilder.Show();
        }
    }

    /// <summary>
    /// Skips the dialog when the remembered choice for this quantity is on and its expiry stamp
    /// still lies ahead of the current stamp. Quantity 1 uses the single-draw pair of config
    /// values; anything above 1 uses the ten-draw pair. In every other case a confirmation dialog
    /// with a checkbox is built, and the draw only starts after OK.
    /// </summary>
    private void _DrawCard(int quantity = 1)
    {
        if ((Game.Config.drawCardDialogCheckState == true && quantity == 1 && Game.Config.drawCardDialogTimeStamp > Common.getTimeStamp()) ||
            (Game.Config.drawCard10DialogCheckState == true && quantity > 1 && Game.Config.drawCard10DialogTimeStamp > Common.getTimeStamp()))
        {
            _DiamondLuckDraw(quantity);
        }
        else
        {
            DialogBuilder db = new DialogBuilder();

            if (quantity > 1)
            {
                // Title numbers scale with quantity: for 10 draws @num1 is 300 and @num2 is the
                // formatted 100000. The multi-draw title also gets an extra text appended and an
                // icon.
                db.SetTitle(Locale.t("LABEL_TC_13", "@num1" , 30*quantity, "@num2", Common.number(10000 * quantity), "@num3", quantity) + Locale.t("LABEL_TC_56"));
                db.AddSubView(MenuIcon.Create(MenuIcon.IconType.TENCENT_LUCKYDRAW).gameObject);
            }
            else
            {
                db.SetTitle(Locale.t("LABEL_TC_13", "@num1", 30 * quantity, "@num2", Common.number(10000 * quantity), "@num3", quantity));
            }

            Checkbox checkbox = ResourcesManager.PrefabLoader.Load<Checkbox>(ResourcesManager.PrefabLoader.ID.Checkbox_Prefab);
            checkbox.Setup(Locale.t("LABEL_TC_14"));

            if (quantity > 1)
            {
                Game.Config.drawCard10DialogCheckState = true; //要跟Checkbox狀態一致，免得點擊一次會變回false
                checkbox.SetStatus(Game.Config.drawCard10DialogCheckState);
                // Each tap flips the stored config flag and then redraws the checkbox from it, so
                // the flag and the box stay in step.
                checkbox.checkbox_Btn.onTap = () =>
                {
                    Game.Config.drawCard10DialogCheckState = !Game.Config.drawCard10DialogCheckState;
                    checkbox.SetStatus(Game.Config.drawCard10DialogCheckState);
                };
            }
            else
            {
                Game.Config.drawCardDialogCheckState = true; //要跟Checkbox狀態一致，免得點擊一次會變回false
                checkbox.SetStatus(Game.Config.drawCardDialogCheckState);
                checkbox.checkbox_Btn.onTap = () =>
                {
                    Game.Config.drawCardDialogCheckState = !Game.Config.drawCardDialogCheckState;
                    checkbox.SetStatus(Game.Config.drawCardDialogCheckState);
                };
            }

            db.AddLinearSubView_V(checkbox.gameObject, () =>
            {
            });

            db.AddButton(
                Locale.t("LABEL_OK"),
                () =>
                {
                    if (!Game.tutorialMode)
                    {
                        db.AddButton(
                            Locale.t("LABEL_CANCEL"),
                            null,
                            false,
                            true
                        );
                    }
                    else
                    {
                        if (Arrow.instance != null)
                            Arrow.instance.Kill();
                    }

                    // The draw starts before the expiry stamp is written, so the stamp only
                    // affects later taps.
                    _DiamondLuckDraw(quantity);

                    // If either remember flag is on, the stamp for this quantity becomes now plus
                    // 86400 seconds. For example, a current stamp of 1000 becomes 87400, and until
                    // then the check at the top bypasses this dialog.
                    if (Game.Config.drawCardDialogCheckState == true || Game.Config.drawCard10DialogCheckState == true)
                    {
                        int dailyDefalutTimeStamp = 24 * 60 * 60; //24小時
                        int timeStamp = Common.getTimeStamp() + dailyDefalutTimeStamp;

                        if (quantity > 1)
                        {
                            // 抽10次
                            Game.Config.drawCard10DialogTimeStamp = timeStamp;
                        }
                        else
                        {
                            // 抽1次
                            Game.Config.drawCardDialogTimeStamp = timeStamp;
                        }
                    }
                }, false, true
            );

            // In tutorial mode no cancel button is added and any guiding arrow is killed, so OK is
            // the only way forward.
            if (!Game.tutorialMode)
            {
                db.AddButton(
                    Locale.t("LABEL_CANCEL"),
                    null,
                    false,
                    true
                );
            }
            else
            {
                if (Arrow.instance != null)
                    Arrow.instance.Kill();
            }

            db.Show();
        }
    }
}
