/*
 * Shows a modal card-options overlay with a user info block, a card info block with an icon, and a
 * column of option buttons. The panel slides in from the side over a fading dark background. The
 * static Prompt overloads forward to the single registered instance, whose _Prompt stores the
 * user, card, options and exit label and then starts _PromptFlow to build and animate the panel.
 * Choosing a dismissing option or pressing back runs _Dismiss, which removes tutorial hints and
 * plays the reverse animation before deactivating the object. promptBlock stays true during both
 * transitions, so callers can tell when the panel is mid-animation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TOS;
public class CardOptions_View : MonoBehaviour {
    /// <summary>
    /// Set in Start and read by every static member, so Start must have run before any Prompt call.
    /// </summary>
    static CardOptions_View _instance;
    /// <summary>
    /// False when no instance exists; otherwise true from the start of _Prompt or _Dismiss until
    /// the matching tween's oncomplete clears it.
    /// </summary>
    public static bool promptBlock {
		get {
            if (_instance == null) return false;
            return _instance._promptBlock;
        }
    }
    bool _promptBlock;
    public tk2dSprite background_Sprite;
    public GameObject contentContainer_GO;
        public GameObject cardInfoContainer_GO;
            public GameObject userInfoContainer_GO;
            public GameObject optionsContainer_GO;
    public Transform cardIconContainer_T;
    public float cardOptionPadding;
    public Overlay_CardOptions_BasicInfo overlay_CardOptions_BasicInfo; 
	public Overlay_CardOptions_UserInfo overlay_CardOptions_UserInfo;


    bool _isUser = false;
    /// <summary>
    /// Write-only. A non-null user fills the user overlay and marks the block for layout in
    /// _PromptFlow; null parks the container at (-1000,-1000,-1000), away from the positions
    /// _PromptFlow assigns.
    /// </summary>
    BaseUser _user {
        set {
            if (value != null) {
                _isUser = true;
		    	overlay_CardOptions_UserInfo.SetCard(value);
            } else {
                _isUser = false;
                userInfoContainer_GO.transform.localPosition = new Vector3(-1000, -1000, -1000);
            }
        }
    }

    bool _isCard = false;
    GridViewDataCardIcon _cardIcon;
    /// <summary>
    /// Write-only. A non-null card fills the basic info overlay and reinitialises the shared icon
    /// with new data whose init action hides the upgrade bonus and shows the level as bottom text;
    /// null parks the card block the way _user does.
    /// </summary>
    Card _card {
        set {
            if (value != null) {
                _isCard = true;
	            overlay_CardOptions_BasicInfo.SetCard(value);
                _cardIcon.Setup();
                DataCardIcon data = new DataCardIcon(value);
                data.SetInitAction(delegate (DataCardIcon _data, GridViewDataCardIcon prefab) {
                    prefab.addOn.upgradeBonus_GO.SetActive(false);
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
                });
                _cardIcon.Init(data);
            } else {
                _isCard = false;
                cardInfoContainer_GO.transform.localPosition = new Vector3(-1000, -1000, -1000);
            }
        }
    }

    /// <summary>
    /// Inner CardIcon of the loaded grid icon, or null before any instance has started.
    /// </summary>
    public static CardIcon cardIcon {
        get {
            if (_instance != null) {
                return _instance._cardIcon._cardIcon;
            }
            return null;
        }
    }

    /// <summary>
    /// Loads one grid icon that every prompt reuses, then deactivates the object so nothing shows
    /// until _Prompt reactivates it.
    /// </summary>
    public void Start() {
        _instance = this;
        
        _cardIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
        _cardIcon.transform.parent = cardIconContainer_T;
        _cardIcon.transform.localPosition = Vector3.zero;
        _cardIcon.transform.localScale = Vector3.one;
        _cardIcon.enableLongTap = false;

        overlay_CardOptions_BasicInfo.Setup();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// These overloads default the exit label to the localized LABEL_CANCEL and wrap a single
    /// option in a new list.
    /// </summary>
    public static void Prompt(BaseUser user, Card card, Option option) {
        Prompt(user, card, option, Locale.t("LABEL_CANCEL"));
    }

    public static void Prompt(BaseUser user, Card card, Option option, string exitTitle) {
        List<Option> options = new List<Option>();
        options.Add(option);
        _instance._Prompt(user, card, options, exitTitle);
    }

    public static void Prompt(BaseUser user, Card card, List<Option> options, string exitTitle) {
        _instance._Prompt(user, card, options, exitTitle); 
    }
    public static void Prompt(BaseUser user, Card card, System.Collections.Generic.List<Option> options) {
        _instance._Prompt(user, card, options, Locale.t("LABEL_CANCEL")); 
    }

    void _Prompt(BaseUser user, Card card, List<Option> options, string exitTitle) {
        // Activates first because a coroutine cannot be started on an inactive GameObject. The
        // setters also run before _PromptFlow, which reads _isUser and _isCard.
        gameObject.SetActive(true);
        _user = user;
        _card = card;
        _options = options;
        _exitTitle = exitTitle;
        _promptBlock = true;

        StartCoroutine(_PromptFlow());
    }

    void _Dismiss() {
        // Unhooks the back handler so back presses stop reaching this panel while it closes;
        // _PromptFlow registers it again on the next open.
        ViewController.SetOverlayCardOptionBackPress(null);
        _promptBlock = true;

        StartCoroutine(_DismissFlow());
    }

    IEnumerator _DismissFlow() {

        // Tutorial cleanup runs before the close animation, so masks and arrows disappear at once.
        _CleanUpToturial();

        yield return null;
        // Reverses the opening: the content slides from x 320 to 960 while the background alpha
        // falls from 0.7 to 0, both over 0.2 s.
        contentContainer_GO.transform.localPosition = new Vector3(320, contentContainer_GO.transform.localPosition.y);
        iTween.MoveTo(contentContainer_GO, iTween.Hash("x", 960, "time", 0.2f, "islocal", true));

        background_Sprite.color = new Color(0, 0, 0, 0.7f);
		iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.7f,
            "to", 0f,
            "time", 0.2f,
            "onupdate", (System.Action<object>)delegate(object newVal) {
                background_Sprite.color = new Color(0, 0, 0, (float)newVal);
		    },
            "oncomplete", (System.Action<object>)delegate(object newVal) {
                // Input is unblocked only after the fade-out finishes; z is then set to 7000 and
                // the object deactivated, in contrast to the z of 2000 used when opening.
                _promptBlock = false;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 7000);
                gameObject.SetActive(false);
            }
        ));
        
        yield return null;
    }

    List<Option> _options;
    string _exitTitle;

    IEnumerator _PromptFlow() {
        // Rows from the previous prompt are destroyed before new ones are created.
        foreach (Transform child in optionsContainer_GO.transform) {
            Destroy(child.gameObject);
        }

        if (_options == null) {
            _options = new List<Option>();
        } else {
            // Handlers are appended with +=, so an option's own action runs before the click sound
            // and, for dismissing options, before _Dismiss.
            foreach (Option option in _options) {
                if (option.dismiss) {
                    option.action += delegate {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        _Dismiss();
                    };
                } else {
                    option.action += delegate {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                    };
                }
            }
        }
        // The exit row is added after the wrapping loop, so it gets no click sound or _Dismiss and
        // only calls ViewController.Back. With a null options list it is the only row.
        _options.Add(new Option(_exitTitle, delegate {
            ViewController.Back();
        }));

        // Rows stack downward inside the options container. For example, two rows with collider
        // height 80 and padding 10 sit at y 0 and -90, leaving yPos at -180.
        float yPos = 0;
        foreach (Option option in _options) {
            ScrollMenuOptionCardOption smoco = ScrollMenuOptionCardOption.Create(option.title, option.action);
            smoco.transform.parent = optionsContainer_GO.transform;
            smoco.transform.localPosition = new Vector3(0, yPos);
			yPos -= smoco.collider.bounds.size.y;
            yPos -= cardOptionPadding;
        }

        // Blocks stack downward from y 0. With that yPos, a user info height of 100 and a card
        // info height of 150, the options go at -270 and totalHeight ends at -450.
        float totalHeight = 0;

        if (_isUser) {
            userInfoContainer_GO.transform.localPosition = new Vector3(0, totalHeight, 200);
            totalHeight -= userInfoContainer_GO.collider.bounds.size.y + cardOptionPadding;
        }
        if (_isCard) {
            cardInfoContainer_GO.transform.localPosition = new Vector3(0, totalHeight, 200);
            totalHeight -= cardInfoContainer_GO.collider.bounds.size.y + cardOptionPadding;
        }

        optionsContainer_GO.transform.localPosition = new Vector3(0, totalHeight, 200);
        totalHeight -= -yPos;

        Vector3 tempV3 = contentContainer_GO.transform.localPosition;
        // Centres the stack vertically within 960 units: a totalHeight of -450 gives y = -(960 -
        // 450) / 2 = -255.
        tempV3.y = -(960f + totalHeight) / 2;
        contentContainer_GO.transform.localPosition = tempV3;

        // Waits one frame before placing the panel in its start state, at x 960 with a transparent
        // background, then waits another frame before the tweens start.
        yield return null;

        background_Sprite.color = new Color(0, 0, 0, 0);
        contentContainer_GO.transform.localPosition = new Vector3(960f, contentContainer_GO.transform.localPosition.y);
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 2000);

        yield return null;

        iTween.MoveTo(contentContainer_GO, iTween.Hash("x", 320, "time", 0.2f, "islocal", true));

		iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f,
            "to", 0.7f,
            "time", 0.2f,
            "onupdate", (System.Action<object>)delegate(object newVal) {
                background_Sprite.color = new Color(0, 0, 0, (float)newVal);
		    },
            "oncomplete", (System.Action<object>)delegate(object newVal) {
			    // On completion, the back button is routed to BackPressed, input is unblocked, and
			    // tutorial hints are added for the current step.
			    ViewController.SetOverlayCardOptionBackPress(BackPressed);
                _promptBlock = false;
                if (Game.tutorialMode){
					SetupTutorial();
				}   
            }
			));

        // Leftover tutorial arrows are killed right after the tweens start, before SetupTutorial
        // creates new ones on completion.
        if (Game.tutorialMode){
			if(Arrow.instance != null){
				Arrow.instance.Kill();
			}
			if(Arrow.instance2 != null){
				Arrow.instance2.Kill();
			}

		}
    }

    public void BackPressed() {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        _Dismiss();
    }

    /// <summary>
    /// For the listed tutorial steps, adds a game menu mask over one area and a left-pointing arrow
    /// offset from the dialog layer; other steps add nothing.
    /// </summary>
    public void SetupTutorial(){
		switch(TutorialController.currentStep) {
			case TutorialController.Step.PHASE2_CONFIRM_HELPER:
				Common.CreateGameMenuMask(new Rect(165,505,310,80),true,0.8f);	
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(475,-545,-200), Arrow.direction.LEFT, 0);
				Arrow.instance.PlayAnimation();
				break;
			case TutorialController.Step.PHASE3_EVOLVE:
    			Common.CreateGameMenuMask(new Rect(165,545,310,70),true,0.8f);	
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(475,-577,-200), Arrow.direction.LEFT, 0);
				Arrow.instance.PlayAnimation();
				break;
			case TutorialController.Step.PHASE4_1_CONFIRM_HELPER:
				Common.CreateGameMenuMask(new Rect(165,470,310,60),true,0.8f);	
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(475,-500,-200), Arrow.direction.LEFT, 0);
				Arrow.instance.PlayAnimation();
				break;
			case TutorialController.Step.PHASE6_CONFIRM_HELPER:
				Common.CreateGameMenuMask(new Rect(165,505,310,80),true,0.8f);	
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(475,-545,-200), Arrow.direction.LEFT, 0);
				Arrow.instance.PlayAnimation();
				break;
			default:
				break;
 		}
	}

	/// <summary>
	/// On the confirm-helper steps and PHASE3_SELECT_BASE_MONSTER, removes the mask and arrows and
	/// advances the tutorial. PHASE3_EVOLVE removes them without advancing.
	/// </summary>
	void _CleanUpToturial(){
		if(!Game.tutorialMode) {
			return;
		}
		
		switch(TutorialController.currentStep) {
			case TutorialController.Step.PHASE2_CONFIRM_HELPER:
			case TutorialController.Step.PHASE3_SELECT_BASE_MONSTER:
			case TutorialController.Step.PHASE4_1_CONFIRM_HELPER:
			case TutorialController.Step.PHASE6_CONFIRM_HELPER:
				MenuLayer.KillTutorMask();
				if(Arrow.instance != null){
					Arrow.instance.Kill();
				}
				if(Arrow.instance2 != null){
					Arrow.instance2.Kill();
				}

				TutorialController.Continue();
				break;
			case TutorialController.Step.PHASE3_EVOLVE:
				MenuLayer.KillTutorMask();
				if(Arrow.instance != null){
					Arrow.instance.Kill();
				}
				if(Arrow.instance2 != null){
					Arrow.instance2.Kill();
				}
				break;
			default:
				break;
		}
	}


	
	/// <summary>
	/// A button's label and handler. The dismiss flag, true by default, makes _PromptFlow close the
	/// panel after the handler runs.
	/// </summary>
	public class Option {
        public System.Action action;
        public string title;
        public bool dismiss;

        public Option(string title, System.Action action, bool dismiss = true) {
            this.title = title;
            this.action = action;
            this.dismiss = dismiss;
        }
    }
}
