/*
 * Lists every purchase option in runtimeData as a row; a tap confirms the price in a dialog and
 * then pays. The scroll position is kept in a static field, so it survives the view being rebuilt
 * until ResetStoredPosition clears it. Back presses and completed payments both go through
 * Game.runtimeData.diamondRequire.Back, so that instance must be set before this view is used.
 */
using System;
using System.Linq;

public class Shop_Diamond_Menu_View : ListView
{
    private ListViewAdapter adapter = new ListViewAdapter();

    /// <summary>
    /// Static so it outlives view instances. It is updated from the list's position callback and
    /// used as the starting scroll position on the next WillEnter.
    /// </summary>
    private static float _storedPosition = 0;
    
    public static void ResetStoredPosition()
    {
        _storedPosition = 0;
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        _titleName = Locale.t("MENU_5");
    }
    
    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
    }
    
    public override float OnEnter()
    {
        return base.OnEnter();
    }

    public override void WillEnter()
    {
        // The adapter is rebuilt on each entry, so the rows follow the current purchase options in
        // the dictionary's value order.
        adapter = new ListViewAdapter();
        Game.runtimeData.purchaseOptions.Values.ToList().ForEach(delegate(PurchaseOption purchaseOption)
        {
            adapter.Add(purchaseOption, delegate
            {
                AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                _BuyDiamond(purchaseOption);
            });
        });
        
        listPrefab = ListPrefab.Create(transform, delegate(float position)
        {
            _storedPosition = position;
        });
        
        listPrefab.Setup(adapter, Core.globalPrefab.ScrollMenuOptionBuyDiamond, _storedPosition);
        base.WillEnter();
    }
    
    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
    }

    private void _BuyDiamond(PurchaseOption option)
    {
        DialogBuilder builder = new DialogBuilder();
        string num;
        // A positive count fills the @num placeholder, for example 60 gives "60". A count of zero
        // or less uses a title without a number.
        if (option.diamonds > 0)
        {
            num = option.diamonds.ToString();
        }
        else
        {
            num = string.Empty;
        }
        
        if (num != string.Empty)
        {
            builder.SetTitle(Locale.t("DIALOG_23", "@num", num));
        }
        else
        {
            builder.SetTitle(Locale.t("LABEL_TC_60"));
        }
        
        builder.AddButton(Locale.t("LABEL_OK"), delegate
        {
            // The view switches to the empty view first. On success the shortage handler's Back
            // runs, and on failure the view switches back to this one.
            ViewController.SwitchView(ViewIndex.EMPTY_VIEW, delegate
            {
                _ExecuteBuyAction(option, Game.runtimeData.diamondRequire.Back, delegate
                {
                    ViewController.SwitchView(viewIdentifier);
                });
            });
        }, false, true);
        
        // Cancel carries no action of its own.
        builder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true);
        builder.Show();
    }

    private void _ExecuteBuyAction(PurchaseOption option, Action onComplete, Action onFail)
    {
        Payment.Pay(option, onComplete, onFail);
    }
    
    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // Back is routed to the shortage handler rather than the base behaviour, so leaving the
        // shop runs the action given to DiamondRequire.
        Game.runtimeData.diamondRequire.Back();
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
    }

    public override void SetupTutorial()
    {
        var currentStep = TutorialController.currentStep;
        // When the tutorial is waiting at the lucky-draw menu step, entering here moves it on.
        if (currentStep == TutorialController.Step.PHASE4_LUCKYDRAW_MENU)
        {
            TutorialController.Continue();
        }
    }
}
