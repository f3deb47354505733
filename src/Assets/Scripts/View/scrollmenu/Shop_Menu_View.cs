/*
 * Shows the shop's top-level list: a diamond store entry, an entry for the lucky-draw submenu and,
 * outside tutorial mode, stamina recovery, inventory extension and friend-slot extension. Each of
 * the last three checks a limit, shows a confirmation dialog and, inside a view switch, asks for
 * sync data. With that data the matching Game call runs with success and fail callbacks. Without
 * it, the not-authorized dialog is shown and the same callbacks are stored on the manager before
 * TC_RefreshToken. Success returns here and plays a cutscene, and failure opens the
 * diamond-requirement flow.
 */
using TOS;
using UnityEngine;

public class Shop_Menu_View : ListView
{
    /// <summary>
    /// Static so the scroll offset is shared across instances and restored by the next Setup, until
    /// ResetStoredPosition sets it back to 0.
    /// </summary>
    private static float _storedPosition = 0;

    public static void ResetStoredPosition()
    {
        _storedPosition = 0;
    }

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("MENU_6");
        var adapter = new ListViewAdapter();

        adapter.Add(
            new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_5"), MenuIcon.IconType.DIAMOND, Game.runtimeData.diamondStoreBonus, isDiamond: true),
            () => ViewController.SwitchView(() =>
            {
                new DiamondRequire(() =>
                {
                    ViewController.SwitchView(viewIdentifier);
                }, true);
            })
        );

        // Goes to the gacha submenu, whose ShouldEnterScene can still refuse entry and send the
        // user back here when the inventory is full.
        adapter.Add(
            new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_10"), MenuIcon.IconType.LUCKYDRAW, Game.runtimeData.luckyDrawBonus, true, Game.runtimeData.user.newLuckyDraw),
            () => ViewController.SwitchView(ViewIndex.SHOP_GACHA_MENU)
        );

        // During tutorial mode only the diamond store and lucky-draw entries are listed.
        if (!Game.tutorialMode)
        {
            adapter.Add(
                new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_8"), MenuIcon.IconType.STAMINA),
                _Stamina_Recovery
            );

            adapter.Add(
                new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_7"), MenuIcon.IconType.EXTEND_BOX),
                _Extend_Box
            );

            adapter.Add(
                new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_11"), MenuIcon.IconType.EXTEND_FRIEND_SLOT),
                _Extend_Friends
            );
        }

        // Each scroll change is saved to the static offset, and the next line hands it back to the
        // new list.
        listPrefab = ListPrefab.Create(
            transform,
            (float position) => _storedPosition = position
        );

