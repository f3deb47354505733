/*
 * Fills a stage row from a Stage. _Init clears stone sprites left by a previous init, then runs
 * setters in order: title stores the plain name that text toggles return to, and isLocked, status,
 * bonusType and timeLimitHour each reset their own animation or sprite before applying the new
 * state. It then adds the ranking icon, stone sprites placed right to left, a stage-type label
 * that may alternate with the remaining time, and the required-item counter. The stage field must
 * be set before bonusType runs, since that setter reads its bonusMessage.
 */
using System;

public class ScrollMenuOptionStage : ScrollMenuOption
{
    public enum Status{ NONE, NEW, CLEAR, EXTRA };

    /// <summary>
    /// Widgets of the item counter, shown by _Init only for stages with a required item.
    /// </summary>
    [Serializable]
    public class Item{
        public UnityEngine.GameObject container_GO;
        public tk2dSprite icon_Sprite;
        public TextContent count_TC;
    };

    public TextContent title_TC = null;

    /// <summary>
    /// Plain title kept so toggles started by isLocked and bonusType can alternate with it and
    /// return to it.
    /// </summary>
    private string _title;
    public string title
    {
        set
        {
            _title = value;
            title_TC.Text = value;
        }
    }
    public bool isLocked
    {
        set
        {
            // Any running toggle is stopped back to the plain title first; locked stages then
            // alternate it with red LABEL_117 and show the canAccess sprite.
            PresetAnimation.TextToggle.Stop(title_TC, _title);
            if(!value){
                canAccess_Sprite.renderer.enabled = false;
            }else{
                PresetAnimation.TextToggle.Start(title_TC, _title, Common.ColorText(Locale.t("LABEL_117"), 255, 0, 0));
                canAccess_Sprite.renderer.enabled = true;
            }
        }
    }

    public tk2dSprite status_Sprite = null;
    public string new_SpriteName;
    public string clear_SpriteName;
    public string extra_SpriteName;
    public Status status
    {
        set
        {
            // Stopped first so a reused row that was NEW stops pulsing; only NEW starts the
            // heartbeat, and NONE hides the sprite.
            PresetAnimation.HeartBeat.Stop(status_Sprite);

            switch(value){
                case Status.EXTRA:
                    status_Sprite.renderer.enabled = true;
                    status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(extra_SpriteName);
                    break;
                case Status.CLEAR:
                    status_Sprite.renderer.enabled = true;
                    status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(clear_SpriteName);
                    break;
                case Status.NEW:
                    PresetAnimation.HeartBeat.Start(status_Sprite);
                    status_Sprite.renderer.enabled = true;
                    status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(new_SpriteName);
                    break;
                default:
                    status_Sprite.renderer.enabled = false;
                    break;
            }
        }
    }

    public UnityEngine.GameObject bonusConcaveBox_Sprite;
    public TextContent bonus_TC = null;
    public UnityEngine.GameObject giftIcon_GO;

    public Stage.BonusType bonusType
    {
        set
        {
            // The gift icon is hidden first and shown again only for REWARD. A non-empty
            // bonusMessage makes the title alternate with it in white.
            giftIcon_GO.SetActive(false);
            if(value != Stage.BonusType.NONE){
                bonusConcaveBox_Sprite.renderer.enabled = true;
                switch(value){
                    case Stage.BonusType.EXP: bonus_TC.SetColorText(Locale.t("MENU_54"), new UnityEngine.Color(1, 0.77f, 0, 1)); break;
                    case Stage.BonusType.LOOT: bonus_TC.SetColorText(Locale.t("MENU_52"), new UnityEngine.Color(1, 0.77f, 0, 1)); break;
                    case Stage.BonusType.STAMINA: bonus_TC.SetColorText(Locale.t("MENU_51"), new UnityEngine.Color(1, 0.77f, 0, 1)); break;
                    case Stage.BonusType.RARE_APPEAR: bonus_TC.SetColorText(Locale.t("LABEL_136"), new UnityEngine.Color(1, 0.77f, 0, 1)); break;
                    case Stage.BonusType.FRAGMENT: bonus_TC.SetColorText(Locale.t("LABEL_166"), new UnityEngine.Color(1, 0.77f, 0, 1)); break;
                    case Stage.BonusType.REWARD:
                        giftIcon_GO.SetActive(true);
                        bonus_TC.SetColorText(Locale.t("LABEL_182"), new UnityEngine.Color(1, 0.77f, 0, 1)); break;
                }

                if(!string.IsNullOrEmpty(stage.bonusMessage)){
                    PresetAnimation.TextToggle.Start(title_TC,
                                                 _title,
                                                 Common.ColorText(stage.bonusMessage, 255, 255, 255)
                                    );
                }
            }else{
                bonusConcaveBox_Sprite.renderer.enabled = false;
                bonus_TC.Text = string.Empty;
            }
        }
    }

