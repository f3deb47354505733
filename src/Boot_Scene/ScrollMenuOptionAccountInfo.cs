/*
 * Menu row for a player account: it shows the name, the level through a localized label, the id,
 * and the time since the last login. It also places a card icon for the account's monster on the
 * panel, with the icon's own tap and hover turned off and its bottom text hidden.
 */
using System;
using UnityEngine;

public class ScrollMenuOptionAccountInfo : ScrollMenuOption {
    public class Content {
        public int monsterId;
        public int uid;
        public int level;
        public System.DateTime lastLogin;
        public string name = string.Empty;
        public Content(int uid, string name, int level, int monsterId, DateTime lastLogin) {
            this.monsterId = monsterId;
            this.uid = uid;
            this.name = name;
            this.level = level;
            this.lastLogin = lastLogin;
        }
    }

    public TextContent title_TC;
    public TextContent rank_TC;
    public TextContent uid_TC;
    public TextContent lastPlay_TC;

    [HideInInspector]
    public GridViewDataCardIcon _cardIcon;

    public string title {
        set {
            title_TC.Text = value;
        }
    }

    public int rank {
        set {
            rank_TC.Text = Locale.t("LABEL_18_1", "@num", value.ToString());
        }
    }

    public string uid {
        set {
            uid_TC.Text = "ID: " + value.ToString();
        }
    }

    public string lastPlay {
        set {
            lastPlay_TC.Text = Locale.t("LABEL_62_1", "@time", value);
        }
    }

    protected override void _Init() {
        var content = data as Content;
        title = content.name;
        rank = content.level;

        // The last login is passed to Locale.dateDiff together with default(DateTime), and the
        // result fills the @time placeholder.
        lastPlay = Locale.dateDiff(content.lastLogin, default(DateTime));
        uid = content.uid.ToString();

        // A new icon is instantiated on every _Init. Its taps are cleared, pass-through is on and
        // hover is off, so touches go through to this row.
        _cardIcon = (UnityEngine.Object.Instantiate(Core.globalPrefab.GridViewDataCardIcon) as GameObject).GetComponent<GridViewDataCardIcon>();
        _cardIcon.CleanTap();
        _cardIcon.passThrough = true;
        _cardIcon.enableHover = false;
        _panel.SetIcon(_cardIcon.gameObject);

        var iconData = new DataCardIcon(content.monsterId);
        // This init action runs when the icon's prefab is set up, and it hides the prefab's bottom
        // text.
        iconData.SetInitAction((_data, _prefab) => {
            _prefab.addOn.BotText_TC.gameObject.SetActive(false);
        });

        _cardIcon.Init(iconData);
    }
}
