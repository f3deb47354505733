/*
 * Shows the chosen partner with its sprite, name, description and a row of rarity stars, and asks
 * the player to confirm. WillEnter picks the sprite from Game.runtimeData.selectedPartner and
 * attaches the OK and cancel handlers, which OnExitDidFinish removes again. OK registers the
 * account with the name, partner and credentials gathered by the earlier views, then goes to the
 * world map. Cancel returns to partner selection.
 */
using UnityEngine;
using TOS;
using TextMeshUnity = UnityEngine.TextMesh;

public class Register_PartnerConfirm_View : View
{
	public GameObject rareStars;

	public ContainerObject onlyTitleBar;
	public tk2dTextMesh onlyTitle_TM;

	public ContainerObject container;
	public TextMeshUnity title_TM;

	public TextContent monsterName_TM;
	public TextContent monsterDescription_TM;

	public SingleButton_Prefab btn_OK;
	public SingleButton_Prefab btn_CANCEL;

	public string earth_SpriteName;
	public string fire_SpriteName;
	public string water_SpriteName;
	public tk2dSprite spriteTexture;

	private int _earth_SpriteId;
	private int _fire_SpriteId;
	private int _water_SpriteId;


	public override void Setup (ViewData data = null)
	{
		base.Setup(data);
	}

	int _star;
	/// <summary>
	/// Setting this spawns _star star icons, so _star must be set first. Each star sits 30 units
	/// right of the one before, with effect delays of 1, 1.15, 1.3 and so on.
	/// </summary>
	Monster.RareType _rare
	{
		set
		{
			for (int i = 0; i < _star; i++)
			{
				RareStarIcon rare = ResourcesManager.PrefabLoader.Load<RareStarIcon>(ResourcesManager.PrefabLoader.ID.CardViewRareStar_Prefab);
				rare.transform.parent = rareStars.transform;
				rare.transform.localPosition = new Vector3(i * 30f, 0, 0);
				rare.transform.localScale = new Vector3(1, 1, 1);
				
				rare.effectFlash_PS.startDelay = 1f + (i * 0.15f);
				rare.effectBright_PS.startDelay = 1f + (i * 0.15f);
				
				rare.SetRare(value);
				
				// The first two stars play their effects at half tint alpha. The rest get zero
				// tint alpha, no playback, and a sprite at 0.6 alpha.
				if (i < 2)
				{
					Color c = rare.effectBright_PS.renderer.material.GetColor("_TintColor");
					rare.effectBright_PS.renderer.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, 0.5f));
					
					c = rare.effectFlash_PS.renderer.material.GetColor("_TintColor");
					rare.effectFlash_PS.renderer.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, 0.5f));
					
					rare.effectBright_PS.Play();
					rare.effectFlash_PS.Play();
				}
				else
				{
					Color c = rare.effectBright_PS.renderer.material.GetColor("_TintColor");
					rare.effectBright_PS.renderer.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, 0f));
					
					c = rare.effectFlash_PS.renderer.material.GetColor("_TintColor");
					rare.effectFlash_PS.renderer.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, 0f));
					
					rare.gameObject.GetComponent<tk2dBaseSprite>().color = new Color(1f, 1f, 1f, 0.6f);
				}
			}
			
			// Shifts the row left by 15 units per star. With 5 stars the row sits at x -75, so the
			// stars span -75 to 45.
			Vector3 v = rareStars.transform.localPosition;
			rareStars.transform.localPosition = new Vector3(-15 * _star, v.y, v.z);
		}
	}
	
	public override void WillEnter ()
	{
		title_TM.text = Locale.t("LABEL_2");

		// Each button's current title text is used as its locale key.
		btn_OK.SetUp(Locale.t(btn_OK.title_TM.text));
		btn_CANCEL.SetUp(Locale.t(btn_CANCEL.title_TM.text));

		this._fire_SpriteId = spriteTexture.GetSpriteIdByName(fire_SpriteName);
		this._earth_SpriteId = spriteTexture.GetSpriteIdByName(earth_SpriteName);
		this._water_SpriteId = spriteTexture.GetSpriteIdByName(water_SpriteName);
		
		// GRASS uses the earth sprite. A partner outside these three cases keeps the sprite it had
		// before.
		switch (Game.runtimeData.selectedPartner)
		{
		case Element.ID.FIRE:
			spriteTexture.spriteId = this._fire_SpriteId;
			Watchdog.Log(_fire_SpriteId);
			break;
			
		case Element.ID.WATER:
			spriteTexture.spriteId = this._water_SpriteId;
			Watchdog.Log(_water_SpriteId);
			break;
			
		case Element.ID.GRASS:
			spriteTexture.spriteId = this._earth_SpriteId;
			Watchdog.Log(_earth_SpriteId);
			break;
		}

		btn_OK.onTap += () => 
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

			// Registration runs inside the view-switch callback. The failure callback is the Show
			// method of a dialog built when that callback runs.
			ViewController.SwitchView(() => 
			{
				Game.Register(
					Game.runtimeData.registerName,
					Game.runtimeData.selectedPartner,
					Game.runtimeData.registrationType,
					Game.runtimeData.registrationSocialUID,
					Game.runtimeData.registrationSocialToken,
					() => 
					{
						ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
						MenuLayer.OnEnterUI();
					}, 
					new DialogBuilder(Locale.t("DIALOG_41")).Show
				);
			});

			// In tutorial mode this advances the tutorial if it is at the register step.
			if (Game.tutorialMode)
			{
				SetupTutorial();
			}
		};

		btn_CANCEL.onTap += () => 
		{
			BackPressed();
		};

		base.WillEnter ();
	}
	
	public override void OnExitDidFinish ()
	{
		// Removing the handlers here stops the += in WillEnter from adding a second copy on the
		// next entry.
		btn_OK.CleanTap();
		btn_CANCEL.CleanTap();

		base.OnExitDidFinish ();
	}

	public override float OnEnter ()
	{
		container.OnEnter(0.25f * 0.1f);

		// Uses the same partner-to-monster mapping as the selection view: WATER to 1, FIRE to 5,
		// GRASS to 9.
		switch (Game.runtimeData.selectedPartner) 
		{
		case Element.ID.FIRE:
			monsterName_TM.Text = Locale.t("MONSTER_5");
			monsterDescription_TM.Text = Locale.t("TC_MONSTER_5_DESC");
			break;
		case Element.ID.WATER:

			monsterName_TM.Text = Locale.t("MONSTER_1");
			monsterDescription_TM.Text = Locale.t("TC_MONSTER_1_DESC");
			break;
		case Element.ID.GRASS:
			monsterName_TM.Text = Locale.t("MONSTER_9");
			monsterDescription_TM.Text = Locale.t("TC_MONSTER_9_DESC");
			break;
		}

		_star = 5;
		
		_rare = Monster.RareType.PLATINUM;

		return 0.25f * 0.9f;
	}
	
	public override float OnExit()
	{
		container.OnExit(0.25f * 0.1f);
		
		return 0.25f * 0.9f;
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.REGISTER_PARTNERSELECTION);
	}

	public override void SetupTutorial ()
	{
		var step = TutorialController.currentStep;

		switch(step)
		{
		case TutorialController.Step.PHASE2_REGISTER:
			TutorialController.Continue();
			break;
		}
	}
}
