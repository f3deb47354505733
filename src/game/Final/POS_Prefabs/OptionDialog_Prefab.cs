/*
 * Builds an options panel around the shared Game.Config. Three toggle buttons flip notification,
 * skill-confirm and social-feed flags and then redraw their on/off sprites. Two sliders write the
 * music and sound-effect volumes, each with a mute button and an icon that changes at zero.
 * OnEnter and OnExit slide the panel along x. Setup must run before any toggle is tapped, because
 * it creates the buttonSpriteId array that _ReloadSetting reads.
 */
using UnityEngine;
using System;

public class OptionDialog_Prefab : iMonoBehaviour 
{
	[Serializable]
	public class ButtonGroup
	{
		public Button notification_Btn;
		public Button skillConfirm_Btn;
		public Button socialFeed_Btn;
	}
	
	[Serializable]
	public class SpriteGroup
	{
		public tk2dSprite notification_Sprite;
		public tk2dSprite skillConfirm_Sprite;
		public tk2dSprite socialFeed_Sprite;
	}
	
	public float startPositionX;
	public float targetPositionX;
	
	public GameObject backButton_Prefab;
	public Transform backButton_Container;
	
	public OptionDialog_Prefab.ButtonGroup buttonGroup;
	public OptionDialog_Prefab.SpriteGroup spriteGroup;
	
	private int[] buttonSpriteId;
	public string[] buttonSpriteTitle;// 0: off, 1: on
	public Transform musicVolumeIcon_T;
	public Transform musicVolumeSlider_T;
	
	private Icon _bgmIcon;
	private UtilitySlider musicVolumeSlider;
	
	public Transform audioVolumeIcon_T;
	public Transform audioVolumeSlider_T;
	
	private Icon _sfxIcon;
	private UtilitySlider audioVolumeSlider;
	
	public Button bgmMute_Btn;
	public Button sfxMute_Btn;
	
	public TextMesh socialFeedText;
	
	
	public void Setup() 
	{
		// Both ids are resolved on the notification sprite's collection, and _ReloadSetting
		// assigns the same ids to the skill-confirm and social-feed sprites as well.
		buttonSpriteId = new int[2];
		buttonSpriteId[0] = spriteGroup.notification_Sprite.GetSpriteIdByName(buttonSpriteTitle[0]);
		buttonSpriteId[1] = spriteGroup.notification_Sprite.GetSpriteIdByName(buttonSpriteTitle[1]);
		
		// Each tap passes the negation of the current config flag, so repeated taps alternate the
		// setting. The touch position is ignored.
		buttonGroup.notification_Btn.onFingerDown += delegate(Vector2 newVal) 
		{
			this._SetNotification(!Game.Config.notificationOn);
		};
		buttonGroup.skillConfirm_Btn.onFingerDown += delegate(Vector2 newVal) 
		{
			this._SetSkill(!Game.Config.skillConfirmOn);
		};
		buttonGroup.socialFeed_Btn.onFingerDown += delegate(Vector2 newVal) 
		{
			this._SetSocialFeed(!Game.Config.socialFeedOn);
		};
		
		// Only the "wechat" login type gets LABEL_TC_54. "qq" and every other login type show
		// LABEL_167.
		if (socialFeedText != null)
		{
			if (Game.runtimeData.userJson.user.loginType == "qq")
				socialFeedText.text = Locale.t("LABEL_167");
			else if (Game.runtimeData.userJson.user.loginType == "wechat")
				socialFeedText.text = Locale.t("LABEL_TC_54");
			else
				socialFeedText.text = Locale.t("LABEL_167");
		}
		
		// This has to come after buttonSpriteId is filled above, since it indexes that array.
		this._ReloadSetting();
		
		_bgmIcon = Icon.Create(musicVolumeIcon_T, IconIndex.ICON128, IconAnchor.MiddleCenter).SetCameraScale(false).SetScale(0.9f);
		this.musicVolumeSlider = ResourcesManager.PrefabLoader.Load<UtilitySlider>(ResourcesManager.PrefabLoader.ID.UtilitySlider_Prefab, musicVolumeSlider_T);
		this.musicVolumeSlider.Setup(340f);
		// The handler stores the volume in Game.Config. The muted icon appears only when the value
		// is exactly 0.
		this.musicVolumeSlider.onValueChanged = delegate(float val) 
		{
			Game.Config.bgmVolume = val;
			if (val == 0f)
				_bgmIcon.SetIcon(IconIndex.ICON130);
			else
				_bgmIcon.SetIcon(IconIndex.ICON128);
		};
		// The slider's starting position is read from the live music player's volume, not from
		// Game.Config.
		this.musicVolumeSlider.SetValue(AudioController.bgm.volume);
		
		_sfxIcon = Icon.Create(audioVolumeIcon_T, IconIndex.ICON129, IconAnchor.MiddleCenter).SetCameraScale(false).SetScale(0.9f);
		this.audioVolumeSlider = ResourcesManager.PrefabLoader.Load<UtilitySlider>(ResourcesManager.PrefabLoader.ID.UtilitySlider_Prefab, audioVolumeSlider_T);
		this.audioVolumeSlider.Setup(340f);
		
		// The closure keeps this flag between calls: the first run of the sound-effect handler
		// plays no preview sound, and every later run plays one.
		bool byPassAudio = true;
		this.audioVolumeSlider.onValueChanged = delegate(float val) 
		{
			Game.Config.sfxVolume = val;
			if (!byPassAudio)
				AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_WHEEL);	
			byPassAudio = false;
			
			if (val == 0f)
				_sfxIcon.SetIcon(IconIndex.ICON131);
			else
				_sfxIcon.SetIcon(IconIndex.ICON129);
		};
		// The starting position comes from the live sound-effect player's volume.
		this.audioVolumeSlider.SetValue(AudioController.sfx.volume);
		
