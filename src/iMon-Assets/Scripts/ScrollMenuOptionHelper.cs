/*
 * Fills one scroll-menu row for a helper, friend or friend request from a Content wrapper around a
 * Helper. _Init sets type and used first, then drives the title, rank, anonymous, friendPoint and
 * lastPlay setters, whose text and panel look depend on the private _anonymous state and on type.
 * A pooled card icon is taken from ViewController on the first _Init, re-initialised on every
 * _Init, and returned to the cache in OnDestroy. Rental expiry text, the unread-message badge and
 * the social-platform nickname, avatar and badge are applied last, so they override the earlier
 * text.
 */
using System;
using System.Collections.Generic;

public class ScrollMenuOptionHelper : ScrollMenuOption
{
    /// <summary>
    /// Row data handed in as ScrollMenuOption.data; sortType picks which stat the card icon shows
    /// at the bottom, and enableSocialPlatformFeatures gates the nickname and avatar override.
    /// </summary>
    public class Content
    {
        public Helper helper;
        public SortType sortType;
        public enum Type{ FRIEND, HELPER, REQUEST };
        public Type type;
        public bool enableSocialPlatformFeatures;

        public Content(Helper helper, SortType sortType, Type type, bool enableSocialPlatformFeatures = false)
        {
            this.helper = helper;
            this.sortType = sortType;
            this.type = type;
            this.enableSocialPlatformFeatures = enableSocialPlatformFeatures;
        }
    }

    public TextContent title_TC = null;
    public TextContent rank_TC = null;
    public string title
    {
        set
        {
            title_TC.Text = value;
        }
    }
    public int rank
    {
        set
        {
            // Skipped when _anonymous is 2, the state in which the anonymous setter blanks the
            // rank text.
            if(_anonymous != 2){
                rank_TC.Text = Locale.t("LABEL_18_1", new Dictionary<string, string> {
                    {"@num", value.ToString()}
                });
            }
        }
    }

    public TextContent anonymous_TC = null;
    public TextContent friendPoint_TC = null;
    public int friendPoint
    {
        set
        {
            // Positive points show as "+" plus LABEL_84_1 with the amount, e.g. 10 fills @num with
            // 10; zero or negative stops any toggle and clears the text. State 1 runs a toggle
            // between two identical strings, state 2 writes nothing, and other states show the
            // text in yellow.
            if(value > 0){
                string friendPoint_Str = "+" + Locale.t("LABEL_84_1", new Dictionary<string, string> {
                    {"@num", value.ToString()}
                });
                if(_anonymous == 1){
                    PresetAnimation.TextToggle.Start(friendPoint_TC, friendPoint_Str, friendPoint_Str);
                }else if(_anonymous != 2){
                    PresetAnimation.TextToggle.Stop(friendPoint_TC, friendPoint_Str);
                    friendPoint_TC.SetColorText(friendPoint_Str, 255, 255, 128);
                }
            }else{
                PresetAnimation.TextToggle.Stop(friendPoint_TC, string.Empty);
                friendPoint_TC.Text = string.Empty;
            }
        }
    }
    public string lastPlay
    {
        set
        {
            // Shares friendPoint_TC with friendPoint: friends and requests show the last-login
            // difference here, helpers show earned points.
            friendPoint_TC.Text = Locale.t("LABEL_62_1", new object[] { "@time", value });
        }
    }

    public int anonymous
    {
        set
        {
            _anonymous = value;
            // State 1 keeps the TYPE_A panel, state 2 switches to TYPE_D and blanks the rank, and
            // any other value uses TYPE_C with a yellow label. Reads type and used, so both must
            // be set before this setter runs, as _Init does.
            if(value == 1){
                // 匿名
                isSpecial = false;
                PresetAnimation.TextToggle.Start(anonymous_TC, Locale.t("LABEL_40"), Locale.t("LABEL_40"));
            }else if(value == 2){
                // 删除无视
                PresetAnimation.TextToggle.Start(anonymous_TC, Locale.t("LABEL_TC_130"), Locale.t("LABEL_TC_130"));
                rank_TC.Text = string.Empty;
                _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_D;
            }else{
                isSpecial = true;
                // 匿
                PresetAnimation.TextToggle.Stop(anonymous_TC, Locale.t("LABEL_39"));
                anonymous_TC.SetColorText(Locale.t("LABEL_39"), 255, 255, 128);

                // Helpers with a non-zero used count alternate the label with the MENU_96 count
                // text.
                if(type == Content.Type.HELPER && used != 0){
                    PresetAnimation.TextToggle.Start(anonymous_TC,
                                                 Common.ColorText(Locale.t("LABEL_39"), 255, 255, 128),
                                                 Common.ColorText(Locale.t("MENU_96",
                    new object[] { "@num", used }), 255, 255, 128)
                                    );
                }
            }
        }
    }
    /// <summary>
    /// Last value passed to anonymous; rank and friendPoint read it to decide what they display.
    /// </summary>
    private int _anonymous = 0;

    /// <summary>
    /// Write-only switch between the TYPE_C and TYPE_A panel looks; it stores nothing.
    /// </summary>
    public bool isSpecial
    {
        set{
            if(value){
                _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
            }else{
                _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
            }
        }
    }

    [UnityEngine.HideInInspector]
    public GridViewDataCardIcon _cardIcon = null;

    public tk2dSprite platformIcon;

