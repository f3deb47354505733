/*
 * Shows the list of ways to register and handles the result of a social login. Setup starts the
 * social system and subscribes two handlers to Game's auth success and failure events, and
 * OnExitDidFinish removes them again. ShouldEnterScene either connects straight to Tencent for a
 * stored qq or wechat registration type, or builds the option rows once, stacking them downward
 * through _yPos. A successful social auth stores the returned credentials in runtimeData, moves to
 * the name input view and then asks for a binding key, which can lead to logging in to an existing
 * account through the patcher. A failed auth resets the registration to device and returns to the
 * landing start view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using GameJSON;

public class Register_Selection_View : View
{
    public TextContent SubTitle;
    public TextContent SubContent;
    
    public ContainerObject onlyTitleBar;
    public ContainerObject loginsContainer;
    /// <summary>
    /// Vertical offset for the next option row. It is reset to 0 in ShouldEnterScene and lowered by
    /// 130 after each row, so rows sit at 0, -130, -260 and so on.
    /// </summary>
    private float _yPos;
    
    //===================================================================================================
    // UNITY METHODS
    //===================================================================================================
    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        Game.InitSocial();
        // Each subscription here is matched by a removal in OnExitDidFinish. If this runs twice
        // without that exit, the handler is added twice and is invoked twice per event.
        Game.getInstance().onSocialAuthSuccess += SocialAuthSuccess;
        Game.getInstance().onSocialAuthFailed += SocialAuthFailed;
        Watchdog.Log("Social event added");
    }

    public override bool ShouldEnterScene()
    {
        // The offset is reset before any rows are built, so the first row always sits at y 0.
        _yPos = 0;
        SubTitle.gameObject.SetActive(false);
        SubContent.gameObject.SetActive(false);
        // For qq and wechat registration types no list is built; the view connects to Tencent
        // straight away.
        if (Game.runtimeData.registrationType == "qq")
        {
            Game.Connect(Game.LoginType.Tencent_QQ);
        }
        else if (Game.runtimeData.registrationType == "wechat")
        {
            Game.Connect(Game.LoginType.Tencent_WeChat);
        }
        else if (loginsContainer.transform.childCount == 0)
        {
            _BuildNormalLogin();
            _BuildSocialLogin();
        }

        return base.ShouldEnterScene();
    }
    
    //===================================================================================================
    // PRIVATE METHODS
    //===================================================================================================
    public void _BuildNormalLogin()
    {
        // The device option is always the first row and is not marked special, unlike every social
        // row.
        _CreateOption("MENU_67", MenuIcon.IconType.BINDING_NORMAL, false, _yPos, delegate
        {
            Game.Connect(Game.LoginType.Device);
        });
        _yPos -= 130f;
    }

    public void _BuildSocialLogin()
    {
        // Each enabled provider adds one row and moves _yPos down, so disabled providers leave no
        // gap. For example, with email off and Facebook and Twitter on, Facebook sits at -130 and
        // Twitter at -260, below device at 0.
        if (Core.Config.enableEmailConnect)
        {
            _CreateOption("MENU_106", MenuIcon.IconType.BINDING_EMAIL, true, _yPos, delegate
            {
                ViewController.SwitchView(ViewIndex.REGISTER_EMAIL);
            });
            _yPos -= 130f;
        }
        
        if (Core.Config.enableFacebookConnect)
        {
            _CreateOption("MENU_107", MenuIcon.IconType.BINDING_FACEBOOK, true, _yPos, delegate
            {
                // Facebook and Twitter call NetworkWaiting before connecting. It is paired with
                // the NetworkCompleted calls in the auth handlers. Email only switches view, and
                // Weibo connects without it.
                Game.NetworkWaiting();
                Game.Connect(Game.LoginType.Facebook);
            });
            _yPos -= 130f;
        }
        
        if (Core.Config.enableTwitterConnect)
        {
            _CreateOption("MENU_108", MenuIcon.IconType.BINDING_TWITTER, true, _yPos, delegate
            {
                Game.NetworkWaiting();
                Game.Connect(Game.LoginType.Twitter);
            });
            _yPos -= 130f;
        }

        if (Core.Config.enableWeiboConnect)
        {
            _CreateOption("MENU_109", MenuIcon.IconType.BINDING_SINA, true, _yPos, delegate
            {
                Game.Connect(Game.LoginType.Weibo);
            });
            _yPos -= 130f;
        }

        // When every provider is off, only the device row exists, and the subtitle and sub-content
        // stay hidden.
        if (!Core.Config.enableFacebookConnect && !Core.Config.enableTwitterConnect && !Core.Config.enableWeiboConnect && !Core.Config.enableEmailConnect)
        {
            SubTitle.gameObject.SetActive(false);
            SubContent.gameObject.SetActive(false);
        }
    }
    
    //===================================================================================================
    // VIEW'S DELEGATE METHODS
    //===================================================================================================
    public override float OnEnter()
    {
        onlyTitleBar.OnEnter(0f, 0f, 0f, 0f);
        loginsContainer.OnEnter();
        // A fixed 0.2 is returned as this view's enter value, whatever the containers' own OnEnter
        // calls do.
        return 0.2f;
    }

    public override float OnExit()
    {
        onlyTitleBar.OnExit(0f);
        loginsContainer.OnExit();
        return 0.2f;
    }
    
    public override void OnExitDidFinish()
    {
        // These remove the handlers added in Setup, so a view that has left no longer reacts to
        // later auth events.
        Game.getInstance().onSocialAuthSuccess -= SocialAuthSuccess;
        Game.getInstance().onSocialAuthFailed -= SocialAuthFailed;
        Watchdog.Log("Social event cleared");
        base.OnExitDidFinish();
    }
    
    /// <summary>
    /// The method string becomes the registration type. Any key missing from param is stored as an
    /// empty string instead of throwing on lookup.
    /// </summary>
    private void SocialAuthSuccess(string method, Dictionary<string, string> param)
    {
        Game.runtimeData.registrationType = method;
        Game.runtimeData.registrationSocialUID = param.ContainsKey("uid") ? param["uid"] : string.Empty;
        Game.runtimeData.registrationSocialToken = param.ContainsKey("token") ? param["token"] : string.Empty;
        Game.runtimeData.registrationSocialSecret = param.ContainsKey("secret") ? param["secret"] : string.Empty;
        Game.runtimeData.registrationSocialName = param.ContainsKey("name") ? param["name"] : string.Empty;
        
        // The binding flow runs only in the callback of the switch to the name input view.
        ViewController.SwitchView(ViewIndex.REGISTER_NAMEINPUT, delegate
        {
            Game.NetworkCompleted();
            // RequestBindingKey takes the registration type, a callback that receives the unique
            // key, two more callbacks, and the stored UID, token and secret. Its second callback
            // returns to type selection, and its third shows a notice whose OK button opens email
            // registration.
            Game.RequestBindingKey(Game.runtimeData.registrationType, delegate (string uniqueKey)
            {
                // CheckExists is given four callbacks. The first offers to log in to the existing
                // account. The second receives account info and an earlier unique key. The third
                // only clears the waiting flag, and the fourth returns to type selection.
                Game.CheckExists(uniqueKey, delegate  //key exists
                {
                    PresetDialog.Create.Social_Login_Account_Exists(delegate
                    {
                        ProceedPatcherAndLoginExistingAccount();
                    });
                }, delegate (GameJSON.Helper userInfo, string previousUniqueKey)  //key not exists
                {
                    DialogBuilder builder = new DialogBuilder();
                    builder.SetTitle(Locale.t("DIALOG_312"));
                    builder.SetMessage(Locale.t("DIALOG_313"));
                    
                    // The account summary row is added only when userInfo is present; otherwise
                    // the dialog holds just its title and message.
                    if (userInfo != null)
                    {
                        ScrollMenuOptionAccountInfo scrollMenuOptionAccountInfo = ((GameObject)Instantiate(Core.globalPrefab.ScrollMenuOptionAccountInfo)).GetComponent<ScrollMenuOptionAccountInfo>();
                        scrollMenuOptionAccountInfo.transform.position = Vector3.zero;
                        scrollMenuOptionAccountInfo.Init(new ScrollMenuOptionAccountInfo.Content(userInfo.uid, userInfo.name, userInfo.level, userInfo.helperCard.monsterId, Common.getDateTime(userInfo.lastLogin)));
                        builder.AddSubView(scrollMenuOptionAccountInfo.gameObject);
                    }
                    
                    builder.AddButton(Locale.t("LABEL_OK"), delegate
                    {
                        // The earlier unique key is adopted before logging in, so the login runs
                        // with that key rather than the new one.
                        Game.UniqueKey = previousUniqueKey;
                        ProceedPatcherAndLoginExistingAccount();
                    }, false, true);
                    
                    builder.AddButton(Locale.t("LABEL_CANCEL"), delegate
                    {
                        // Cancel only clears the waiting flag and leaves the player on the current
                        // view.
                        ViewController.waiting = false;
                    }, false, true, 0, true, 10);
                    
                    builder.Show();
                }, delegate
                {
                    ViewController.waiting = false;
                }, delegate
                {
                    ViewController.SwitchView(ViewIndex.REGISTER_TYPESELECTION);
                });
            }, delegate
            {
                ViewController.SwitchView(ViewIndex.REGISTER_TYPESELECTION);
            }, delegate
            {
                DialogBuilder builder = new DialogBuilder();
                builder.SetMessage(Locale.t("DIALOG_224"));
                builder.AddButton(Locale.t("LABEL_OK"), delegate
                {
                    ViewController.SwitchView(ViewIndex.REGISTER_EMAIL);
                }, false, true);
                builder.Show();
            }, Game.runtimeData.registrationSocialUID,
            Game.runtimeData.registrationSocialToken,
            Game.runtimeData.registrationSocialSecret);
        });
    }

    private void SocialAuthFailed()
    {
        Watchdog.Log("Social Auth Failed");
        // Registration falls back to device, and all social fields are emptied so no stale
        // credentials are used later.
        Game.runtimeData.registrationType = "device";
        Game.runtimeData.registrationSocialUID = string.Empty;
        Game.runtimeData.registrationSocialToken = string.Empty;
        Game.runtimeData.registrationSocialSecret = string.Empty;
        Game.runtimeData.registrationSocialName = string.Empty;
        
        Game.NetworkCompleted();
        DialogBuilder builder = new DialogBuilder();
        builder.SetTitle(Locale.t("DIALOG_63"));
        builder.SetMessage(Locale.t("DIALOG_64"));
        builder.AddButton(Locale.t("LABEL_OK"), delegate
        {
            // The stand-by callback is set before switching to the landing start view. It calls
            // StartWithRegister with an empty completion.
            Landing_TouchScreenToStartView.onStandBy = delegate
            {
                Landing_TouchScreenToStartView.StartWithRegister(delegate {});
            };
            ViewController.SwitchView(ViewIndex.LANDING_START);
        }, false, true);
        builder.Show();
    }
    
    //===================================================================================================
    //  HELPER METHODS
    //===================================================================================================
    private ScrollMenuOptionWithIcon _CreateOption(string titleLabel, MenuIcon.IconType iconType, bool isSpecial, float yPos, Action onTap)
    {
        // Builds one tappable row from the shared prefab with a localized title.
        ScrollMenuOptionWithIcon scrollMenuOptionWithIcon = ((GameObject)Instantiate(Core.globalPrefab.ScrollMenuOptionWithIcon)).GetComponent<ScrollMenuOptionWithIcon>();
        scrollMenuOptionWithIcon.Init(new ScrollMenuOptionWithIcon.Content(Locale.t(titleLabel), iconType, isSpecial));
        // The click sound is subscribed before the caller's action, so it is invoked first when
        // the row is tapped.
        scrollMenuOptionWithIcon.onTap += delegate
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        };
        scrollMenuOptionWithIcon.onTap += onTap;
        // Parenting to loginsContainer makes the row count toward the childCount check in
        // ShouldEnterScene. The position set afterwards is relative to that container.
        scrollMenuOptionWithIcon.transform.parent = loginsContainer.transform;
        scrollMenuOptionWithIcon.transform.localPosition = new Vector3(0, yPos, 0);
        return scrollMenuOptionWithIcon;
    }
    
    private void ProceedPatcherAndLoginExistingAccount()
    {
        ViewController.SwitchView(delegate
        {
            // The Tencent login data is fetched and the login runs only once the patch manager
            // calls back. The DLC update check is started right after Start returns, not inside
            // that callback.
            ResourcesManager.PatchManager.Start(delegate
            {
                TencentLoginData logindata = TencentManager.GetInstance().TC_GetLoginData();
                
                Game.Login(delegate
                {
                    if (Game.tutorialMode)
                    {
                        // This catch only covers exceptions thrown while the SwitchView call
                        // itself runs; it logs them instead of letting them spread.
                        try
                        {
                            ViewController.SwitchView(delegate
                            {
                                MenuLayer.OnEnterUI(delegate
                                {
                                    ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
                                });
                            });
                        } 
                        catch (Exception e)
                        {
                            Watchdog.Log("Step not found\n"+e.ToString()+"\n"+e.StackTrace);
                        }
                    }
                    else
                    {
                        // Outside tutorial mode, announcements and messages come before the menu
                        // UI and world map.
                        Core.ShowAnnouncemnetAndMessage(delegate
                              {
                                  MenuLayer.OnEnterUI(delegate
                                  {
                                      ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
                                  });
                              });
                    }
                }, true, logindata);
            });
            ResourcesManager.DLCManager.CheckForUpdates();
        });
    }

}