		// If the stored volume is exactly 0, the slider is set to 1; otherwise it is set to 0. An
		// unmuted volume therefore comes back at full, not at its earlier level.
		this.bgmMute_Btn.onTap = delegate() 
		{
			if (Game.Config.bgmVolume == 0f)
				musicVolumeSlider.SetValue(1f);
			else
				musicVolumeSlider.SetValue(0f);
		};
		
		this.sfxMute_Btn.onTap = delegate() 
		{
			if (Game.Config.sfxVolume == 0f)
				audioVolumeSlider.SetValue(1f);
			else
				audioVolumeSlider.SetValue(0f);
		};
		
	}
	
	/// <summary>
	/// Each toggle shows buttonSpriteId[1] when its flag is on and buttonSpriteId[0] when it is
	/// off.
	/// </summary>
	private void _ReloadSetting() 
	{
		this.spriteGroup.notification_Sprite.spriteId = this.buttonSpriteId[Game.Config.notificationOn ? 1 : 0];
		this.spriteGroup.skillConfirm_Sprite.spriteId = this.buttonSpriteId[Game.Config.skillConfirmOn ? 1 : 0];
		this.spriteGroup.socialFeed_Sprite.spriteId = this.buttonSpriteId[Game.Config.socialFeedOn ? 1 : 0];
	}
	
	/// <summary>
	/// The sound is chosen from the new value, then the flag is stored, then the sprites are
	/// refreshed, so the redraw shows the new state.
	/// </summary>
	private void _SetNotification(bool flag) 
	{
		this._PlaySettingAudio(flag);
		Game.Config.notificationOn = flag;
		this._ReloadSetting();
	}
	
	private void _SetSkill(bool flag) 
	{
		this._PlaySettingAudio(flag);
		Game.Config.skillConfirmOn = flag;
		this._ReloadSetting();
	}
	
	private void _SetSocialFeed(bool flag) 
	{
		this._PlaySettingAudio(flag);
		Game.Config.socialFeedOn = flag;
		this._ReloadSetting();
	}
	
	private void _PlaySettingAudio(bool flag) 
	{
		if (flag) {
			AudioController.sfx.Play(TOS.SfxId.OPTION_ON);
		} else {
			AudioController.sfx.Play(TOS.SfxId.OPTION_OFF);
		}
	}
	
	/// <summary>
	/// Stops any running tween and snaps to startPositionX, keeping y and z. It then moves in local
	/// space to targetPositionX over 0.2 s and returns that duration so callers can wait for it.
	/// </summary>
	public float OnEnter(float delay = 0f) 
	{
		iTween.Stop(base.gameObject);
		this.transform.localPosition = new Vector3(this.startPositionX, transform.localPosition.y, transform.localPosition.z);
		iTween.MoveTo(base.gameObject, iTween.Hash("x", this.targetPositionX, "islocal", true, "time", 0.2f));
		return 0.2f;
	}

	/// <summary>
	/// Mirror of OnEnter: it snaps to targetPositionX and slides back to startPositionX in 0.2 s.
	/// </summary>
	public float OnExit(float delay = 0f) 
	{
		iTween.Stop(base.gameObject);
		this.transform.localPosition = new Vector3(this.targetPositionX, this.transform.localPosition.y, this.transform.localPosition.z);
		iTween.MoveTo(base.gameObject, iTween.Hash("x", this.startPositionX, "islocal", true, "time", 0.2f));
		return 0.2f;
	}
}
