/// <summary>
/// Fills a ranking row from a RankingUser: name, level, formatted floor progress and max attack,
/// plus a pooled card icon showing the user's helper card with its level. The row hides the shared
/// panel and parents the icon directly under cardIconContainer_T. Uid, saved in _Init, is the key
/// for the separate SetupIMIcon step, which looks the user up in SocialPlatformManager to set the
/// platform badge and avatar overlay.
/// </summary>
public class ScrollMenuOptionRankingUser : ScrollMenuOption
{
    public TextContent userName_TC = null;
    public TextContent userLevel_TC = null;
    public TextContent ranking_TC = null;
    public TextContent currentProgress_TC = null;
    public TextContent maxAttack_TC = null;
    public UnityEngine.Transform cardIconContainer_T;
    private GridViewDataCardIcon _cardIcon = null;
    public tk2dSprite platformIcon = null;
    public int Uid = 0;

    protected override void _Init ()
    {
        _panel.SetActive(false);
        RankingUser user = data as RankingUser;
        Uid = user.uid;

        userName_TC.Text = user.name;
        userLevel_TC.Text = Locale.t("LABEL_18_1", new object[] { "@num", user.level });
        ranking_TC.Text = string.Empty;
        currentProgress_TC.Text = user.currentFormattedFloor;
        maxAttack_TC.Text = Common.number(user.maxAttack);

        // cardIcon
        // モンスター情報は常に顔CGを使う。故right paneからデータを得らない。
        if(_cardIcon == null){
            // Fetched only on the first _Init and kept across re-inits; OnDestroy returns it to
            // the cache.
            _cardIcon = ViewController.GetCachedDataCardIcon();
            _cardIcon.CleanTap();
            _cardIcon.passThrough = true;
            _cardIcon.enableHover = false;
            _cardIcon.transform.parent = cardIconContainer_T;
            _cardIcon.transform.localPosition = UnityEngine.Vector3.zero;
            _cardIcon.transform.localScale = UnityEngine.Vector3.one;
        }

        DataCardIcon dataCardIcon = new DataCardIcon(user.helperCard);
        dataCardIcon.SetInitAction((_data, prefab)=>{
            prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
        });
        _cardIcon.Init(dataCardIcon);
    }

    private void OnDestroy ()
    {
        if(_cardIcon != null){
            ViewController.MoveViewToCacheObjectsArea(_cardIcon);
        }
    }

    public bool SetupIMIcon()
    {
        // Returns true only when a cached avatar texture was applied; a missing user, a missing
        // icon cache or a null texture clears the overlay with SetOverlayTexture(null, true) and
        // returns false.
        SetBindingPlatformIcon();

        SN.UserInfo userInfo = SocialPlatformManager.GetInstance().GetUserInfoByUid(Uid);

        if( userInfo == null || !userInfo.IsIconCacheExist() ){
            _cardIcon._cardIcon.SetOverlayTexture(null, true);
            return false;
        }

        UnityEngine.Texture2D tex = userInfo.IconTexture;
        if(tex == null)
        {
            _cardIcon._cardIcon.SetOverlayTexture(null, true);
            return false;
        }

        _cardIcon._cardIcon.SetOverlayTexture(tex, false);
        return true;
    }

    private void SetBindingPlatformIcon()
    {
        // The badge shows only for platform friends, with the sprite chosen by the local player's
        // loginType; other login types hide it.
        if(!IsIMFriend())
        {
            platformIcon.gameObject.SetActive(false);
            return;
        }
        platformIcon.gameObject.SetActive(true);

        switch(Game.runtimeData.userJson.user.loginType)
        {
            case "qq":
                platformIcon.gameObject.SetActive(true);
                platformIcon.SetSprite("iconQQ");
                break;
            case "wechat":
                platformIcon.gameObject.SetActive(true);
                platformIcon.SetSprite("iconWechat");
                break;
            default:
                platformIcon.gameObject.SetActive(false);
                break;
        }
    }

    public bool IsIMFriend()
    {
        // A Uid unknown to SocialPlatformManager counts as not a friend.
        SN.UserInfo userInfo = SocialPlatformManager.GetInstance().GetUserInfoByUid(Uid);
        if(userInfo != null)
        {
            return userInfo.isPlatformFriend;
        }
        return false;
    }
}
