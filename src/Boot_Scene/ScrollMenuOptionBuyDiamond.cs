/*
 * Menu row for a purchase option. It shows the title, the localized price and the buy label, puts
 * a diamond icon on the panel and switches the panel to TYPE_C.
 */
using UnityEngine;

public class ScrollMenuOptionBuyDiamond : ScrollMenuOption {
	public TextMesh title_TM;
    public TextMesh price_TM;
    public TextMesh buy_TM;

    public GameObject concaveBox;

    public string title {
        set {
            title_TM.text = value;
        }
    }

    public string formattedPrice {
        set {
            // A price of "-1" or "0" is treated as no price. The price text and the concave box
            // are hidden, and the title moves 65 right and 19 down and is centred.
            if (value != "-1" && value != "0") {
                price_TM.text = Locale.t("LABEL_9_1", "@num", value);
            }
            else {
                price_TM.gameObject.renderer.enabled = false;
                title_TM.transform.position = new Vector3(title_TM.transform.position.x + 65, title_TM.transform.position.y - 19, title_TM.transform.position.z);
                title_TM.alignment = TextAlignment.Center;
                concaveBox.renderer.enabled = false;
            }
        }
    }

    protected override void _Init() {
        // This is a direct cast, so data that is not a PurchaseOption throws InvalidCastException.
        var option = (PurchaseOption)data;

        title = option.title;
        formattedPrice = option.formattedPrice;

        buy_TM.text = Locale.t("LABEL_7");

        _panel.SetIcon(MenuIcon.Create(MenuIcon.IconType.DIAMOND).gameObject);
        _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
    }
}
