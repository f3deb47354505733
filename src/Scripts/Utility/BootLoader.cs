/*
 * Drives app startup. Awake resets the shared static status flags, sets the frame rate and fires
 * first-install handling. Start loads CoreScene additively, wipes PlayerPrefs when the stored TC
 * version is below tcMinVersion, and then picks a restore flow or a normal flow. The restore flow
 * resumes saved gameplay once the user confirms; the normal flow fetches config and does Tencent
 * login. FixedUpdate polls coreLoaded, landingLoaded, waitStandyBy and Game.restoreOnResume, then
 * enters gameplay or starts the landing screen and destroys this object. Callbacks set
 * waitStandyBy to say their flow is ready.
 */
using UnityEngine;
using System.Collections;

public class BootLoader : MonoBehaviour
{
    #region vars
    /// <summary>
    /// If the stored TC_VERSION_CODE is below this value, Start deletes all PlayerPrefs and then
    /// stores this value.
    /// </summary>
    public static float tcMinVersion = 3;

    #region Cameras
    public static Camera bootCam = null;
    #endregion
    #region FPS
    public int debugTargetFPSForLowEnd = 40;
    public int debugTargetFPSForHighEnd = 60;
    public int productionTargetFPS = 35;

    /// <summary>
    /// Awake copies the inspector values into these, and TargetFPS reads them; until Awake runs
    /// they are 0.
    /// </summary>
    public static int _debugTargetFPSForLowEnd;
    public static int _debugTargetFPSForHighEnd;
    public static int _productionTargetFPS;
    /// <summary>
    /// Debug builds choose the low-end or high-end value by device class, and other builds use the
    /// production value.
    /// </summary>
    public static int TargetFPS
    {
        get
        {
            if (Debug.isDebugBuild == true)
            {
                if (Native.SystemInformation.IsLowEndDevice == true) return _debugTargetFPSForLowEnd;
                return _debugTargetFPSForHighEnd;
            }
            return _productionTargetFPS;
        }
    }
    #endregion
    #region MissionStatus
    /// <summary>
    /// Set true just before the boot loader destroys itself, on either the restore path or the
    /// landing path.
    /// </summary>
    public static bool missionCompleted = false;
    #endregion
    #region BootLoaderStatus
    /// <summary>
    /// Handshake flag: restore acceptance, login completion or a missing local user set it;
    /// FixedUpdate consumes it and clears it.
    /// </summary>
    public static bool waitStandyBy = false;
    #endregion
    #region LoadingStatus
    public static bool coreLoaded = false;
    /// <summary>
    /// Latched so that the switch to LANDING_START happens only once.
    /// </summary>
    public static bool landingLoaded = false;
    #endregion
    #region Time
    private static int _startTime = 0;
    /// <summary>
    /// The setter also saves the value to PlayerPrefs under GAME_LAST_START, so a later restore
    /// flow can reload the first start time.
    /// </summary>
    public static int startTime
    {
        get
        {
            return _startTime;
        }
        protected set
        {
            _startTime = value;
            PlayerPrefs.SetInt("GAME_LAST_START", value);
        }
    }
    /// <summary>
    /// Counted in Watchdog timestamp units: a start of 1000 and a current stamp of 1060 give 60.
    /// </summary>
    public static int upTime
    {
        get
        {
            return Watchdog.GetTimeStamp() - startTime;
        }
    }
    #endregion
    #region Restore
    public static bool gameEntered = false;

    /// <summary>
    /// Set when the user declines the restore dialog.
    /// </summary>
    public static bool gaveUpRestore = false;
    #endregion

    #region MHLogo
    /// <summary>
    /// Started from Awake: it waits two seconds, then destroys the logo object if one is assigned.
    /// </summary>
    public IEnumerator ShowMHLogo()
    {
        yield return new WaitForSeconds(2);
        if (MHLogoPrefab != null)
        {
            Destroy(MHLogoPrefab);
        }
        yield return null;
    }
    #endregion
    #endregion

    #region callbacks

