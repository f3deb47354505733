/*
 * Draws one scroll-list row of the leaderboard inbox. A header row shows the remaining gift count
 * and a claim-all button, and a gift row shows one sender. _Init reads the row's Content from the
 * menu data, picks the layer and sets button states. Tap handlers forward to the LeaderBoardInBox
 * singleton and copy its answer back into the buttons and the Content. SetMainIcon must run before
 * SetBindingPlatformIcon, because it sets hasUserProfile, which the latter reads.
 */
using System;
using UnityEngine;

public class LeaderBoardInBoxItem : ScrollMenuOption {

	/// <summary>
	/// isHeader records which constructor built the row; header rows carry no user, and user rows
	/// keep collectDayRemain at 0.
	/// </summary>
	public class Content {
        public bool isHeader;
        public int collectDayRemain; //record gift remain time in global value
        public LeaderBoardInBoxData user; //record other user's information

        public Content(int giftRemain, int collectDayRemain) {
            this.collectDayRemain = collectDayRemain;
            this.isHeader = true;
        }

        public Content(LeaderBoardInBoxData user) {
            this.user = user;
            this.isHeader = false;
        }
    }

    public GameObject headerLayer;
    public GameObject layer1;
    public TextMesh label_noGift;
    public SingleButton_Prefab btn_collect;
    public TextMesh label_sentNum;
    public TextMesh label_timeLeft;
    public TextContent label_userName;
    public tk2dSprite mainIcon;
    public tk2dSprite platformIcon;
    public tk2dSpriteCollectionData[] tk2dIconCollectionData;
    /// <summary>
    /// Set by SetMainIcon when the sender has a profile picture; decides whether the platform badge
    /// can show.
    /// </summary>
    private bool hasUserProfile;

    public TextMesh label_giftCollectRemind;
    public TextMesh label_giftRemain;
    public MenuIcon menuIcon_switch;
    public SingleButton_Prefab btn_allCollect;
    public Content content;

    /// <summary>
    /// Runs _Init from outside, re-reading data and redrawing the row.
    /// </summary>
    public void ForceInit() {
        _Init();
    }
	
    /// <summary>
    /// set user's fashion
    /// </summary>
    /// <param name="mainIconId"></param>
	public void SetMainIcon(int mainIconId, bool keepRatio = true) {
        // The sprite collection is built from the profile texture only once and stored on the user
        // data, so later calls reuse it.
        if (content.user.profileCollectionData == null && content.user.profilePicTexture != null) {
            content.user.profileCollectionData = Common.SetSpriteCollectionData(content.user.profileCollectionData, content.user.profilePicTexture, this.transform);
        }
        if (content.user.profilePicTexture != null) {
            hasUserProfile = true;
            // Non-square pictures are scaled from a base of 0.105. For a 200x100 picture, ratio is
            // 2: keepRatio gives (0.0525, 0.0525), otherwise (0.0525, 0.105).
            if (content.user.profilePicTexture.width != content.user.profilePicTexture.height) {
                float ratio = (float)content.user.profilePicTexture.width / (float)content.user.profilePicTexture.height;
                float baseScale = 1;
                if (keepRatio) {
                    baseScale = 1f / ratio;
                    if (content.user.profilePicTexture.width > content.user.profilePicTexture.height) {
                        mainIcon.scale = new Vector3(0.105f / ratio, 0.105f * baseScale, 1);
                    } else {
                        mainIcon.scale = new Vector3(0.105f, 0.105f * baseScale * ratio, 1);
                    }
                } else {
                    mainIcon.scale = new Vector3(0.105f / ratio, 0.105f, 1);
                }
            } else {
                mainIcon.scale = new Vector3(0.105f, 0.105f, 1);
            }
            mainIcon.SetSprite(content.user.profileCollectionData, 0);
        } else {
            hasUserProfile = false;
            int collection_index = 0;
            // Without a picture the monster icon is used: ids 1 to 100 map to collection 0, 101 to
            // 200 to collection 1 and so on, and 5000 or more to collection 6. The sprite name is
            // the id padded to four digits, e.g. 42 becomes 0042.
            if (mainIconId >= 5000) { // special use
                collection_index = 6;
            } else {
                collection_index = Math.Max(0, Mathf.FloorToInt((mainIconId - 1) / 100f));
            }
            mainIcon.scale = new Vector3(1, 1, 1);
            mainIcon.SetSprite(tk2dIconCollectionData[collection_index], string.Format ("{0:0000}", mainIconId));
        }
	}
        
