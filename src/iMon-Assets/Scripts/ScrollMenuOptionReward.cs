/*
 * Fills a reward row from a Reward. _Init copies rewardValue and extraValue into fields before
 * assigning rewardType, because the rewardType setter reads them to build the icon and detail
 * text. The setter destroys the previous icon, creates a MenuIcon for the reward kind with the
 * lock flag, writes detail_TC and a category message, and hands the icon to the panel. _Init then
 * sets the collider and panel type from isLocked and rewrites rewardType_TC with a lock or
 * progress status.
 */
using System;

public class ScrollMenuOptionReward : ScrollMenuOption
{
    public TextContent title_TC = null;
    public TextContent rewardType_TC = null;
    public TextContent detail_TC = null;

    private Button _iconObject;
    private int detail;
    private int extraValue;

    private string title
    {
        set
        {
            title_TC.Text = value;
        }
    }
    private Reward.Type rewardType
    {
        set
        {
            // 重複処理
            if(_iconObject != null){
                DestroyImmediate(_iconObject.gameObject);
            }
            string message = string.Empty;

            switch(value){
                case Reward.Type.CARD:
                    // detail is passed to the Card constructor to get the card name; extraValue
                    // above 1 appends a count, e.g. 3 gives the name followed by " x3".
                    Card monster = new Card(detail, 1);
                    _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS, null, _reward.isLocked);
                    message = Locale.t("MENU_57");
                    if (extraValue > 1)
                    {
                        detail_TC.Text = monster.name + " x" + extraValue;
                    }
                    else
                    {
                        detail_TC.Text = monster.name;
                    }
                    break;
                case Reward.Type.COIN:
                    _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_COIN, null, _reward.isLocked);
                    message = Locale.t("MENU_56");
                    // Coin amounts go through Common.number; diamonds below use Locale.plural on
                    // the raw amount.
                    detail_TC.Text = Locale.t("LABEL_112") + Common.number(detail);
                    break;
                case Reward.Type.DIAMOND:
                    _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_DIAMOND, null, _reward.isLocked);
                    message = Locale.t("MENU_55");
                    detail_TC.Text = Locale.plural(detail, "LABEL_111", string.Empty);
                    break;
                case Reward.Type.FRIENDPOINT:
                    _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_FRIEND_POINT, null, _reward.isLocked);
                    message = Locale.t("MENU_58");
                    detail_TC.Text = Locale.t("LABEL_84_1", new object[] {
                        "@num", Common.number(detail)
                    });
                    break;
                case Reward.Type.RECOVERY:
                    _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_STAMINA, null, _reward.isLocked);
                    message = Locale.t("MENU_62");
                    detail_TC.Text = Locale.t("MENU_8");
                    break;
                case Reward.Type.LUCKYDRAW:
                    _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS, null, _reward.isLocked);
                    message = Locale.t("MENU_61");
                    detail_TC.Text = Locale.t("LABEL_109");
                    break;
                case Reward.Type.SPECIFIC_MONSTER:
                    _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS, null, _reward.isLocked);
                    message = Locale.t("MENU_61");
                    detail_TC.Text = Locale.t("LABEL_173");
                    break;
                case Reward.Type.FRIEND_SLOT:
                    _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_EXTEND_FRIEND_SLOT, null, _reward.isLocked);
                    message = Locale.t("MENU_117");
                    detail_TC.Text = Locale.t("MENU_119");
                    break;
                case Reward.Type.INVENTORY:
                    _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_EXTEND_BOX, null, _reward.isLocked);
                    message = Locale.t("MENU_59");
                    detail_TC.Text = Locale.t("MENU_118");
                    break;
                case Reward.Type.RENTAL_HELPER:
                    _iconObject = MenuIcon.Create(MenuIcon.IconType.REWARD_CARDS, null, _reward.isLocked);
                    message = Locale.t("LABEL_TC_131");
                    detail_TC.Text = Locale.t("LABEL_TC_132");
                    break;
            }

            rewardType_TC.SetColorText(message, 255, 198, 0);

            // Wires the icon only when one exists; its own events and hover are disabled before
            // the panel takes it over.
            if(_iconObject != null){
                _iconObject.CleanEvents();
                _iconObject.passThrough = true;
                _iconObject.enableHover = false;
                _panel.SetIcon(_iconObject.gameObject);
            }
        }
    }

    private Reward _reward;

    protected override void _Init ()
    {
        _reward = (Reward)data;
        title = _reward.title;
        detail = _reward.rewardValue;
        extraValue = _reward.extraValue;
        rewardType = _reward.rewardType;
        // Locked rewards cannot be tapped and use the TYPE_B panel; unlocked ones are tappable
        // with TYPE_A.
        if(_reward.isLocked){
            collider.enabled = false;
            _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_B;
        }else{
            collider.enabled = true;
            _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
        }
        // The category text written by the rewardType setter is replaced here by a status line.
        if(_reward.isLocked){
            // A positive lockedTarget shows progress, e.g. current 2 and target 5 fill @current
            // and @target of LABEL_TC_34; otherwise the plain LABEL_TC_33 text appears.
            if(_reward.lockedTarget > 0){
                rewardType_TC.SetColorText(
                    Locale.t(
                        "LABEL_TC_34",
                        new object[]{
                            "@current", _reward.lockedCurrent,
                            "@target", _reward.lockedTarget
                        }
                    ),
                    255, 198, 0
                );
            }else{
                rewardType_TC.SetColorText(Locale.t("LABEL_TC_33"), 255, 198, 0);
            }
        }else{
            rewardType_TC.SetColorText(
                Locale.t("LABEL_TC_32"),
                255, 198, 0
            );
        }
    }
}
