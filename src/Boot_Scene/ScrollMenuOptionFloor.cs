/*
 * Fills a menu row from a Floor. It shows the title, the lock state, a status badge and a monster
 * card icon, plus a remaining-play count, a ranking icon, and labels for waves, suggested level,
 * stamina and any cost or turn limit. Several labels alternate between two texts through
 * PresetAnimation.TextToggle, so the setters and _Init stop any existing toggle before starting a
 * new one. The cost and turn limit flags also decide which special icons show and which panel type
 * the row uses.
 */
using UnityEngine;

public class ScrollMenuOptionFloor : ScrollMenuOption {
    public CardIcon cardIcon;
    public enum Status {
        NONE = 0,
        NEW = 1,
        CLEAR = 2,
        EXTRA = 3,
    }
    
    public TextContent title_TC;
    public TextContent stamina_TC;
    public TextContent wavesAndSuggest_TC;
    public TextContent boss_TC;
    public TextContent floorRemainCount_TC;

    public tk2dSprite canAccess_Sprite;
    public tk2dSprite status_Sprite;

    public string new_SpriteName;
    public string clear_SpriteName;
    public string extra_SpriteName;

    public GameObject teamCostLimit_GO;

    public tk2dSprite[] specialIcon_Sprite;
    public tk2dSprite[] specailIconOverlay_Sprite;

    public GameObject diamondStageIcon_GO;

    public GameObject concaveBox_GO;

    /// <summary>
    /// The plain title is kept so that isLocked can restore it or alternate it with the lock
    /// message.
    /// </summary>
    private string _title;
    public string title {
        set {
            _title = value;
            title_TC.Text = value;
        }
    }

    private Floor floor;

    public bool isLocked {
        set {
            // Stopping the toggle first restores the plain title. When locked, the title
            // alternates with floor.lockedMessage in red, so floor and title must be set before
            // this setter runs.
            PresetAnimation.TextToggle.Stop(title_TC, _title);
            if (value == false) {
                canAccess_Sprite.renderer.enabled = false;
            } else {
                PresetAnimation.TextToggle.Start(title_TC, _title, Common.ColorText(floor.lockedMessage, 255, 0, 0));
                canAccess_Sprite.renderer.enabled = true;
            }
        }
    }

    public Status status {
        set {
            // The heartbeat is stopped first so that moving from NEW or EXTRA to CLEAR or NONE
            // leaves no pulse running. NONE hides the badge.
            PresetAnimation.HeartBeat.Stop(status_Sprite);
            switch (value) {
                case Status.CLEAR:
                    status_Sprite.renderer.enabled = true;
                    status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(clear_SpriteName);
                    break;
                case Status.NEW:
                    PresetAnimation.HeartBeat.Start(status_Sprite);
                    status_Sprite.renderer.enabled = true;
                    status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(new_SpriteName);
                    break;
                case Status.EXTRA:
                    PresetAnimation.HeartBeat.Start(status_Sprite);
                    status_Sprite.renderer.enabled = true;
                    status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(extra_SpriteName);
                    break;
                default:
                    status_Sprite.renderer.enabled = false;
                    break;
            }
        }
    }

    Icon rankingIcon = null;

