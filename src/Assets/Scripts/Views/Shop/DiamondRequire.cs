/*
 * Handles a shortage of diamonds by offering to buy more or by going back. The constructor
 * registers the instance as Game.runtimeData.diamondRequire, where the diamond shop later calls
 * Back, and then runs Execute right away.
 */
using System;
using UnityEngine;

public class DiamondRequire
{
    private Action _backAction;
    private bool _skipDialog;
    private int requireDiamonds;

    public DiamondRequire(Action backAction, bool skipDialog = false)
    {
        _backAction = backAction;
        _skipDialog = skipDialog;
        Game.runtimeData.diamondRequire = this;

        Execute();
    }

    private void Execute()
    {
        if (!Core.Config.disablePurchaseButton)
        {
            if (_skipDialog)
            {
                _Pay();
            }
            else
            {
                DialogBuilder builder = new DialogBuilder();
                builder.SetTitle(Locale.t("DIALOG_80"));
                builder.AddButton(Locale.t("LABEL_OK"), _Pay, false, true);
                builder.AddButton(Locale.t("LABEL_CANCEL"), Back, false, true);
                builder.Show();
            }
        }
        else
        {
            PresetDialog.Create.Payment_Not_Available(Back);
        }
    }

    private void _Pay()
    {
        Payment.Pay(ViewIndex.SHOP_DIAMOND_MENU, Back, Back);
    }

    /// <summary>
    /// This is the target for cancel, for the unavailable notice and for both payment outcomes. It
    /// destroys the next view first and then runs the caller's action.
    /// </summary>
    public void Back()
    {
        ViewController.DestoryNextView();
        _backAction();
    }
}