    public void Awake()
    {
        StartCoroutine(ShowMHLogo());
        MainController.GetInstance();

        // Static copies let the static TargetFPS reach these inspector values.
        _debugTargetFPSForLowEnd = debugTargetFPSForLowEnd;
        _debugTargetFPSForHighEnd = debugTargetFPSForHighEnd;
        _productionTargetFPS = productionTargetFPS;
#pragma warning disable 618
        Watchdog.Log("[BootLoader]*** BootLoader start ***");

        RestoreGameplay.isReady = false;
        Game.Rebuild();
        Watchdog.Log("[BootLoader]*** Game Rebuilt ***");

        Application.backgroundLoadingPriority = ThreadPriority.Low;
        // Uses the same choice as TargetFPS, with the defaults: a debug build on a low-end device
        // gets 40, a high-end one 60, a production build 35.
        Application.targetFrameRate = Debug.isDebugBuild ?
            Native.SystemInformation.IsLowEndDevice ?
                debugTargetFPSForLowEnd
                : debugTargetFPSForHighEnd
            : productionTargetFPS;
        // These statics outlive any one BootLoader object, so they are reset here; without this a
        // second boot would start from old values.
        waitStandyBy = false;
        coreLoaded = false;
        landingLoaded = false;
        missionCompleted = false;
        gameEntered = false;
        // The install report is sent only when an InMobi app id is configured.
        if (Core.Config.InMobi_AppId != string.Empty)
        {
            InMobi.AdTracker.ReportInstall(Core.Config.InMobi_AppId);
        }
        ApplicationStart.Fire();

	}
    public void Start()
    {
        bootCam = this.camera;
        // Cleared so that FixedUpdate waits until it turns true again for the CoreScene loaded
        // below.
        Core.coreLoadComplete = false;

        Watchdog.Log("[BootLoader]*** Start Load Core ***");

        // The load is not awaited here; FixedUpdate notices that it has finished by polling
        // Core.coreLoadComplete.
        Application.LoadLevelAdditiveAsync("CoreScene");

        Watchdog.Log("[BootLoader]Game.restoreOnResume: " + Game.restoreOnResume);
        Watchdog.Log("[BootLoader]Game.floorDataReady: " + Game.floorDataReady);

        // A missing key reads as 0, so a new install goes through the wipe. After it, 3 is stored
        // and the wipe does not run again.
        float tempTCCode = PlayerPrefs.GetFloat("TC_VERSION_CODE",0);
        if (tempTCCode < tcMinVersion)
        {
            PlayerPrefs.DeleteAll();
            MainController.GetInstance().RemoveAll();
            PlayerPrefs.SetFloat("TC_VERSION_CODE",tcMinVersion);
            PlayerPrefs.Save();
        }

        // Either flag sends boot down the restore path.
        if (Game.restoreOnResume || Game.floorDataReady)
        {
            RestoreFlow();
        }
        else
        {
            NormalFlow();
        }
		// The main-theme BGM starts on both paths.
		AudioController.bgm.Play(TOS.Common.GetMainThemeBgmId());
    }
    /// <summary>
    /// Falls back to NormalFlow when saved state fails to restore or the local bundles fail quick
    /// validation. On success it turns this camera off while the restore dialog is shown.
    /// </summary>
    void RestoreFlow()
    {
        Watchdog.Log("[BootLoader]*** BootLoader restore flow ***");

        // Reloads the first start time; the setter writes the same value back to PlayerPrefs.
        startTime = PlayerPrefs.GetInt("GAME_LAST_START", 0);

        if (GameStateManager.Restore() == false)
        {
            Watchdog.LogError("[BootLoader]*** BootLoader restore flow failed (restore data corrupted) ***");
            NormalFlow();
            return;
        }

        if (ResourcesManager.BundleManager.BundleDatabase.QuickIntegrityValidation() == false)
        {
            Watchdog.LogError("[BootLoader]*** BootLoader restore flow failed (local bundles invalid) ***");
            NormalFlow();
            return;
        }

        Watchdog.LogError("[BootLoader]*** BootLoader restore flow success (local bundles seems to be valid) ***");

        // Both restore dialog buttons turn the camera back on.
        gameObject.GetComponent<Camera>().enabled = false;

        AskRestore();
    }
    /// <summary>
    /// Accepting sets waitStandyBy while restoreOnResume is still true, so FixedUpdate takes the
    /// gameplay-restore branch. Declining clears both restore flags, records the choice and runs
    /// NormalFlow.
    /// </summary>
    void AskRestore()
    {
        var db = new DialogBuilder();
        db.SetTitle(Locale.t("DIALOG_181"));
        db.SetMessage(Locale.t("DIALOG_316"));
        db.AddButton(Locale.t("DIALOG_314"), () =>
        {
            waitStandyBy = true;
            tempDialog_GO.SetActive(false);
            gameObject.GetComponent<Camera>().enabled = true;
        }, false, true, 500, canGoBack: false);
        db.AddButton(Locale.t("DIALOG_315"), () =>
        {
            Game.floorDataReady = false;
            Game.restoreOnResume = false;
            gameObject.GetComponent<Camera>().enabled = true;
            gaveUpRestore = true;
            NormalFlow();
        }, false, true, 0, true, 10);
        db.Show(false);
    }
    /// <summary>
    /// Clears restoreOnResume so that FixedUpdate follows the landing path, and records a new start
    /// time. OnSuccessGetConfig runs this again when no Tencent login data is found.
    /// </summary>
    void NormalFlow()
    {
        Watchdog.Log("[BootLoader]*** BootLoader normal flow ***");
        Game.restoreOnResume = false;
        startTime = Watchdog.GetTimeStamp();
        Game.GetConfig(() =>
        {
            TencentManager.GetInstance().TC_SetPaymentEnvironment(Core.Config.isTestingPayment);
			TencentManager.GetInstance().CallStartHeartBeat();
            OnSuccessGetConfig();
        });
    }
    private void OnSuccessGetConfig()
    {
        // With no local user there is nothing to log in, so landing may go on at once toward
        // registration.
        if (Game.localUserExists == false)
        {
            waitStandyBy = true;
            return;
        }
        else
        {
            int tcIsInstall = 0 ;
            tcIsInstall= TencentManager.isTCApplicationInstall(Game.runtimeData.registrationType);
            Watchdog.Log("LocalOperation::setConfig get current registation type = "+ Game.runtimeData.registrationType);
			// Any other registration type keeps the current server.
			if (Game.runtimeData.registrationType == "qq")
            {
				Watchdog.Log("api will change to " + Core.Config.qqServerUrl);
                Game.ChangeConnectServer(Core.Config.qqServerUrl);
            }
            else if (Game.runtimeData.registrationType  == "wechat")
            {
				Watchdog.Log("api will change to " + Core.Config.weChatServerUrl);
                Game.ChangeConnectServer(Core.Config.weChatServerUrl);
            }
            // Codes handled: 0 checks for login data, 1 and 2 show a dialog. Codes 1 and 2 leave
            // waitStandyBy false, so FixedUpdate's landing start keeps waiting.
            switch (tcIsInstall) {
			case 0:		// have installed, do login checking
				{
                    TencentLoginData _data = TencentManager.GetInstance().TC_GetLoginData();
                    if (_data != null)
                    {
                        Debug.LogError("Current token index of is X token received");
                        string open_id = _data.openId;
                        string open_key = _data.openKey;
                        Watchdog.Log("Bootloader receive token");
                        // The tokens are stored on TencentManager before Game.Login is called.
                        // Login's callback then releases FixedUpdate through waitStandyBy.
                        TencentManager.TC_AccessToken = open_key;
                        TencentManager.TC_OpenID = open_id;
                        TencentManager.TC_PayToken = _data.payToken;

						Game.Login(() => 
						{
							waitStandyBy = true;
						}, true, _data);

                        TencentManager.TC_ResetLoginEvent();
                    }
                    else
                    {
                        // With no login data, saved prefs are cleared and the normal flow starts
                        // over from GetConfig.
                        PlayerPrefs.DeleteAll();
                        NormalFlow();
                    }
					break;
				}
			case 1:  		// not installed 
				{
                    Debug.Log("Bootloader::NormalFlow checkinsatll called");
                    var db = new DialogBuilder();
                    db.SetTitle(Locale.t("LABEL_TC_51"));
					db.AddButton(Locale.t("LABEL_OK"), null, false, true, 500, false, 0, false, false);
					db.Show(false);
                }
						break;
			case 2:			// do not login QQorWechat
				{
					var db = new DialogBuilder();
					db.SetTitle(Locale.t("LABEL_TC_52"));
					db.AddButton(Locale.t("LABEL_OK"), null, false, true, 500, false, 0, false, false);
					db.Show(false);
				}
				break;
			}
        }
        // Reached only when a local user exists, because the other branch returns early. It also
        // needs publishing enabled and a non-empty publisher id.
        if (Core.Config.enableAdMobPublishing && Core.Config.AdMob_PublisherId != string.Empty)
        {
            Native.AdsManager.Init(Core.Config.AdMob_PublisherId);
        }
    }