    protected override void _Init () {
        // The order matters: floor and title are assigned before isLocked, whose setter reads
        // both.
        floor = (Floor)data;
        title = floor.name;
        int waveCount = floor.waveCount;
        int suggestedLevel = floor.suggestLevel;
        int diamondRequire = floor.diamondRequire;
        int stamina = floor.stamina;
        isLocked = floor.isLocked;
        // Cleared wins over challenge, and challenge wins over new. For example, a cleared
        // challenge floor shows the CLEAR badge.
        if (floor.isCleared) {
            status = Status.CLEAR;
        } else if (floor.isChallengeFloor) {
            status = Status.EXTRA;
        } else if (floor.isNew) {
            status = Status.NEW;
        } else {
            status = Status.NONE;
        }

        // A new card icon is created on every _Init, from the floor's monster id with 0 as the
        // second Card argument.
        cardIcon = CardIcon.Create(new Card(floor.monsterId, 0), null);
        _panel.SetIcon(cardIcon.gameObject);
        cardIcon.CleanLongTap();
        cardIcon.passThrough = true;
        cardIcon.enableHover = false;

        boss_TC.Text = string.Empty;
        PresetAnimation.HeartBeat.Start(boss_TC.gameObject);
        
        
        // The row's collider is disabled while the floor is locked.
        collider.enabled = !floor.isLocked;

        // The remaining-count label is switched on only when maxPlayCount is positive; this method
        // does not switch it off otherwise.
        if(floor.maxPlayCount > 0) {
            floorRemainCount_TC.SetActive(true);

            floorRemainCount_TC.Text = Locale.t("LABEL_TC_125", "@num1", floor.remainCount, "@num2", floor .maxPlayCount);
        }

        // The ranking icon is created once per row and reused on later _Init calls; only its
        // visibility follows the floor.
        if (rankingIcon == null) {
            rankingIcon = Icon.Create(transform, IconIndex.ICON146, IconAnchor.MiddleCenter).SetCameraScale(false).SetScale(0.65f);
            rankingIcon.transform.localPosition = new Vector3(588f, -22f, -20f);      
        }
        rankingIcon.SetActive(floor.isRankingAvailable);

        string wavesText = Locale.t("LABEL_28", "@num", waveCount.ToString());
        string suggestText = Locale.t("LABEL_TC_117", "@num", suggestedLevel.ToString());
        string staminaText = Locale.t("LABEL_27_1", "@num", stamina.ToString());
        string diamondText = Locale.t("LABEL_TC_118", "@num", diamondRequire.ToString());
        // Challenge floors that need items show the required item amount in place of the stamina
        // cost.
        if (floor.isChallengeFloor && floor.requiredItemAmount > 0) {
            staminaText = Locale.t("LABEL_174", "@num", floor.requiredItemAmount.ToString());
        }

        wavesAndSuggest_TC.SetColorText(wavesText, 129, 255, 103);
        stamina_TC.SetColorText(staminaText, 37, 240, 249);

        // Stopping with the coloured base texts cancels toggles from a previous _Init and sets
        // those texts, so toggles do not pile up.
        PresetAnimation.TextToggle.Stop(wavesAndSuggest_TC, Common.ColorText(wavesText, 129, 255, 103));
        PresetAnimation.TextToggle.Stop(stamina_TC, Common.ColorText(staminaText, 37, 240, 249));

        // With both limits, two icons show. The stamina label alternates with the max team cost
        // and the waves label alternates with the turn limit, and the suggested level is not
        // shown.
        if (floor.isLimitedCost && floor.limitedTurns > 0) {
            // floor data includes both team limit and round limit
            specialIcon_Sprite[0].gameObject.SetActive(true);
            specialIcon_Sprite[0].spriteId = specialIcon_Sprite[0].GetSpriteIdByName("TeamLimit");
            specailIconOverlay_Sprite[0].spriteId = specailIconOverlay_Sprite[0].GetSpriteIdByName("TeamLimitOverlay");

            specialIcon_Sprite[1].gameObject.SetActive(true);            
            specialIcon_Sprite[1].spriteId = specialIcon_Sprite[1].GetSpriteIdByName("RoundLimit");
            specailIconOverlay_Sprite[1].spriteId = specailIconOverlay_Sprite[1].GetSpriteIdByName("RoundLimitOverlay");

            PresetAnimation.TextToggle.Start(stamina_TC, Common.ColorText(staminaText, 37, 240, 249), Common.ColorText(Locale.t("MENU_98", "@num", floor.maxTeamCost.ToString()), 255, 200, 0));
            PresetAnimation.TextToggle.Start(wavesAndSuggest_TC, Common.ColorText(wavesText, 129, 255, 103), Common.ColorText(Locale.t("MENU_103", "@num", floor.limitedTurns.ToString()), 255, 200, 0));            
        } else {
            // The suggested level alternates with the wave count only when it is positive.
            if(suggestedLevel > 0) {
                PresetAnimation.TextToggle.Start(wavesAndSuggest_TC, Common.ColorText(wavesText, 129, 255, 103), Common.ColorText(suggestText, 64, 255, 51));
            }

            // A cost limit takes precedence over a turn limit, and the diamond requirement applies
            // only when neither limit is set. Example: limitedTurns 5 with no cost limit shows
            // RoundLimit in slot 0 and alternates the stamina label with the turn count.
            if (floor.isLimitedCost) {
                specialIcon_Sprite[0].gameObject.SetActive(true);
                specialIcon_Sprite[0].spriteId = specialIcon_Sprite[0].GetSpriteIdByName("TeamLimit");
                specailIconOverlay_Sprite[0].spriteId = specailIconOverlay_Sprite[0].GetSpriteIdByName("TeamLimitOverlay");
                specialIcon_Sprite[1].gameObject.SetActive(false);

                PresetAnimation.TextToggle.Start(stamina_TC, Common.ColorText(staminaText, 37, 240, 249), Common.ColorText(Locale.t("MENU_98", "@num", floor.maxTeamCost.ToString()), 255, 200, 0));
            } else if (floor.limitedTurns > 0) {
                specialIcon_Sprite[0].gameObject.SetActive(true);
                specialIcon_Sprite[0].spriteId = specialIcon_Sprite[0].GetSpriteIdByName("RoundLimit");
                specailIconOverlay_Sprite[0].spriteId = specailIconOverlay_Sprite[0].GetSpriteIdByName("RoundLimitOverlay");
                specialIcon_Sprite[1].gameObject.SetActive(false);

                PresetAnimation.TextToggle.Start(stamina_TC, Common.ColorText(staminaText, 37, 240, 249), Common.ColorText(Locale.t("MENU_103", "@num", floor.limitedTurns.ToString()), 255, 200, 0));
            } else if (diamondRequire > 0) {
                PresetAnimation.TextToggle.Start(stamina_TC, Common.ColorText(staminaText, 37, 240, 249), Common.ColorText(diamondText, 255, 200, 0));
                specialIcon_Sprite[0].gameObject.SetActive(false);
                specialIcon_Sprite[1].gameObject.SetActive(false);
                diamondStageIcon_GO.SetActive(true);
            } else {
                specialIcon_Sprite[0].gameObject.SetActive(false);
                specialIcon_Sprite[1].gameObject.SetActive(false);
                diamondStageIcon_GO.SetActive(false);
            }
        }


        // Challenge floors always use TYPE_D and a white shining border, even if they also have
        // limits. Floors with a cost or turn limit use TYPE_B, and all others use TYPE_A.
        if (floor.isChallengeFloor) {
            _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_D;

            
            cardIcon.SetShinningBorder(true, Color.white);
        } else if (floor.isLimitedCost || floor.limitedTurns > 0) {
            _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_B;

        } else {
            _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
        }
    }

    private void _textAnimation(string wavesText, string suggestText) {
        PresetAnimation.TextToggle.Stop(wavesAndSuggest_TC, wavesText);
        // An empty suggestText leaves the wave text fixed; otherwise the two texts alternate.
        if(suggestText == string.Empty) {
            wavesAndSuggest_TC.Text = wavesText;
        } else {
            PresetAnimation.TextToggle.Start(wavesAndSuggest_TC, wavesText, suggestText);
        }
    }
}
