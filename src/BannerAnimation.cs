using System;
using UnityEngine;

// The full-screen banners shown one after another (level up, stage clear, skill level up): the title and its two lines of text
// pop in with a sound, stay until tapped or SHOW_TIME passes, then fade out; then onComplete runs and the banner is gone.
public abstract class BannerAnimation : iMonoBehaviour
{
	public const float SHOW_TIME = 3f;

	public tk2dSprite title_Sprite;
	public TextContent title_TC;
	public TextContent message_TC;
	public Button tapDetection_Btn;

	private Action _onComplete;

	protected abstract TOS.SfxId sound { get; }

	public void PlayStep1(Action onComplete, string title, string message)
	{
		_onComplete = onComplete;
		title_TC.Text = title;
		message_TC.Text = message;
		AudioController.sfx.Play(sound);
		title_Sprite.scale = Vector3.zero;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack,
			"onupdate", (Action<object>)(newVal => {
				title_Sprite.scale = new Vector3((float)newVal, (float)newVal, 1f);
			}),
			"oncomplete", (Action<object>)(newVal => {
				PlayStep2();
			})));
	}

	public void PlayStep2()
	{
		Invoke("PlayStep3", SHOW_TIME);
		tapDetection_Btn.onTap = () => {
			CancelInvoke("PlayStep3");
			PlayStep3();
		};
	}

	public void PlayStep3()
	{
		tapDetection_Btn.CleanEvents();
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 0.2f,
			"onupdate", (Action<object>)(newVal => {
				title_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
				title_TC.color = new Color(title_TC.color.r, title_TC.color.g, title_TC.color.b, (float)newVal);
				message_TC.color = new Color(message_TC.color.r, message_TC.color.g, message_TC.color.b, (float)newVal);
			}),
			"oncomplete", (Action<object>)(newVal => {
				if (_onComplete != null)
				{
					_onComplete();
				}
				Destroy(gameObject);
			})));
	}
}