    /// <summary>
    /// Runs three stages in order: it latches core completion, switches to landing once, and then
    /// enters gameplay (restore) or starts the landing screen (normal). Both end branches destroy
    /// this object and so stop the polling.
    /// </summary>
    public void FixedUpdate()
    {
        // Runs once: coreLoaded latches, so the overlay is hidden only the first time.
        if (Core.coreLoadComplete && !coreLoaded)
        {
            Watchdog.Log("[BootLoader]*** Core Load Completed ***");
            MenuLayer.Overlay(false);
            coreLoaded = true;
        }

        // Reached only on the normal path; while a restore is pending, the landing view is not
        // loaded.
        if (
            coreLoaded == true
            && landingLoaded == false
            && Game.restoreOnResume == false
            )
        {
            landingLoaded = true;

            Watchdog.Log("[BootLoader]*** Switch to Landing ***");

            ViewController.SwitchView(ViewIndex.LANDING_START);
        }

        if (coreLoaded == true
            && Game.restoreOnResume == true
            && waitStandyBy == true
            )
        {
            // Cleared before it is used so the branch cannot fire twice.
            waitStandyBy = false;

            Watchdog.Log("[BootLoader]*** Restore Flow all things loaded ***");

            Core.gamePlayDataReady = true;

            Watchdog.Log("[BootLoader]*** Enter Gameplay ***");
            Core.GamePlayEnter();
            Game.UserInfoUpdated();
            MenuLayer.SetMenuLayerActive(false);
            Game.NetworkWaiting();
            MenuLayer.Overlay(false);

            Game.runtimeData.bootLoadingTime = Watchdog.ReadTimer("AppLaunch", true);

            Watchdog.Log("[BootLoader]*** BootLoader loading completed ***");
            gameEntered = true;
            missionCompleted = true;
            Destroy(this.gameObject);
        }
        else if (_CheckLandingReady() == true)
        {
            waitStandyBy = false;

            Watchdog.Log("[BootLoader]*** Normal Flow all things loaded ***");

            // A user whose uid is 1 takes the register path, the same as a missing user.
            if (Game.localUserExists
                && Game.runtimeData.user != null
                && Game.runtimeData.user.uid != 1)
            {
                Game.UserInfoUpdated();
                Landing_TouchScreenToStartView.StartWithLoginUser(() =>
                {
                    gameEntered = true;
                });
            }
            else
            {
                Landing_TouchScreenToStartView.StartWithRegister(() =>
                {
                    gameEntered = true;
                });
            }

            Game.runtimeData.bootLoadingTime = Watchdog.ReadTimer("AppLaunch", true);

            Watchdog.Log("[BootLoader]*** BootLoader loading completed ***");

            // Network completion is skipped while an emergency update is flagged.
            if (MessageManager.GetInstance().isUpdateEmergency == false)
            {
                Game.NetworkCompleted();
            }

            missionCompleted = true;
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// The same as the restore gate, except that restoreOnResume must be false and the landing view
    /// must have finished loading.
    /// </summary>
    private bool _CheckLandingReady()
    {
        if (coreLoaded == false) return false;
        if (Game.restoreOnResume == true) return false;
        if (waitStandyBy == false) return false;
        if (Landing_TouchScreenToStartView.landingLoadComplete == false) return false;

        return true;
    }
    #endregion
    /// <summary>
    /// Hidden when the user accepts the restore dialog.
    /// </summary>
    public GameObject tempDialog_GO;
    /// <summary>
    /// Destroyed two seconds after Awake by ShowMHLogo.
    /// </summary>
    public GameObject MHLogoPrefab;
}
