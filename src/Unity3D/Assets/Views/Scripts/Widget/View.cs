/*
 * The base class for menu screens, holding the shared chrome (title bar, back button, left and
 * right menu buttons) and virtual hooks for entering and leaving. Setup fills each chrome field
 * from ViewController when its have flag is set and the field is empty, and nulls it when the flag
 * is off. ShouldEnterScene then parents and positions whatever is left. OnEnter and OnExit pass
 * the transition to each present piece and return 0.2, and OnEnter also posts a notification with
 * viewIndex. ViewData is a bag of int and object parameters handed to Setup.
 */
using UnityEngine;
using System.Collections.Generic;

public class View : iMonoBehaviour
{
    public class ViewData
    {
        /// <summary>
        /// Both dictionaries start null and are created on first write, so a ViewData that is only
        /// read allocates nothing.
        /// </summary>
        private Dictionary<string, object> _objDictionary;
        private Dictionary<string, int> _intDictionary;

        private void _lazyAllocIntDictionary()
        {
            if (_intDictionary == null)
            {
                _intDictionary = new Dictionary<string, int>(2);
            }
        }

        private void _lazyAllocObjDictionary()
        {
            if (_objDictionary == null)
            {
                _objDictionary = new Dictionary<string, object>(2);
            }
        }

        public int paramInt(string key)
        {
            int value;

            // A missing key and a never-created dictionary both read as 0, so a stored 0 can't be
            // told apart from absence.
            if (_intDictionary != null && _intDictionary.TryGetValue(key, out value))
            {
                return value;
            }
            else
            {
                return 0;
            }
        }

        public void setParamInt(string key, int value)
        {
            _lazyAllocIntDictionary();

            // Removing first lets a repeated write to the same key replace the value instead of
            // making Add throw.
            if (_intDictionary.ContainsKey(key))
            {
                _intDictionary.Remove(key);
            }

            _intDictionary.Add(key, value);
        }

        public object paramObject(string key)
        {
            object value;

            // A missing key reads as null, the same as a stored null.
            if (_objDictionary != null && _objDictionary.TryGetValue(key, out value))
            {
                return value;
            }
            else
            {
                return null;
            }
        }

        public void setParamObject(string key, object value)
        {
            _lazyAllocObjDictionary();

            if (_objDictionary.ContainsKey(key))
            {
                _objDictionary.Remove(key);
            }

            _objDictionary.Add(key, value);
        }

        /// <summary>
        /// Stored under reserved keys in the same dictionaries, so a setParamInt or setParamObject
        /// with that key string overwrites these values.
        /// </summary>
        public int customInt
        {
            get
            {
                return this.paramInt("__customInt");
            }

            set
            {
                this.setParamInt("__customInt", value);
            }
        }

        public object customObject
        {
            get
            {
                return this.paramObject("__customObject");
            }

            set
            {
                this.setParamObject("__customObject", value);
            }
        }
    }

    public System.Action onSwitchingView;

	public ViewIndex viewIndex;
	public ViewIndex viewIdentifier;

	public bool haveTitleBar = true;
	public bool haveBackButton = true;
	public bool haveLeftButton;
	public bool haveRightButton;
	public bool blockFooter;

	public MenuTitleBar titleBar;
	public MenuTitleBarBackButton backBtn;
	public MenuButton_Prefab menuBtn_L;
    public MenuButton_Prefab menuBtn_R;

    public Texture2D[] texturesUnloadWhenDestory;

    /// <summary>
    /// SetupTitleBar logs a warning if a subclass still has this placeholder when the bar is set
    /// up.
    /// </summary>
    protected string _titleName = "NOT SET YET!";
    protected ViewData _viewData;

    public bool isRequireUI = true;

    public virtual void SetupBasicComponents()
    {
        if (titleBar != null)
        {
            SetupTitleBar();
        }

        if (backBtn != null)
        {
            Setup_BackBtn();
        }

        if (menuBtn_R != null)
        {
            Setup_MenuBtn_R();
        }

        if (menuBtn_L != null)
        {
            Setup_MenuBtn_L();
        }
    }

    public virtual void Setup_BackBtn()
    {
        // The fixed local offsets place each shared piece relative to this view once it becomes
        // the parent.
        backBtn.transform.parent = this.transform;
        backBtn.transform.localPosition = new Vector3(0, -75, -180);
    }

    public virtual void SetupTitleBar()
    {
        titleBar.transform.parent = this.transform;
        titleBar.transform.localPosition = new Vector3(640, -115, 50);
        titleBar.Setup(_titleName);
        if (_titleName.Equals("NOT SET YET!"))
        {
            Debug.LogWarning("The Title is not set yet! Fix it ASAP... [" + viewIdentifier + "]");
        }
        titleBar.haveButton = false;
    }