        listPrefab.Setup(adapter, Core.globalPrefab.ScrollMenuOptionWithIcon, _storedPosition);
    }

    /// <summary>
    /// Tutorial setup runs before the base handler, as in the gacha menu.
    /// </summary>
    public override void OnEnterDidFinish()
    {
        if (Game.tutorialMode)
        {
            SetupTutorial();
        }
        base.OnEnterDidFinish();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        // Back always leads to the world map view.
        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
    }

    /// <summary>
    /// The tutorial arrow is killed on every exit attempt, because the onSwitchingView handler set
    /// in SetupTutorial removes only the mask.
    /// </summary>
    public override bool ShouldExitScene()
    {
        if (Arrow.instance != null)
            Arrow.instance.Kill();
        return base.ShouldExitScene();
    }

    /// <summary>
    /// Only PHASE4_SHOP is handled. The mask and arrow use the same rect and offset as the gacha
    /// menu tutorial, and Continue moves the tutorial on right after the arrow appears.
    /// </summary>
    public override void SetupTutorial()
    {
        TutorialController.Step currentStep = TutorialController.currentStep;
        switch (currentStep)
        {
            case TutorialController.Step.PHASE4_SHOP:
                {
                    Common.CreateGameMenuMask(new Rect(0, 355, 595, 100), true, 0.8f);

                    onSwitchingView += () =>
                    {
                        MenuLayer.KillTutorMask();
                        ViewController.waiting = false;
                    };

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
    /// Only exact equality with maxStamina counts as full and shows the full-stamina dialog. Any
    /// other value leads to the confirmation, whose callback runs the recovery inside a view
    /// switch.
    /// </summary>
    private void _Stamina_Recovery()
    {
        if (Game.runtimeData.user.currentStamina == Game.runtimeData.user.maxStamina)
        {
            PresetDialog.Create.Shop_Stamina_Full(() =>
            {
            }).Show();
        }
        else
        {
            PresetDialog.Create.Shop_Recovery_Stamina_Confrim(MenuIcon.Create(MenuIcon.IconType.STAMINA).gameObject, () =>
            {
                ViewController.SwitchView(() =>
                    {
                        TencentLoginData tencentData = TencentManager.GetInstance().RequestSyncData(null, null, TencentManager.STATE_RECOVER_STAMINA);
                        if (tencentData != null)
                        {
                            Game.RecoverStamina(
                                // success
                                () =>
                                {
                                    ViewController.SwitchView(viewIdentifier);
                                    CutsceneAnimationController.CreateStamina();
                                },
                                // fail
                                () =>
                                {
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
                            // On this path no count is put on outsideNum, because
                            // Game.RecoverStamina is called without one.
                            PresetDialog.Create.TencentNotAuthorize(viewIdentifier);
                            TencentManager.successAction = () =>
                            {
                                ViewController.SwitchView(viewIdentifier);
                                CutsceneAnimationController.CreateStamina();
                            };
                            TencentManager.cancelAction = () =>
                            {
                                new DiamondRequire(() =>
                                {
                                    ViewController.SwitchView(viewIdentifier);
                                }, false);
                            };
                            TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_RECOVER_STAMINA);
                        }
                    }
                );
            }).Show();
        }
    }

    /// <summary>
    /// Extension is offered only while maxCapacity is below MAX_INVENTORY_CAPACITY; equal or above
    /// shows the maximum dialog. The confirmation callback supplies extendNum, which is passed to
    /// Game.ExtendBox or stored on outsideNum before the token refresh.
    /// </summary>
    private void _Extend_Box()
    {
        if (Game.runtimeData.user.inventory.maxCapacity < Core.Config.MAX_INVENTORY_CAPACITY)
        {
            PresetDialog.Create.Shop_Extend_Box_Confrim(MenuIcon.Create(MenuIcon.IconType.EXTEND_BOX).gameObject, (int extendNum) =>
            {
                ViewController.SwitchView(() =>
                    {
                        TencentLoginData tencentData = TencentManager.GetInstance().RequestSyncData(null, null, TencentManager.STATE_EXTEND_BOX);
                        if (tencentData != null)
                        {
                            Debug.Log("[Shop_Menu_View] _Extend_Box() - extendNum: " + extendNum);
                            Game.ExtendBox(
                                // success
                                () =>
                                {
                                    ViewController.SwitchView(viewIdentifier);
                                    CutsceneAnimationController.CreateInventory();
                                },
                                // fail
                                () =>
                                {
                                    new DiamondRequire(() =>
                                    {
                                        ViewController.SwitchView(viewIdentifier);
                                    }, false);
                                },
                                extendNum,
                                true,
                                tencentData
                            );
                        }
                        else
                        {
                            PresetDialog.Create.TencentNotAuthorize(viewIdentifier);
                            // The count chosen in the dialog is stored before the refresh call, so
                            // this path carries the same extendNum as the direct call.
                            TencentManager.outsideNum = extendNum;
                            TencentManager.successAction = () =>
                            {
                                ViewController.SwitchView(viewIdentifier);
                                CutsceneAnimationController.CreateInventory();
                            };
                            TencentManager.cancelAction = () =>
                            {
                                new DiamondRequire(() =>
                                {
                                    ViewController.SwitchView(viewIdentifier);
                                }, false);
                            };
                            TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_EXTEND_BOX);
                        }
                    }
                );
            }).Show();
        }
        else
        {
            PresetDialog.Create.Shop_Extend_Maximum(() =>
            {
            }).Show();
        }
    }

    /// <summary>
    /// Follows the same flow as _Extend_Box, checking friendsCapacity against MAX_FRIEND_CAPACITY.
    /// The confirmation passes no count, and Game.ExtendFriend takes none.
    /// </summary>
    private void _Extend_Friends()
    {
        if (Game.runtimeData.user.friendsCapacity < Core.Config.MAX_FRIEND_CAPACITY)
        {
            PresetDialog.Create.Shop_Extend_Friends_Confrim(MenuIcon.Create(MenuIcon.IconType.EXTEND_FRIEND_SLOT).gameObject, () =>
            {
                ViewController.SwitchView(() =>
                    {
                        TencentLoginData tencentData = TencentManager.GetInstance().RequestSyncData(null, null, TencentManager.STATE_EXTEND_FRIEND);
                        if (tencentData != null)
                        {
                            Game.ExtendFriend(
                                // success
                                () =>
                                {
                                    ViewController.SwitchView(viewIdentifier);
                                    CutsceneAnimationController.CreateFriendSlot();
                                },
                                // fail
                                () =>
                                {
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
                            PresetDialog.Create.TencentNotAuthorize(viewIdentifier);
                            TencentManager.successAction = () =>
                            {
                                ViewController.SwitchView(viewIdentifier);
                                CutsceneAnimationController.CreateFriendSlot();
                            };
                            TencentManager.cancelAction = () =>
                            {
                                new DiamondRequire(() =>
                                {
                                    ViewController.SwitchView(viewIdentifier);
                                }, false);
                            };
                            TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_EXTEND_FRIEND);
                        }
                    }
                );
            }).Show();
        }
        else
        {
            // An empty callback is passed, so closing the maximum dialog leaves the user on this
            // view.
            PresetDialog.Create.Shop_Extend_Maximum(() =>
            {
            }).Show();
        }
    }
}