    /// <summary>
    /// Zero or fewer gifts left, or the no-gift flag, hides and blocks the claim-all button;
    /// nothing here shows it again.
    /// </summary>
    private void CheckGiftRemain() {
        int giftRemain = LeaderBoardInBox.GetInstance().GetGiftRemain();
        label_giftRemain.text = Locale.t("LABEL_TC_77") + giftRemain;
        if(giftRemain <= 0) {
            btn_allCollect.IsBlocked = true;
            btn_allCollect.gameObject.SetActive(false);
        }
        if(LeaderBoardInBox.GetInstance().GetShowNoGiftLabel()) {
            label_noGift.gameObject.SetActive(true);
            label_noGift.text = Locale.t("LABEL_TC_87");
            btn_allCollect.IsBlocked = true;
            btn_allCollect.gameObject.SetActive(false);
        } else {
            label_noGift.gameObject.SetActive(false);
        }
    }

    protected override void _Init() {
        // data must hold a Content: otherwise the cast gives null and reading isHeader below
        // throws.
        content = this.data as Content;

        btn_collect.onTap = OnTapClaim;
        btn_allCollect.onTap = OnTapClaimAll;

        if(content.isHeader) {
            headerLayer.SetActive(true);
            layer1.SetActive(false);

            CheckGiftRemain();

            // set allCollect btn
            if(LeaderBoardInBox.GetInstance().GetIsAllCollected()) {
                btn_allCollect.IsBlocked = true;
                btn_allCollect.title_TM.text = Locale.t("LABEL_TC_86");
            } else {
                btn_allCollect.IsBlocked = false;
                btn_allCollect.title_TM.text = Locale.t("LABEL_TC_84");
            }

            // set gift collect time remind
            label_giftCollectRemind.text = Locale.t("LABEL_TC_81", new object[]{"@num", content.collectDayRemain});
            label_giftRemain.text = Locale.t("LABEL_TC_77") + LeaderBoardInBox.GetInstance().GetGiftRemain();

            menuIcon_switch.onTap = OnTapSwitchIcon;
        } else {
            headerLayer.SetActive(false);
            layer1.SetActive(true);
            // A row counts as expired when its time text equals the localized expired label, which
            // LeaderBoardInBoxDataManager assigns once no time is left.
            if(content.user.isCollected) {
                btn_collect.IsBlocked = true;
                btn_collect.title_TM.text = Locale.t("LABEL_TC_86");
            } else {
                if(content.user.timeLeft.Equals(Locale.t("LABEL_TC_91"))) {
                    btn_collect.IsBlocked = true;
                } else {
                    btn_collect.IsBlocked = false;
                }
                
                btn_collect.title_TM.text = Locale.t("LABEL_TC_85");
            }


            //setup monster icon(user fashion)
            SetMainIcon(content.user.mainIconId, false);

            // setup user name
            label_userName.Text = content.user.userName;
            label_userName.Commit();

            // setup gift amount
            label_sentNum.text = Locale.t("LABEL_TC_82") + content.user.sendNum;
            
            // setup time remind
            label_timeLeft.text = content.user.timeLeft;
            // Must follow SetMainIcon, which sets hasUserProfile for this row.
            SetBindingPlatformIcon();
        }
    }
    /// <summary>
    /// The badge follows the logged-in player's loginType, not the sender's, and shows only when
    /// the row uses a profile picture.
    /// </summary>
    void SetBindingPlatformIcon(){
        if(!hasUserProfile) {
            platformIcon.gameObject.SetActive(false);
        } else if(Game.runtimeData.userJson.user.loginType=="qq"){
            platformIcon.gameObject.SetActive(true);
            platformIcon.SetSprite("iconQQ");
        }else if(Game.runtimeData.userJson.user.loginType=="wechat"){
            platformIcon.gameObject.SetActive(true);
            platformIcon.SetSprite("iconWechat");
        }else{
            platformIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// LeaderBoardInBox.OnTapClaim decides the outcome; it is also written into
    /// content.user.isCollected so a later _Init on this Content shows the same button state.
    /// </summary>
    void OnTapClaim() {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        bool isCollected = LeaderBoardInBox.GetInstance().OnTapClaim(content.user.UID, content.user.itemId);
        if (isCollected) {
            content.user.isCollected = true;
            btn_collect.IsBlocked = true;
            btn_collect.title_TM.text = Locale.t("LABEL_TC_86");
        } else {
            content.user.isCollected = false;
            btn_collect.IsBlocked = false;
            btn_collect.title_TM.text = Locale.t("LABEL_TC_85");
        }
    }

    /// <summary>
    /// Only the claim-all button changes here; gift rows are not redrawn by this handler.
    /// </summary>
    public void OnTapClaimAll() {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        bool isAllCollected = LeaderBoardInBox.GetInstance().OnTapClaimAll();
        if(isAllCollected) {
            btn_allCollect.IsBlocked = true;
        } else {
            btn_allCollect.IsBlocked = false;
        }
    }

    public void OnTapSwitchIcon() {
    }
}