    private TimeSpan _timeLimitHour;
    private string _timeLimitText;
    public TimeSpan timeLimitHour
    {
        get
        {
            return _timeLimitHour;
        }
        set
        {
            _timeLimitHour = value;
            // Zero or positive spans show the box; negative spans hide it and clear the text.
            if(value.TotalSeconds >= 0){
                timeLeftConcaveBox_Sprite.renderer.enabled = true;
                _timeLimitText = string.Empty;
                // The local named days holds whole hours. Examples: 50 hours is at least 24, so
                // TotalDays 2 goes to LABEL_82; 5 hours passes 5 with LABEL_81; 30 minutes gives 0
                // hours and passes 30 with LABEL_80.
                var days = (int)value.TotalHours;
                if(days >= 24){
                    _timeLimitText = Locale.plural((int)value.TotalDays, "LABEL_82", "LABEL_82_1");
                }else if(days >= 1){
                    _timeLimitText = Locale.plural(days, "LABEL_81", "LABEL_81_1");
                }else{
                    _timeLimitText = Locale.plural((int)value.TotalMinutes, "LABEL_80", "LABEL_80_1");
                }
            }else{
                _timeLimitText = string.Empty;
                timeLeftConcaveBox_Sprite.renderer.enabled = false;
            }
            timtLimit_TC.Text = _timeLimitText;
        }
    }

    public UnityEngine.GameObject timeLeftConcaveBox_Sprite;
    public TextContent timtLimit_TC = null;

    public tk2dSprite canAccess_Sprite = null;
    public UnityEngine.Transform stoneLessContainer_T=null;
    private Stage stage;
    private Icon rankingIcon;
    /// <summary>
    /// X offset for the next stone sprite, reset to 0 at each _Init.
    /// </summary>
    private float stoneLessX = 0.0F;
    public Item item = new Item();

    public UnityEngine.GameObject stoneLessSpritePrefab;

