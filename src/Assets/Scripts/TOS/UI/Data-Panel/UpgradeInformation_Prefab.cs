/*
 * Builds a preview of merging up to five sacrifice cards into a target card, showing level,
 * experience, HP, attack and recovery before and after. Setup does all the work in one pass. It
 * places a card icon and totals the experience and bonus from the sacrifices. It then builds a
 * hypothetical Card from the summed experience and fills each text field from the difference
 * between the current and hypothetical cards. Green beat material marks rising values and is
 * removed otherwise, so calling Setup again resets the highlights.
 */
using UnityEngine;

public class UpgradeInformation_Prefab : ContainerObject
{
    #region Public exposed variable

    public Transform	cardIconRoot;

    public GameObject	textureObj;

    public TextContent	predict_title_TC;
    public TextContent	lv_title_TC;
	public TextContent	lv_origin_data_TC;
	public TextContent	lv_origin_max_data_TC;
	public TextContent	lv_new_data_TC;
	public TextContent	lv_new_max_data_TC;
	public TextContent	hp_title_TC;
	public TextContent	hp_data_TC;
	public TextContent	hp_new_data_TC;
	public TextContent	hp_plus_data_TC;
	public TextContent	atk_title_TC;
	public TextContent	atk_data_TC;
	public TextContent	atk_new_data_TC;
	public TextContent	atk_plus_data_TC;
	public TextContent	recover_title_TC;
	public TextContent	recover_data_TC;
	public TextContent	recover_new_data_TC;
	public TextContent	recover_plus_data_TC;
	public TextContent	gainExp_data_TC;
	public TextContent	newLv_title_TC;
	public TextContent	nextLvRemain_title_TC;
	public TextContent	nextLvRemain_data_TC;
	public TextContent	accumLv_title_TC;
	public TextContent	accumLv_data_TC;

    #endregion

	#region Private property

	private GridViewDataCardIcon 	gvdci;
	private CardIcon 				_cardicon;

	#endregion

	#region Private Variable

	private Card	card;

	private Card	_newCard;
	private int		_newLv;
	private int		_gainExp;
	private int		_gainBouns;

    #endregion

    #region Public function - Standard MonoBehavior

	public Transform	expBarContainer_T;
	public UpgradeExpBar 	expBar;

    #endregion

	#region Public function - Standard

	public void Init() { 
	}

	/// <summary>
	/// Reads sacrifices[0] through sacrifices[4], so the array needs at least five entries; null
	/// slots are skipped.
	/// </summary>
	public void Setup(Card in_card, Card[] sacrifices) { 

		Init();

		card = in_card;

		// The icon is parented under cardIconRoot, then reset to zero position and unit scale so
		// it sits at the root's origin.
		gvdci = ((GameObject)GameObject.Instantiate(Core.globalPrefab.GridViewDataCardIcon)).GetComponent<GridViewDataCardIcon>();

		gvdci.transform.parent		= cardIconRoot;
		gvdci.transform.localPosition=	Vector3.zero;
		gvdci.transform.localScale	= 	Vector3.one;
		gvdci.Setup();

		DataCardIcon dataCardIcon = new DataCardIcon(in_card);
		// Runs when the icon's prefab is initialised: hides the upgrade-bonus marker and shows the
		// level as the bottom text.
		dataCardIcon.SetInitAction((data,prefab)=>
		{
			prefab.addOn.upgradeBonus_GO.SetActive(false);
            prefab.addOn.BotText_TC.gameObject.SetActive(true);
            prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);

		});

		gvdci.Init(dataCardIcon);
		gvdci.onTap = gvdci.LongTap;
		
		_gainExp	= 0;
		_gainBouns	= 0;

		for(int i=0; i<5; i++) { 
			if (sacrifices[i] != null) { 
				_gainExp	+= sacrifices[i].predictedMergeExp;
				_gainBouns	+= sacrifices[i].bonus;

				// Only an exact match to one of the three flag values adds extra bonus; any other
				// flags value adds nothing beyond the card's own bonus.
				switch(sacrifices[i].flags) { 
					case Monster.Flag.BONUS_INC_1:	_gainBouns += 1; break;
					case Monster.Flag.BONUS_INC_2:	_gainBouns += 2; break;
					case Monster.Flag.BONUS_INC_3:	_gainBouns += 3; break;
				}
			}
		}

		// The preview card is created at the level the combined exp reaches, e.g. exp 900 plus 300
		// gained gives ExpToLevel(1200).
		_newCard			= new Card(card.monsterId, card.ExpToLevel(card.exp + _gainExp));
		_newCard.exp		= card.exp + _gainExp;
		_newCard.bonus		= card.bonus + _gainBouns;
		_newLv				= _newCard.level;