    public virtual void Setup_MenuBtn_L()
    {
        menuBtn_L.transform.parent = this.transform;
        ViewController.ResetLeftButton();
        // The label is the shared left button's current text, read through _leftBtnName.
        menuBtn_L.SetUp(_leftBtnName, true);

        // Each call adds one more click-sound handler to the button's taps.
        menuBtn_L.onTap += delegate ()
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        };
    }

    public virtual void Setup_MenuBtn_R()
    {
        menuBtn_R.transform.parent = this.transform;
        ViewController.ResetRightButton();
        menuBtn_R.SetUp(_rightBtnName);

        menuBtn_R.onTap += delegate ()
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        };
    }

    public virtual void Setup(ViewData data)
    {
		// With the flag set, an empty field borrows the shared instance from ViewController and an
		// assigned one is kept. With the flag off, the field is nulled so later setup and
		// transitions skip that piece.
		if (haveTitleBar) {
            if (titleBar == null)
            {
                titleBar = ViewController.titleBar;
            }
		}
		else {
			titleBar = null;
		}
		
		if (haveBackButton) {
            if (backBtn == null)
            {
                backBtn = ViewController.backBtn;
            }
		}
		else {
            backBtn = null;
		}

        if (haveRightButton)
        {
            if (menuBtn_R == null)
            {
                menuBtn_R = ViewController.menuBtn_Right;
            }
        }
        else
        {
            menuBtn_R = null;
        }

        if (haveLeftButton)
        {
            if (menuBtn_L == null)
            {
                menuBtn_L = ViewController.menuBtn_Left;
            }
        }
        else
        {
            menuBtn_L = null;
        }
    }

    public virtual bool ShouldEnterScene()
    {
        // Chrome is parented and positioned here, so Setup must have run first to pick the pieces.
        SetupBasicComponents();
        return true;
    }

    public virtual void WillEnter()
    {
    }

    public virtual float OnEnter()
    {
		if (titleBar != null) titleBar.OnEnter(0);
		if (backBtn != null) backBtn.OnEnter(0);
        if (menuBtn_L != null) menuBtn_L.OnEnter(0);
        if (menuBtn_R != null) menuBtn_R.OnEnter(0);

        // Posted after the chrome transitions start, passing this view and its viewIndex.
        OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.ViewFlow_View_OnEnter, this, viewIndex);

        return 0.2f;
    }

    public virtual void OnEnterDidFinish()
    {
    }

    public virtual bool ShouldExitScene()
    {
        return true;
    }

    public virtual void WillExit()
    {
    }

    public virtual float OnExit()
    {
		if (titleBar != null) titleBar.OnExit(0);
		if (backBtn != null) backBtn.OnExit(0);
        if (menuBtn_L != null) menuBtn_L.OnExit(0);
        if (menuBtn_R != null) menuBtn_R.OnExit(0);

        return 0.2f;
    }

    public void SwitchingView()
    {
        // Without a handler, the controller's waiting flag is released here. A set handler must
        // release the flag itself, as the one added by PointAt does.
        if (onSwitchingView != null)
        {
            onSwitchingView();
        }
        else
        {
            ViewController.waiting = false;
        }
    }

    public virtual void OnExitDidFinish()
    {
    }

    /// <summary>
    /// Reads the shared right button's label, not menuBtn_R's. The setter writes the preset title
    /// to the shared button and to menuBtn_R, and does nothing when the shared button is null.
    /// </summary>
    protected string _rightBtnName
    {
        get
        {
            if (ViewController.menuBtn_Right != null)
            {
                return ViewController.menuBtn_Right.title_TC.Text;
            }
            else
            {
                return string.Empty;
            }
        }

        set
        {
            if (ViewController.menuBtn_Right != null)
            {
                ViewController.menuBtn_Right.presetTitle = value;
                if (menuBtn_R != null)
                {
                    menuBtn_R.presetTitle = value;
                }
            }
        }
    }

    /// <summary>
    /// Same scheme as _rightBtnName, for the shared left button and menuBtn_L.
    /// </summary>
    protected string _leftBtnName
    {
        get
        {
            if (ViewController.menuBtn_Left != null)
            {
                return ViewController.menuBtn_Left.title_TC.Text;
            }
            else
            {
                return string.Empty;
            }
        }

        set
        {
            if (ViewController.menuBtn_Left != null)
            {
                ViewController.menuBtn_Left.presetTitle = value;
                if (menuBtn_L != null)
                {
                    menuBtn_L.presetTitle = value;
                }
            }
        }
    }

    virtual public void BackPressed()
    { }

    virtual public void RightPressed()
    { }

    virtual public void LeftPressed()
    { }

    public virtual void OnItemTapped(GameObject in_go) { }

    public virtual void SetupTutorial() { }

    // A tutorial step's mask, open on the rect, and its arrow (at a place of the dialog layer), both gone when the view switches.
    protected void PointAt(Rect mask, Vector3 arrow, Arrow.direction direction)
    {
        Common.CreateGameMenuMask(mask, true, 0.8f);
        Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + arrow, direction);
        Arrow.instance.PlayAnimation();
        // This cleanup runs at the next SwitchingView. It also clears ViewController.waiting,
        // because a set handler stops SwitchingView from doing that.
        onSwitchingView += () => {
            MenuLayer.KillTutorMask();
            ViewController.waiting = false;
            if (Arrow.instance != null) Arrow.instance.Kill();
        };
    }

    protected ViewData viewData
    {
        get
        {
            return _viewData;
        }

        set
        {
            _viewData = value;
        }
    }
}