    protected override void _Init ()
    {
        stoneLessX = 0;
        // Removes stone sprites from the previous init so a reused row does not stack them.
        foreach(UnityEngine.Transform ta in stoneLessContainer_T){
            Destroy(ta.gameObject);
        }

        stage = (Stage)data;
        title = stage.name;
        isLocked = stage.isLocked;
        // New wins over cleared; a cleared stage shows EXTRA only while its challenge is available
        // and not yet cleared, else CLEAR. A stage neither new nor cleared leaves status untouched
        // here.
        if(stage.isNew){
            status = Status.NEW;
        }else if(stage.isCleared){
            if(stage.isChallengeAvailable){
                if(stage.isChallengeCleared){
                    status = Status.CLEAR;
                }else{
                    status = Status.EXTRA;
                }
            }else{
                status = Status.CLEAR;
            }
        }
        // The bonus applies only when isBonus is set; otherwise NONE hides the bonus box.
        bonusType = stage.isBonus ? stage.bonusType : Stage.BonusType.NONE;

        if(rankingIcon == null){
            // Created once per row at a fixed local position and only toggled afterwards.
            rankingIcon = Icon.Create(transform, IconIndex.ICON146, IconAnchor.MiddleCenter).SetCameraScale(false).SetScale(0.65f);
            rankingIcon.transform.localPosition = new UnityEngine.Vector3(588, -22, -20);
        }
        rankingIcon.SetActive(stage.isRankingAvailable);

        // One or two stones per type, e.g. NoGrassAndFire adds fire-less at x 0 and earth-less at
        // x -40; unlisted types add none.
        switch(stage.stoneType){
            case Stage.StoneType.NoHeart:
                _AddStone("heal-less");
                break;
            case Stage.StoneType.NoGrassAndFire:
                _AddStone("fire-less");
                _AddStone("earth-less");
                break;
            case Stage.StoneType.NoWaterAndGrass:
                _AddStone("earth-less");
                _AddStone("water-less");
                break;
            case Stage.StoneType.NoWaterAndFire:
                _AddStone("fire-less");
                _AddStone("water-less");
                break;
            case Stage.StoneType.NoLight:
                _AddStone("light-less");
                break;
            case Stage.StoneType.NoDark:
                _AddStone("dark-less");
                break;
            case Stage.StoneType.NoLightAndDark:
                _AddStone("dark-less");
                _AddStone("light-less");
                break;
            case Stage.StoneType.NoFire:
                _AddStone("fire-less");
                break;
            case Stage.StoneType.NoGrass:
                _AddStone("earth-less");
                break;
            case Stage.StoneType.NoWater:
                _AddStone("water-less");
                break;
        }

        // Span between stage.displayTime and UtcNow from Common.timeDifference; its sign decides
        // whether a time text shows.
        timeLimitHour = Common.timeDifference(stage.displayTime, Common.UtcNow);

        PresetAnimation.TextToggle.Stop(timtLimit_TC, _timeLimitText);
        // Non-normal stages get a type label; DAILY and WEEKDAY share LABEL_132, TIME_LIMIT and
        // UNLOCK_SOON share LABEL_160, and unlisted types leave it empty.
        if(stage.type != Stage.Type.NORMAL){
            string type = string.Empty;
            switch(stage.type){
                case Stage.Type.DAILY: type = Locale.t("LABEL_132"); break;
                case Stage.Type.UNLIMITED: type = Locale.t("LABEL_134"); break;
                case Stage.Type.URGENT: type = Locale.t("LABEL_135"); break;
                case Stage.Type.WEEKDAY: type = Locale.t("LABEL_132"); break;
                case Stage.Type.WEEKLY: type = Locale.t("LABEL_133"); break;
                case Stage.Type.WEEKEND: type = Locale.t("LABEL_131"); break;
                case Stage.Type.ONEOFF: type = Locale.t("LABEL_159"); break;
                case Stage.Type.TIME_LIMIT:
                case Stage.Type.UNLOCK_SOON: 
                    type = Locale.t("LABEL_160"); break;
            }
            // With a non-negative time the label alternates with the time text, or only the time
            // shows if the label is empty; otherwise only the label shows, and the box reappears
            // only when the label is non-empty.
            if(timeLimitHour.TotalSeconds >= 0){
                if(type == string.Empty){
                    timtLimit_TC.Text = _timeLimitText;
                }else{
                    PresetAnimation.TextToggle.Start(timtLimit_TC, _timeLimitText, type);
                }
                timeLeftConcaveBox_Sprite.renderer.enabled = true;
            }else{
                timtLimit_TC.Text = type;
                if(type.Length > 0){
                    timeLeftConcaveBox_Sprite.renderer.enabled = true;
                }
            }
            // Only non-normal stages change the collider here, enabling it for unlocked stages.
            collider.enabled = !stage.isLocked;
        }

        // アイテム
        if(stage.requiredItemId > 0 && (stage.isChallengeAvailable || stage.itemCollected > 0)){
            item.container_GO.SetActive(true);
            item.icon_Sprite.SetSprite(Game.database.storyItem_SpriteName[stage.requiredItemId]);
            item.count_TC.Text = stage.itemCollected + "/" + stage.requiredItemCollectLimit;
        }else{
            item.container_GO.SetActive(false);
        }
    }

    /// <summary>
    /// Instantiates the stone prefab, sets its sprite by name, parents it to stoneLessContainer_T
    /// at stoneLessX, then moves stoneLessX 40 units left for the next stone.
    /// </summary>
    private void _AddStone(string spriteName)
    {
        // 無
        var tem = Instantiate(stoneLessSpritePrefab) as UnityEngine.GameObject;
        tk2dSprite ts = tem.GetComponent<tk2dSprite>();
        ts.spriteId = ts.GetSpriteIdByName(spriteName);
        ts.transform.parent = stoneLessContainer_T;
        ts.transform.localPosition = new UnityEngine.Vector3(stoneLessX, 0, 0);
        stoneLessX -= 40;
    }
}
