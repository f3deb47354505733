/*
 * Fills one row of the leaderboard scroll list, which is either a header (total players and own
 * position) or a player entry. _Init reads the row's Content from the ScrollMenuOption data and
 * switches between the header layer and layer1. For players it sets the send button, background,
 * icon, rank flag and labels. SetMainIcon picks either the player's profile picture or a built-in
 * monster icon, and that choice decides the platform badge and whether the level label shows.
 * Tapping send asks LeaderBoard to send and stores the sent state on the player's data.
 */
using System;

using UnityEngine;


using OBDEZA;

public class LeaderBoardItem : ScrollMenuOption
{
    public GameObject   headerLayer;
    public GameObject   layer1;
    public GameObject   layer2;

    public TextMesh     emptyItemText;

    public SingleButton_Prefab btn_leaderBoardItem;
    public SingleButton_Prefab btn_send;

    public TextMesh     label_index;

    public TextMesh     label_iconLevel;
    public TextMesh     label_stage_level;
    public TextMesh     label_stageTitle;
    public TextMesh     label_maxAtt;

    public TextContent  label_userName;

    public tk2dSprite   mainIcon;
    public tk2dSprite   flagIcon;
    public tk2dSprite   platformIcon;
    
    public tk2dSprite[]                 teamIcons;
    public tk2dSpriteCollectionData[]   tk2dIconCollectionData;

    public tk2dSprite   background_L1;

    /// <summary>
    /// Set by SetMainIcon and read by LevelInfoVisibility and SetBindingPlatformIcon, so those two
    /// must run after it.
    /// </summary>
    private bool hasUserProfile = false;

    public TextMesh     label_currPos;
    public TextMesh     label_sendBalance;

    public MenuIcon menuIcon_switch;

    /// <summary>
    /// The constructor used decides the kind of row through isHeader.
    /// </summary>
    public class Content
    {
        public bool isHeader    = false;
        public bool isActive_L2 = false;

        public System.Action onListUpdate;

        public int totalPlayer  = 0;
        public int myPosition   = 0;        

        public LeaderBoardData user;

        public Content(int totalPlayer, int myPosition, System.Action onListUpdate)
        {
            this.onListUpdate   = onListUpdate;

            this.totalPlayer    = totalPlayer;
            this.myPosition     = myPosition;
            this.isHeader       = true;
        }

        public Content(LeaderBoardData user, System.Action onListUpdate)
        {
            this.onListUpdate= onListUpdate;

            this.user   = user;
            isHeader    = false;           
        }
    }

    public LeaderBoardItem.Content content;

    private void SetFlagImage(int flagId)
    {
        // Only ranks 1 to 3 have flag sprites, named rank_1_flag to rank_3_flag. Any other value
        // hides the flag.
        switch (flagId)
        {
            case 1:
            case 2:
            case 3:
                {
                    flagIcon.gameObject.SetActive(true);
                    flagIcon.SetSprite(string.Format("rank_{0}_flag", flagId));                    
                }break;

            default: flagIcon.gameObject.SetActive(false); break;
        }
    }

    public void ForceInit()
    {
        _Init();
    }

    public void SetMainIcon(int mainIconId, bool keepRatio = true)
    {
        // The sprite collection is built from the profile texture once and cached on the
        // LeaderBoardData, so later rows for the same user reuse it.
        if (content.user.profileCollectionData == null && content.user.profilePicTexture != null)
        {
            content.user.profileCollectionData = Common.SetSpriteCollectionData(content.user.profileCollectionData, content.user.profilePicTexture, this.transform);
        }

        if (content.user.profilePicTexture != null)
        {
            hasUserProfile = true;

            if (content.user.profilePicTexture.width != content.user.profilePicTexture.height)
            {
                // Example with keepRatio: a 200x100 picture gives whFactor 2 and hwRatio 0.5, so
                // the scale is (0.0525, 0.0525). A 100x200 picture gives 0.5 and 2 and takes the
                // else branch to (0.105, 0.105).
                float whFactor= (float)content.user.profilePicTexture.width / (float)content.user.profilePicTexture.height;
                float hwRatio = 1.0f;

                if (keepRatio)
                {
                    hwRatio = 1.0f / whFactor;

                    if (content.user.profilePicTexture.width > content.user.profilePicTexture.height)
                    {
                        mainIcon.scale = new Vector3(0.105f / whFactor, 0.105f * hwRatio, 1.0f);
                    }
                    else
                    {
                        mainIcon.scale = new Vector3(0.105f, 0.105f * hwRatio * whFactor, 1.0f);
                    }
                }
                else
                {
                    // Without keepRatio only x is divided, so a 200x100 picture gives (0.0525,
                    // 0.105).
                    mainIcon.scale = new Vector3(0.105f / whFactor, 0.105f, 1.0f);
                }
            }
            else
            {
                mainIcon.scale = new Vector3(0.105f, 0.105f, 1.0f);
            }
            
            mainIcon.SetSprite(content.user.profileCollectionData, 0);
        }
        else
        {
            hasUserProfile = false;

            int iconIdx = 0;

            // Built-in icons are grouped 100 ids per collection, with ids of 5000 and above in
            // collection 6. Id 250 uses index floor(249 / 100) = 2 and sprite "0250"; id 0 gives
            // -1, which is clamped to 0.
            if (mainIconId >= 5000)
            {
                iconIdx = 6;
            }
            else
            {
                iconIdx = Mathf.Max(0, Mathf.FloorToInt((float)(mainIconId - 1) / 100f));
            }

            mainIcon.scale = new Vector3(1.0f, 1.0f, 1.0f);
            mainIcon.SetSprite(tk2dIconCollectionData[iconIdx], string.Format("{0:0000}", mainIconId));
        }

        SetBindingPlatformIcon();
    }