    protected override void _Init ()
    {
        // Assumes data is a Content; the as-cast yields null otherwise and the next line would
        // throw.
        Content content = data as Content;
        type = content.type;

        Helper helper = content.helper;
        title = helper.name;
        rank = helper.level;
        used = helper.used;

        // Friends get state 0 (TYPE_C panel) and requests state 1 (TYPE_A). Helpers use their own
        // anonymous value and then friend points, set after anonymous so friendPoint sees the new
        // state.
        if(content.type == Content.Type.FRIEND || content.type == Content.Type.REQUEST){
            // 对好友展示
            anonymous = content.type == Content.Type.REQUEST ? 1 : 0;
            //user状態
            lastPlay = Locale.dateDiff(helper.lastlogin);
        }else
        {
            // 对助战展示
            anonymous = helper.anonymous;
            friendPoint = helper.earnFriendPoint;
        }

        // cardIcon
        // モンスター情報は常に顔CGを使う。故right paneからデータを得らない。
        if(_cardIcon == null){
            // The icon is fetched only on the first _Init and kept for reuse; CleanTap,
            // passThrough and enableHover switch off its own tap and hover handling.
            _cardIcon = ViewController.GetCachedDataCardIcon();
            _cardIcon.CleanTap();
            _cardIcon.passThrough = true;
            _cardIcon.enableHover = false;

            _panel.SetIcon(_cardIcon.gameObject);
        }

        // cardIcon
        helper.helperCard.showBookmark = false;
        // Bookmark display is turned off on the helper's own card object before wrapping. The init
        // action picks the bottom label from sortType: HP, ATTACK and RECOVER show that stat, any
        // other sort shows LEVEL, and the middle label always shows CD.
        DataCardIcon dataCardIcon = new DataCardIcon(helper.helperCard);
        dataCardIcon.SetInitAction((_data, prefab)=>{
            switch(content.sortType){
                case SortType.HP: prefab.SetBotText(GridViewDataCardIcon.BotTextType.HP); break;
                case SortType.ATTACK: prefab.SetBotText(GridViewDataCardIcon.BotTextType.ATTACK); break;
                case SortType.RECOVER: prefab.SetBotText(GridViewDataCardIcon.BotTextType.RECOVER); break;
                default: prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL); break;
            }
            prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
        });
        _cardIcon.Init(dataCardIcon);

        //=====租卡相关=====
        rentalCardExpireTime_TC.SetActive(false);
        // auto help card
        if (helper.rentalHelperExpireTime != 0)
        {
            // Only a non-zero rentalHelperExpireTime shows the remaining-time text; the field is
            // hidden first so a reused row drops an old value.
            var timeLeftMessage = Common.GetTimeLeftMessageByTimestampUTC(helper.rentalHelperExpireTime);
            rentalCardExpireTime_TC.Text = timeLeftMessage;
            rentalCardExpireTime_TC.SetActive(true);
        }
        //=====租卡相关=====

        newMessageBadge.SetActive(false);
        // For friends this replaces what the anonymous setter put in anonymous_TC: with an unread
        // message the badge appears and the label alternates MENU_101 with the MENU_96 used count,
        // otherwise only the count shows.
        if (type == Content.Type.FRIEND)
        {
            PresetAnimation.TextToggle.Stop(anonymous_TC, string.Empty);
            if (helper.newMessage)
            {
                newMessageBadge.SetActive(true);
                PresetAnimation.TextToggle.Start(anonymous_TC,
                                             Common.ColorText(Locale.t("MENU_101"), 255, 255, 128),
                                             Common.ColorText(Locale.t("MENU_96",
                new object[] { "@num", used }), 255, 255, 128)
                                );
            }
            else
            {
                anonymous_TC.SetColorText(Locale.t("MENU_96",  new object[] { "@num", used }),  255, 255, 128);
            }
        }

        //Social platform features.
        if(content.enableSocialPlatformFeatures && helper.IsIMFriend())
        {
            // Platform friends show their platform nickname when non-empty, else the game name,
            // with their platform avatar laid over the card icon.
            title = string.IsNullOrEmpty(helper.GetIMNickname()) ? helper.name : helper.GetIMNickname();
            
            UnityEngine.Texture2D tex = helper.GetIMIconTexture();
            _cardIcon._cardIcon.SetOverlayTexture(tex, false);
            if(!platformIcon.gameObject.activeSelf)
            {
                platformIcon.gameObject.SetActive(true);
            }

            // The badge follows the local player's loginType, not the helper's: qq and wechat pick
            // their sprite, any other type hides it.
            if(Game.runtimeData.userJson.user.loginType == "qq")
            {
                platformIcon.SetSprite("iconQQ");
            }
            else if(Game.runtimeData.userJson.user.loginType == "wechat")
            {
                platformIcon.SetSprite("iconWechat");
            }
            else if(platformIcon.gameObject.activeSelf)
            {
                platformIcon.gameObject.SetActive(false);
            }
        }
        else if(platformIcon.gameObject.activeSelf)
        {
            platformIcon.gameObject.SetActive(false);
        }

        SetupTutorial();
    }

    void SetupTutorial ()
    {
        TutorialController.Step step = TutorialController.currentStep;
        switch(step){
            case TutorialController.Step.PHASE2_PLAY_FRIEND_POINT: {
                break;
            }
        }
    }

    /// <summary>
    /// Returns the pooled card icon to ViewController's cache area when the row is destroyed.
    /// </summary>
    private void OnDestroy ()
    {
        if(_cardIcon != null){
            ViewController.MoveViewToCacheObjectsArea(_cardIcon);
        }
    }

    public int used;
    public Content.Type type;
    public UnityEngine.GameObject newMessageBadge;

    /************租借卡相关*************/
    public TextContent rentalCardExpireTime_TC;   //租卡的描述
    /***********************************/
}
