/*
 * Plays the animated result of a card upgrade: experience fills level by level, and each level-up
 * redraws the level and stat values with particles, sounds and scale pulses.
 * UpgradeCardInformation snapshots a card's level, experience and stats, so the before values stay
 * fixed while a working card advances. Setup must run first to fill the before fields and build
 * the icon and progress bar. Run then fills one level per call, chaining ResetInformation and
 * itself until the gained experience is used up. Final stats come from the card in the user's
 * inventory. Stop and Skip cut the animation short and jump to that card's current values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain value holder; the full constructor takes values that may differ from the card's own, while
/// the card constructor copies the card's values as they are now.
/// </summary>
public class UpgradeCardInformation
{
	public Card 	card;
	public int 		maxLevel;
	public int 		level;
	public int		hp;
	public int		atk;
	public int		rcv;
	public int		maxExp;
	public int		exp;
    public int      skillLevel;


	public UpgradeCardInformation(Card card, int maxLevel, int level, int maxExp, int exp, int hp, int atk, int rcv, int skillLevel)
	{
		this.card			= card;
		this.maxLevel		= maxLevel;
		this.level			= level;
		this.hp				= hp;
		this.atk			= atk;
		this.rcv			= rcv;
		this.maxExp			= maxExp;
		this.exp			= exp;
        this.skillLevel     = skillLevel;
	}

	public UpgradeCardInformation(Card card) 
	{ 
		this.card			= card;
		this.maxLevel		= card.maxLevel;
		this.level			= card.level;
		this.hp				= card.HP;
		this.atk			= card.attack;
		this.rcv			= card.recover;
		// The result panel subtracts the gained total from maxExp to show the exp left to the next
		// level, so both are read as accumulated amounts.
		this.maxExp			= card.accumulativeLevelMaxExp;
		this.exp			= card.accumulativeLevelExp;
        this.skillLevel     = card.skillLevel;
	}
}

/// <summary>
/// Each private property below pairs a number with its text fields: assigning it stores the value
/// and redraws the labels, so assignments double as display updates.
/// </summary>
public class UpgradeResult_Prefab : ContainerObject
{
    #region Public exposed variable

    public Transform cardIconRoot;

    public GameObject textureObj;

    public TextContent predict_title_TC;
    public TextContent lv_title_TC;
    public TextContent lv_origin_data_TC;
    public TextContent lv_origin_max_data_TC;
    public TextContent lv_new_data_TC;
    public TextContent lv_new_max_data_TC;
    public TextContent hp_title_TC;
    public TextContent hp_data_TC;
    public TextContent hp_new_data_TC;
    public TextContent hp_plus_data_TC;
    public TextContent atk_title_TC;
    public TextContent atk_data_TC;
    public TextContent atk_new_data_TC;
    public TextContent atk_plus_data_TC;
    public TextContent recover_title_TC;
    public TextContent recover_data_TC;
    public TextContent recover_new_data_TC;
    public TextContent recover_plus_data_TC;
    public TextContent gainExp_data_TC;
    public TextContent newLv_title_TC;
    public TextContent nextLvRemain_title_TC;
    public TextContent nextLvRemain_data_TC;
    public TextContent accumLv_title_TC;
    public TextContent accumLv_data_TC;
    public GameObject upgradeBonusPanel_GO;
    public TextContent upgradeBonus_TC;
    public TextContent percentage_TC;
    public ParticleSystem levelUp_particales;
    public ParticleSystem cardIcon_particales;

    #endregion

	#region Private property

	private CardIcon 				_cardicon;

    #endregion

	#region Private Variable

	private Card	card;

	private Card 	_newCard;
	private int		_newLv;
	private int		_gainTotalExp;
	private int 	_thisGainTotalExp;

    /// <summary>
    /// Must be set before _afterLV, whose title text and the _gainExp cap check compare against
    /// maxLV.
    /// </summary>
    private int _maxLV
    {
        set
        {
            maxLV               = value;
            lv_origin_max_data_TC.Text = "/" + value;
            lv_new_max_data_TC.Text = "/" + value;
        }
    }
    private int _beforeLV
    {
        set
        {
            beforeLv = value;
            lv_origin_data_TC.Text = value.ToString();
            lv_origin_data_TC.transform.localPosition = new Vector3(lv_origin_max_data_TC.transform.localPosition.x - (lv_origin_max_data_TC.renderer.bounds.size.x + 6), 
                                                                    lv_origin_data_TC.transform.localPosition.y, lv_origin_data_TC.transform.localPosition.z);
        }
    }
    /// <summary>
    /// Compares against beforeLv, so _beforeLV has to be assigned first; at or above maxLV the
    /// title shows a localized label instead of the number.
    /// </summary>
    private int _afterLV
    {
        get
        {
            return afterLV;
        }
        set
        {
            afterLV             = value;
            lv_new_data_TC.Text = value.ToString();
            newLv_title_TC.Text = Locale.t("LABEL_18_1", "@num", value >= maxLV ? Locale.t("LABEL_67") : value.ToString());


            lv_new_data_TC.transform.localPosition = new Vector3(lv_new_max_data_TC.transform.localPosition.x - (lv_new_max_data_TC.renderer.bounds.size.x + 6),
                                                                 lv_new_data_TC.transform.localPosition.y, lv_new_data_TC.transform.localPosition.z);

            if(value > beforeLv)
            {
                newLv_title_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
                lv_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            }
            else
            {
                newLv_title_TC.removeSharedMaterial();
                lv_new_data_TC.removeSharedMaterial();
            }
        }
    }

    private int _beforeHP
    {
        set
        {
            beforeHP            = value;
            hp_data_TC.Text     = value.ToString();
        }
    }
    /// <summary>
    /// The "(+n)" text is the difference from beforeHP, so _beforeHP must be set first; e.g. 500
    /// before and 620 after gives "(+120)" and the green highlight.
    /// </summary>
    private int _afterHP
    {
        get
        {
            return afterHP;
        }
        set
        {
            afterHP             = value;
            hp_new_data_TC.Text = value.ToString();
            hp_plus_data_TC.Text = "(+" + (value - beforeHP).ToString() + ")";

            if (value > beforeHP)
            {
                hp_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            }
            else
            {
                hp_new_data_TC.removeSharedMaterial();
            }
        }
    }

    private int _beforeATK
    {
        set
        {
            beforeATK           = value;
            atk_data_TC.Text    = value.ToString(); 
        }
    }

    /// <summary>
    /// Same pattern as _afterHP, measured against beforeATK.
    /// </summary>
    private int _afterATK
    {
        get
        {
            return afterATK;
        }
        set
        {
            afterATK            = value;
            atk_new_data_TC.Text = value.ToString();
            atk_plus_data_TC.Text = "(+" + (value - beforeATK).ToString() + ")";

            if (value > beforeATK)
            {
                atk_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            }
            else
            {
                atk_new_data_TC.removeSharedMaterial();
            }
        }
    }

    private int _beforeRCV
    {
        set
        {
            beforeRCV           = value;
            recover_data_TC.Text = value.ToString();
        }
    }

    /// <summary>
    /// Same pattern as _afterHP, measured against beforeRCV.
    /// </summary>
    private int _afterRCV
    {
        get
        {
            return afterRCV;
        }
        set
        {
            afterRCV            = value;
            recover_new_data_TC.Text = value.ToString();
            recover_plus_data_TC.Text = "(+" + (value - beforeRCV).ToString() + ")";

            if (value > beforeRCV)
            {
                recover_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            }
            else
            {
                recover_new_data_TC.removeSharedMaterial();
            }
        }
    }

    /// <summary>
    /// Setting the gain also redraws the accumulated total (_beforeEXP plus the gain) and the
    /// remaining exp, so _beforeEXP, _maxExp, afterLV and maxLV must already hold current values.
    /// </summary>
    private int _gainExp
    {
        get
        {
            return gainExp;
        }
        set
        {
            gainExp             = value;
            gainExp_data_TC.Text = "+" + Common.number(value) + " Exp";
            accumLv_data_TC.Text = Common.number(_beforeEXP + value) + " Exp";

            if (value > 0)
            {
                gainExp_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            }
            else
            {
                gainExp_data_TC.removeSharedMaterial();
            }

            // At the level cap the remaining line shows dashes instead of a number.
            if (afterLV >= maxLV)
            {
                nextLvRemain_data_TC.Text = "-- Exp";
            }
            else
            {
                // Clamped at zero: with _maxExp 1000, _beforeEXP 900 and a gain of 150 the raw
                // value is -50, shown as 0.
                int nextRemain = _maxExp - (_beforeEXP + value);
                if (nextRemain < 0)
                {
                    nextRemain = 0;
                }
                nextLvRemain_data_TC.Text = Common.number(nextRemain) + " Exp";
            }
        }
    }

    #endregion

    #region Public function - Standard

    public Transform    expBarContainer_T;

    /// <summary>
    /// Backing fields for the properties above; _beforeEXP and _maxExp come from
    /// UpgradeCardInformation's exp and maxExp.
    /// </summary>
    private int _beforeEXP;
    private int _maxExp;
    private int maxLV;
    private int beforeLv;
    private int afterLV;

    private int beforeHP;
    private int afterHP;
    private int beforeATK;
    private int afterATK;
    private int beforeRCV;
    private int afterRCV;

    private int gainExp;

    public GameObject   expBar_Prefab;
    private ProgressBar _expBar;
    private Card        _thisCard;
    private Card        _resultCard;
    private GridViewDataCardIcon gvdci;

    /// <summary>
    /// Stored by Run so Skip can finish the sequence; Skip only acts while this is set.
    /// </summary>
    private Action _onComplete;

    /// <summary>
    /// Order matters: max level before levels, before values before after values, and _gainExp
    /// last, since each setter reads fields assigned earlier.
    /// </summary>
    public void Setup(UpgradeCardInformation info, int gainExp)
    {
        _resultCard = Game.runtimeData.user.inventory.GetCard(info.card.cardId);

        // Clamps the gain so the total cannot pass the max level's exp, e.g. exp 9800, gain 500,
        // cap 10000 gives a gain of 200.
        if (info.exp + gainExp > info.card.maxLevelMaxExp)
        {
            gainExp = info.card.maxLevelMaxExp - info.exp;
        }

        // _gainTotalExp is consumed level by level in Run, while _thisGainTotalExp keeps the full
        // clamped gain for Skip.
        _gainTotalExp   = gainExp;
        _thisGainTotalExp = gainExp;

        _beforeEXP      = info.exp;
        _maxExp         = info.maxExp;

        _maxLV          = info.maxLevel;
        _beforeLV       = info.level;
        // The after level starts equal to the before level and is raised in ResetInformation as
        // each level is crossed.
        _afterLV        = info.level;

        _beforeHP       = info.hp;
        // After stats start at the info card's current values; level-ups tween them toward each
        // snapshot's stats, and Run finally sets them from _resultCard.
        _afterHP        = info.card.HP;
        _beforeATK      = info.atk;
        _afterATK       = info.card.attack;
        _beforeRCV      = info.rcv;
        _afterRCV       = info.card.recover;

        _gainExp        = 0;
        // Working card rebuilt from the monster id and starting exp; Run adds exp to it step by
        // step and reads its level to detect level-ups.
        _thisCard       = new Card(info.card.monsterId);
        _thisCard.exp   = info.exp; 
        _thisCard.bonus = info.card.bonus;

        _expBar = ((GameObject)GameObject.Instantiate(expBar_Prefab)).GetComponent<ProgressBar>();
        _expBar.Setup(expBarContainer_T
                    , new Rect(24f, 10f, 392f, 22f)
                    , new Vector2(440f, 42f));

        // Bar and percentage start at the starting exp's share of its current level.
        _expBar.ChangeTo(CountPercentage(_thisCard.currentLevelExp), false, 0.4f);


        percentage_TC.Text = CountPercentage(_thisCard.currentLevelExp) + "%";
        // Values 1 and 2 show the panel with different localized labels; any other value hides it
        // and clears the text.
        switch(Game.runtimeData.monsterUpgradeBonus) { 
            case 1: 
                upgradeBonusPanel_GO.SetActive(true);
                upgradeBonus_TC.SetColorText(Locale.t("LABEL_139"), new Color(1f, 1f, 0.3f, 1f)); 
                break;
            case 2: 
                upgradeBonusPanel_GO.SetActive(true);
                upgradeBonus_TC.SetColorText(Locale.t("LABEL_140"), new Color(1f, 1f, 0.3f, 1f)); 
                break;
            default: upgradeBonusPanel_GO.SetActive(false); upgradeBonus_TC.Text = string.Empty; break;
        }
        upgradeBonus_TC.SetSharedMaterial(PresetAnimation.blueYellowBeatText_M);

        gvdci = ((GameObject)GameObject.Instantiate(Core.globalPrefab.GridViewDataCardIcon)).GetComponent<GridViewDataCardIcon>();
        gvdci.transform.parent      = cardIconRoot;
        gvdci.transform.localPosition = Vector3.zero;
        gvdci.transform.localScale  = Vector3.one;
        gvdci.Setup();

        // The icon shows _resultCard; its bottom text and background are hidden here and shown
        // again when Run or Skip finishes.
        DataCardIcon dataCardIcon = new DataCardIcon(_resultCard);
        dataCardIcon.SetInitAction((data, prefab)=>
        {
            prefab.addOn.upgradeBonus_GO.SetActive(false);
            prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
            prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
            prefab.addOn.BotText_TC.SetActive(false);
        });

        gvdci.Init(dataCardIcon);
        gvdci.onTap = gvdci.LongTap;

        // Kept so ResetInformation can play the icon's shine animation.
        _cardicon = gvdci._cardIcon;
    }

    /// <summary>
    /// One level-up step: refreshes bar, level and remaining exp for the snapshot and plays
    /// effects. It then updates stats through _UpdateData, which calls onComplete.
    /// </summary>
    public IEnumerator ResetInformation(UpgradeCardInformation info, Action onComplete)
    {
        yield return new WaitForSeconds(0.15f);
        AudioController.sfx.Play(TOS.SfxId.STAGE_CLEAR);

        //- 初始化數值
        //- 更新經驗條
        //- update cardIcon
        //- 更改數值
        int percent = Mathf.FloorToInt((float)info.card.currentLevelExp / (float)info.card.currentLevelMaxExp * 100f);
        // The snapshot card's floored share of its current level is clamped to 0..100 before it
        // drives the bar.
        if (percent > 100) { percent = 100; }
        if (percent <   0) { percent =   0; }
        _expBar.ChangeTo(percent, false, 0.4f);

        //PlayGoldenParticle
        percentage_TC.Text = percent + "%";
        levelUp_particales.GetComponent<MonsterLvUpEffect>().IntEffect(cardIconRoot.position + new Vector3(51f, -51f, 0f), 2f, 0.65f, 40);
        levelUp_particales.Play();

        yield return new WaitForSeconds(0.9f);
        cardIcon_particales.Play();
        _cardicon.PlayAnimationShinning();

        //更改數值
        _maxExp         = info.maxExp;
        _afterLV        = info.level;
        // Reassigns the property to itself so its setter redraws the gain and remaining-exp texts
        // with the new _maxExp and afterLV.
        _gainExp        = _gainExp;

        _ScaleUpAndDown(lv_new_data_TC.gameObject);
        // The level title pulses only when the snapshot is not at its card's max level.
        if (info.level != info.card.maxLevel)
        {
            _ScaleUpAndDown(newLv_title_TC.gameObject);
        }

        yield return new WaitForSeconds(0.15f);
        // At the max level the level-up animation plays first, and stat updating waits for its
        // step-one callback.
        if(info.level == info.maxLevel)
        {
            CardLvUpAnimation cardLvUpAnimation = ((GameObject)GameObject.Instantiate(cardLvUpPrefab)).GetComponent<CardLvUpAnimation>();
            cardLvUpAnimation.transform.parent = transform;
            cardLvUpAnimation.transform.localPosition = new Vector3(0f, 310f, -1500f);

            AudioController.sfx.Play(TOS.SfxId.MONSTER_LEVEL_UP);
            cardLvUpAnimation.PlayStep1(()=>
            {
                StartCoroutine(_UpdateData(info, onComplete));
            }, _thisCard);
        
        }
        else
        {
            StartCoroutine(_UpdateData(info, onComplete));
        }
    }


    /// <summary>
    /// Waits one frame, then tweens HP, attack and recovery from their shown values to the snapshot
    /// card's stats without tick sounds. It calls onComplete 0.4 seconds later, once those
    /// 0.4-second tweens have run.
    /// </summary>
    private IEnumerator _UpdateData(UpgradeCardInformation info, Action onComplete)
    {
        yield return null;

        AudioController.sfx.Play(TOS.SfxId.MONSTER_DATA_UP);

        _ScaleUpAndDown(hp_new_data_TC.gameObject);
        _ValueChange(_afterHP, info.card.HP, false, (float hp) => { _afterHP = (int)hp; });

        _ScaleUpAndDown(atk_new_data_TC.gameObject);
        _ValueChange(_afterATK, info.card.attack, false, (float atk) => { _afterATK = (int)atk; });

        _ScaleUpAndDown(recover_new_data_TC.gameObject);
        _ValueChange(_afterRCV, info.card.recover, false, (float rcv) => { _afterRCV = (int)rcv; }, ()=>{
        });

        yield return new WaitForSeconds(0.4f);

        onComplete();
    }

    private void _ScaleUpAndDown(GameObject go)
    {
        // Pulses the object to 1.8 by 1.5 and back to 1, each leg taking about 0.27 seconds.
        iTween.ScaleTo(go, iTween.Hash("x", 1.8f,
                                       "y", 1.5f,
                                       "time", 0.26666668f,
                                       "oncomplete", (Action<object>)((newVal)=>
                                        {
                                            iTween.ScaleTo(go, iTween.Hash("x", 1f,
                                                                            "y", 1f,
                                                                            "time", 0.26666668f)); 

                                        })));
    }

    public void Run(Action onComplete)
    {
        _onComplete = onComplete;
        
        // Gain for this step is the smaller of the remaining gain and the room left in the current
        // level: with 70 of 100 filled and 50 to give, it is 30.
        int thisLevelGain = _gainTotalExp > _thisCard.currentLevelMaxExp - _thisCard.currentLevelExp ? _thisCard.currentLevelMaxExp - _thisCard.currentLevelExp : _gainTotalExp;
        int thisGainExp = _gainExp;

        if (thisLevelGain > 0)
        {
            _ValueChange(_thisCard.currentLevelExp, _thisCard.currentLevelExp + thisLevelGain, true, (float val) =>
                {
                    // Shown gain is the gain before this step plus how far the tween has moved,
                    // e.g. a tween at 85 from a start of 70 adds 15.
                    _gainExp = thisGainExp + ((int)val - _thisCard.currentLevelExp);
                    _expBar.ChangeTo(CountPercentage((int)val), false, 0.4f);
                    percentage_TC.Text = CountPercentage((int)val) + "%";
                },
                () =>
                {
                    // After the tween, the consumed exp moves from the remaining pool into
                    // _thisCard; in the example, 20 remains.
                    _gainTotalExp = _gainTotalExp - thisLevelGain;
                    _thisCard.exp = _thisCard.exp + thisLevelGain;

                    //判斷是否ResetInformation (Skip在其他地方控制)
                    if (_afterLV < _thisCard.level)
                    {
                        // Snapshot of _thisCard after its level rose past the shown level; once
                        // its level-up step finishes, Run repeats with what is left of the gain.
                        var thisInfo = new UpgradeCardInformation(_thisCard);
                        StartCoroutine(ResetInformation(thisInfo,()=> { 
                            Run(onComplete);
                        }));                           
                    }
                    //Run End
                    else
                    {
                        // Final stats come from the inventory card, not from _thisCard.
                        _afterHP = _resultCard.HP;
                        _afterATK = _resultCard.attack;
                        _afterRCV = _resultCard.recover;

                        gvdci.addOn.BotText_TC.SetActive(true);
                        gvdci.addOn.textBackground_Sprite.gameObject.SetActive(true);
                        onComplete();
                    }
                }
            );
        }
        else
        {
            // With nothing left to add this step, the display ends at once on the inventory card's
            // stats.
            _afterHP = _resultCard.HP;
            _afterATK = _resultCard.attack;
            _afterRCV = _resultCard.recover;

            gvdci.addOn.BotText_TC.SetActive(true);
            gvdci.addOn.textBackground_Sprite.gameObject.SetActive(true);

            onComplete();
        }

    }

    /// <summary>
    /// Floored share of _thisCard's current level, e.g. 45 of 120 gives 37; unlike ResetInformation
    /// it does not clamp.
    /// </summary>
    public int CountPercentage(int current)
    {
        return Mathf.FloorToInt((float)current / (float)_thisCard.currentLevelMaxExp * 100f);
    }

    #endregion

    #region audio related functions

    /// <summary>
    /// Number of tick sounds spread over one tween's range.
    /// </summary>
    private int _audioPlayCount = 7;
    private float _lastAudioPlayedValue;

    /// <summary>
    /// Tweens a float over 0.4 seconds on this object and reports each step to onUpdate; resetting
    /// _lastAudioPlayedValue to -1 makes a tween's first update play a tick.
    /// </summary>
    private void _ValueChange(float fromVal, float toVal, bool playAudio, Action<float> onUpdate, Action onComplete = null, TOS.SfxId audioId = TOS.SfxId.DATA_CHANGE)
    {
        _lastAudioPlayedValue = -1f;
        iTween.ValueTo(this.gameObject, iTween.Hash("from", fromVal,
                                                 "to", toVal,
                                                 "time", 0.4f,
                                                 "onupdate", (Action<object>)((newVal) =>
                                                 {
                                                     if (onUpdate != null)
                                                     {
                                                         onUpdate((float)newVal);
                                                     }

                                                     if (playAudio == true)
                                                     {
                                                         // Ticks are spaced from 0 rather than from fromVal,
                                                         // so the interval is toVal divided by
                                                         // _audioPlayCount.
                                                         _PlayDataChangeAudio(0f, toVal, (float)newVal, audioId);
                                                     }
                                                 }),
                                                 "oncomplete", (Action<object>)((newVal) =>
                                                 {
                                                     if (onComplete != null)
                                                     {
                                                         onComplete();
                                                     }
                                                 })));
    }

    private void _PlayDataChangeAudio(float fromValue, float toValue, float currentValue, TOS.SfxId audioId = TOS.SfxId.DATA_CHANGE)
    {
        if (fromValue == toValue)
        {
            return;
        }
        currentValue = Mathf.Abs(currentValue);
        fromValue = Mathf.Abs(fromValue);
        toValue = Mathf.Abs(toValue);

        // E.g. toValue 70 gives an interval of 10, so a tick plays on the first update and then
        // each time the value has moved 10 past the last tick.
        float audioPlayInterval = (toValue - fromValue) / _audioPlayCount;

        if (_lastAudioPlayedValue < fromValue)
        {
            _lastAudioPlayedValue = currentValue;
            _PlayDataChangeAduio(audioId);
        }

        if (_lastAudioPlayedValue + audioPlayInterval <= currentValue)
        {
            _lastAudioPlayedValue = currentValue;
            _PlayDataChangeAduio(audioId);
        }
    }

    private void _PlayDataChangeAduio(TOS.SfxId audioId = TOS.SfxId.DATA_CHANGE)
    {
        AudioController.sfx.Play(audioId);
    }

    /// <summary>
    /// Stops tweens and coroutines on this object and draws the final state straight from the
    /// inventory card of the current upgrade target, without effects.
    /// </summary>
    public void Stop()
    {
        iTween.Stop(gameObject);
        StopAllCoroutines();
        // timeScale is global, so this also sets timing for every scaled timer in the game.
        Time.timeScale = 1f;

        var resultInfo = new UpgradeCardInformation(Game.runtimeData.user.inventory.GetCard(Game.runtimeData.monsterUpgradeTarget.cardId));
        int percent = Mathf.FloorToInt((float)resultInfo.card.currentLevelExp / (float)resultInfo.card.currentLevelMaxExp * 100f);
        _expBar.ChangeTo(percent, false, 0.4f);
        percentage_TC.Text = percent + "%";

        _maxExp = resultInfo.maxExp;
        _afterLV = resultInfo.level;
        // Self-assignment redraws the gain and remaining-exp texts with the new _maxExp and level.
        _gainExp = _gainExp;

        _afterHP = resultInfo.hp;
        _afterATK = resultInfo.atk;
        _afterRCV = resultInfo.rcv;
    }

    /// <summary>
    /// Does nothing unless Run has stored a completion callback; the callback is cleared after it
    /// runs, so later calls return early.
    /// </summary>
    public void Skip()
    {
        if (_onComplete != null)
        {
            iTween.Stop(gameObject);
            StopAllCoroutines();
            Time.timeScale = 1f;

            //Resutl Skip
            gainExp = _thisGainTotalExp;
            var resultInfo = new UpgradeCardInformation(Game.runtimeData.user.inventory.GetCard(Game.runtimeData.monsterUpgradeTarget.cardId));
            // Replays one level-up step against the inventory card's final values, then shows the
            // icon text and finishes.
            StartCoroutine(ResetInformation(resultInfo, () =>
                {
                    gvdci.addOn.BotText_TC.SetActive(true);
                    gvdci.addOn.textBackground_Sprite.gameObject.SetActive(true);
                    _onComplete();
                    _onComplete = null;
                }));
            
        }
    }

    #endregion

    #region LV up related variable

    /// <summary>
    /// Instantiated under this object by ResetInformation when the max level is reached.
    /// </summary>
    public GameObject cardLvUpPrefab;

    #endregion
}