    private void SetTeamMonsterImages(int[] teamMonsterIds)
    {
        int colArrIdx = 0;
        
        // teamMonsterIds must hold at least teamIcons.Length ids. Each uses the same
        // 100-per-collection index as SetMainIcon, but without the 5000 rule.
        for (int iii = 0; iii < teamIcons.Length; iii++)
        {
            colArrIdx = Mathf.Max(0, Mathf.FloorToInt((float)(teamMonsterIds[iii] - 1) / 100f));
            teamIcons[iii].SetSprite(tk2dIconCollectionData[colArrIdx], string.Format("{0:0000}", teamMonsterIds[iii]));
        }
    }

    private void LevelInfoVisibility()
    {
        // The level label's parent is hidden when a profile picture is shown and shown for
        // built-in icons.
        label_iconLevel.transform.parent.gameObject.SetActive(!hasUserProfile);
    }

    protected override void _Init()
    {
        // It must be a Content, since both branches below read it.
        content = data as Content;
       
        btn_send.onTap = this.onTapSend;
        btn_leaderBoardItem.onTap = delegate
        {
            Debug.Log("btn_leaderBoardItem.onTap = () =>{");
        };

        label_sendBalance.text = Locale.t("LABEL_TC_77") + LeaderBoard.GetInstance().GetSendBalance();

        if (content.isHeader)
        {
            headerLayer.SetActive(true);
            layer1.SetActive(false);
            layer2.SetActive(false);
            
            if (content.totalPlayer == 0)
            {
                emptyItemText.gameObject.SetActive(true);
                emptyItemText.text = Locale.t("LABEL_TC_93");                
            }
            else
            {
                emptyItemText.gameObject.SetActive(false);
            }

            // A position of 0 or less gets LABEL_TC_88. Otherwise the position and total are
            // passed to LABEL_TC_74 under the @num1 and @num2 keys.
            if (content.myPosition <= 0)
            {
                label_currPos.text = Locale.t("LABEL_TC_88");
            }
            else
            {
                label_currPos.text = Locale.t("LABEL_TC_74", new object[] { "@num1", content.myPosition, "@num2", content.totalPlayer });
            }

            menuIcon_switch.onTap = this.OnTapSwitchIcon;
        }
        else
        {
            btn_leaderBoardItem.onLongTap = this.OnLongTapPlayerIcon;

            headerLayer.SetActive(false);
            layer1.SetActive(true);
            layer2.SetActive(false);

            // isSent lives on the LeaderBoardData, so a row rebuilt for the same player keeps the
            // blocked button.
            if (content.user.isSent)
            {
                btn_send.IsBlocked = true;
                btn_send.title_TM.text = Locale.t("LABEL_TC_79");
            }
            else
            {
                btn_send.IsBlocked = false;
                btn_send.title_TM.text = Locale.t("LABEL_TC_78");
            }


            // The row whose UID equals Game.runtimeData.user.uid hides the send button and uses
            // the TypeD background.
            if (this.content.user.UID == Game.runtimeData.user.uid)
            {
                btn_send.gameObject.SetActive(false);
                background_L1.SetSprite("menuOption-TypeD");
            }
            else
            {
                btn_send.gameObject.SetActive(true);
                background_L1.SetSprite("menuOption-TypeA");
            }

            // Called before LevelInfoVisibility because it sets hasUserProfile.
            SetMainIcon(content.user.mainIconId, false);

            SetFlagImage(content.user.idx);

            label_index.text = content.user.idx.ToString();
            label_userName.Text = content.user.userName;
            label_userName.Commit();

            label_stage_level.text = content.user.floorName;
           
            label_stageTitle.text = content.user.floorDescription;
            label_maxAtt.text = Locale.t("LABEL_TC_76") + content.user.maxAtt;

            label_iconLevel.text = "Lv. " + content.user.level;

            LevelInfoVisibility();
        }
    }

    private void SetBindingPlatformIcon()
    {
        if (!hasUserProfile)
        {
            platformIcon.gameObject.SetActive(false);
            return;
        }

        // The badge follows the login type in Game.runtimeData.userJson.user, not a field of the
        // row's LeaderBoardData. Only qq and wechat have sprites.
        switch (Game.runtimeData.userJson.user.loginType)
        {
            case "qq":
                {
                    platformIcon.gameObject.SetActive(true);
                    platformIcon.SetSprite(string.Format("iconQQ"));
                }break;

            case "wechat":
                {
                    platformIcon.gameObject.SetActive(true);
                    platformIcon.SetSprite(string.Format("iconWechat"));
                }break;

            default:
                {
                    platformIcon.gameObject.SetActive(false);
                }break;
        }
    }


    public void onTapSend()
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);

        // OnTapSend reports whether the send was started. The button is blocked at once, but its
        // title changes to LABEL_TC_79 only in SendSuccessCallBack.
        bool canSend = LeaderBoard.GetInstance().OnTapSend(content.user.UID, this.SendSuccessCallBack, this.SendFailCallback);

        if (canSend)
        {
            content.user.isSent = true;
            btn_send.IsBlocked = true;            
        }
        else
        {
            content.user.isSent = false;
            btn_send.IsBlocked = false;
        }
    }


    public void SendSuccessCallBack()
    {
        btn_send.title_TM.text = Locale.t("LABEL_TC_79");
    }

    public void SendFailCallback()
    {
        // Clearing isSent means the next _Init of this row shows the send button unblocked.
        content.user.isSent = false;
    }

    public void OnLongTapPlayerIcon()
    {
        Debug.Log("public void OnLongTapPlayerIcon(){");
    }

    public void OnTapSwitchIcon()
    {

    }
}