		lv_origin_max_data_TC.Text		= "/" + card.maxLevel.ToString();
		lv_origin_data_TC.Text			= card.level.ToString();
		// Right-aligns the level number against the "/max" text: its x is the max label's x minus
		// that label's rendered width and a 6-unit gap.
		lv_origin_data_TC.transform.localPosition = new Vector3(lv_origin_max_data_TC.transform.localPosition.x - (lv_origin_max_data_TC.renderer.bounds.size.x+6), 
																lv_origin_data_TC.transform.localPosition.y, lv_origin_data_TC.transform.localPosition.z);
		lv_new_max_data_TC.Text			= "/" + card.maxLevel.ToString();
		lv_new_data_TC.Text				= _newCard.level.ToString();
		lv_new_data_TC.transform.localPosition = new Vector3(lv_new_max_data_TC.transform.localPosition.x - (lv_new_max_data_TC.renderer.bounds.size.x+6), 
															 lv_new_data_TC.transform.localPosition.y, lv_new_data_TC.transform.localPosition.z);


		if (_newLv > card.level) { 
			lv_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
		} else { 
			lv_new_data_TC.removeSharedMaterial();
		}

		newLv_title_TC.Text				= Locale.t("LABEL_18_1", "@num", _newCard.levelString);
		// The title is highlighted both when the level rises and when the preview level is at or
		// past the cap.
		if (_newLv > card.level || _newLv >= card.maxLevel) { 
			newLv_title_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
		} else { 
			newLv_title_TC.removeSharedMaterial();
		}

		gainExp_data_TC.Text			= "+" + Common.number(_gainExp) + " Exp";
		if (_gainExp > 0) { 
			gainExp_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
		} else { 
			gainExp_data_TC.removeSharedMaterial();
		}

		expBar.Setup(expBarContainer_T, new Rect(24f, 10f, 392f, 22f), new Vector2(440f, 42f));
		// Both bar values are fractions of the current level's span, e.g. 30 of 120 exp gives
		// 0.25; the third argument marks a level-up.
		expBar.SetExp((float)card.currentLevelExp/(float)card.currentLevelMaxExp, (float)_newCard.currentLevelExp/(float)_newCard.currentLevelMaxExp, (_newLv > card.level)? true:false);
		// Hidden once either the current or the preview card is at its max level, since there is
		// no next level to reach.
		if (card.level >= card.maxLevel || _newLv >= _newCard.maxLevel) { 
			nextLvRemain_data_TC.gameObject.SetActive(false);
			nextLvRemain_title_TC.gameObject.SetActive(false);
		} else { 
			nextLvRemain_data_TC.gameObject.SetActive(true);
			nextLvRemain_title_TC.gameObject.SetActive(true);

			// Remaining is the preview card's accumulated exp for its next level minus the total
			// exp after merging.
			nextLvRemain_data_TC.Text = Common.number(_newCard.accumulativeLevelMaxExp - (card.exp + _gainExp)) + " Exp";
		}
		// _newCard.exp was set to card.exp + _gainExp, so this yields the same gain and the
		// accumulated total matches.
		_gainExp						= (_newCard.exp - card.exp);
		accumLv_data_TC.Text			= Common.number(card.exp + _gainExp) + " Exp";    
		if (_gainExp > 0) { 
			accumLv_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
		} else { 
			accumLv_data_TC.removeSharedMaterial();
		}


		hp_data_TC.Text					= card.HP.ToString();
		atk_data_TC.Text			    = card.attack.ToString();
		recover_data_TC.Text			= card.recover.ToString();

		// The plus fields show the raw difference, e.g. HP 500 rising to 620 gives "(+120)".
		hp_plus_data_TC.Text			= "(+" + (_newCard.HP - card.HP) + ")";
		atk_plus_data_TC.Text			= "(+" + (_newCard.attack - card.attack) + ")";
		recover_plus_data_TC.Text		= "(+" + (_newCard.recover - card.recover) + ")";

		hp_new_data_TC.Text				= _newCard.HP.ToString();
		atk_new_data_TC.Text			= _newCard.attack.ToString();
		recover_new_data_TC.Text		= _newCard.recover.ToString();


		if (_newLv > card.level) { 
			hp_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
			atk_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
			recover_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
		} else { 
			hp_new_data_TC.removeSharedMaterial();
			atk_new_data_TC.removeSharedMaterial();
			recover_new_data_TC.removeSharedMaterial();
		}
	}

	#endregion
}
