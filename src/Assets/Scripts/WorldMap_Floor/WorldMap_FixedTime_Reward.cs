/*
 * Runs a clickable world-map icon for a timed reward. Setup puts it at a random entry of
 * positionAndScales, works out its scale from that entry's y, starts an endless ping-pong tween
 * that cycles the sprite frames, and then hides the icon at zero scale. ShowIcon, FadeIn and
 * FadeOut later reveal or hide it, and _Fade grows the sprites first and the text half a duration
 * later. SetDisplayText and SetIconStatus switch between countdown text and the claimable
 * highlight. ClaimReward asks FixedTimeRewardManager whether to claim, or shows a dialog saying
 * why not.
 */
using System;
using UnityEngine;
using TOS;

public class WorldMap_FixedTime_Reward : Button
{
    public tk2dSprite sprite;
    public tk2dSprite highLightSprite;
    public tk2dSprite dobuleHighLightSprite;
    public float z = 0;
    /// <summary>
    /// Only x and y are read as a local position; Setup overwrites z of the chosen entry with the
    /// computed scale, so any z set here for that entry is lost.
    /// </summary>
    public Vector3[] positionAndScales;
    /// <summary>
    /// These three name arrays are indexed together by the Setup tween, so both highlight arrays
    /// need at least as many entries as spriteName.
    /// </summary>
    public string[] spriteName;
    public string[] spriteHightlightName;
    public string[] dobulespriteHightlightName;
    public TextContent canClaim_TC;
    public tk2dTextMesh timeLeft_TC;
    public GameObject canClaimObject;
    public AudioClip clickSound;
    public int maxMessageId;

    public void Setup()
    {
        // The int overload of Random.Range excludes the maximum, so idx is 0 to Length-1; with an
        // empty array Range(0,0) returns 0, the check below fails, and the icon is just hidden.
        int idx = UnityEngine.Random.Range(0, positionAndScales.Length);
        // The scale is 0.7 at |y| = 300, rises about 0.1 per 225 units of |y| (y = 525 gives 0.8),
        // and falls below 0.7 toward the centre (y = 0 gives about 0.567).
        if (idx < positionAndScales.Length)
        {
            //step 1
            positionAndScales[idx].z = 0.00044444445f * (Mathf.Abs(positionAndScales[idx].y) - 300) + 0.7f;

            //step 2
            sprite.color = new Color(1f, 1f, 1f, 1f);
            dobuleHighLightSprite.color = new Color(1f, 1f, 1f, 1f);
            if (timeLeft_TC != null)
            {
                timeLeft_TC.color = new Color(1f, 1f, 1f, 1f);
                timeLeft_TC.text = String.Empty;
                timeLeft_TC.Commit();
            }
            // The plain highlight starts hidden until SetIconStatus(CAN_CLAIM) turns it on.
            highLightSprite.renderer.enabled = false;

            // The icon sits 30 units above the stored point, and depth comes from the z field, not
            // from the array.
            transform.localPosition = new Vector3(positionAndScales[idx].x, positionAndScales[idx].y + 30, z);
            sprite.scale = new Vector3(positionAndScales[idx].z, positionAndScales[idx].z, positionAndScales[idx].z);
            highLightSprite.scale = sprite.scale;
            dobuleHighLightSprite.scale = sprite.scale;

            //step3
            iTween.ValueTo(gameObject, iTween.Hash(
                                                    "from", 0f,
                                                    "to", 1f,
                                                    "looptype", iTween.LoopType.pingPong,
                                                    "time", 0.8f,
                                                    "onupdate", (System.Action<object>)(
                                                                                            (offset) =>
                                                                                            {
                                                                                                // The tween value runs from 0 to 1 and back, so with
                                                                                                // 4 names an offset of 0.6 gives frame 2, and an
                                                                                                // offset of exactly 1.0 gives 4, which the next
                                                                                                // check pulls back to 3.
                                                                                                int colorIndex = Mathf.FloorToInt((float)offset * spriteName.Length);
                                                                                                if (colorIndex == spriteName.Length)
                                                                                                {
                                                                                                    //reach the end of queue
                                                                                                    colorIndex--;
                                                                                                }
                                                                                                // The same index picks the frame in all three
                                                                                                // arrays, so the base and highlight layers stay in
                                                                                                // step.
                                                                                                sprite.SetSprite(spriteName[colorIndex]);
                                                                                                highLightSprite.SetSprite(spriteHightlightName[colorIndex]);
                                                                                                dobuleHighLightSprite.SetSprite(dobulespriteHightlightName[colorIndex]);
                                                                                            }
                                                                                            )
                                                 ));
            // The computed scale is only kept in the array; the sprites go to zero so nothing
            // shows until ShowIcon or FadeIn scales them back up.
            sprite.scale = new Vector3(0, 0, 0);
            dobuleHighLightSprite.scale = new Vector3(0, 0, 0);
            SetActive(false);
        }
        else
        {
            SetActive(false);
        }
    }

    public enum TimeCountDownType
    {
        NONE = 0,
        NORMAL = 1,
        ALERT = 2,
    }
    /// <summary>
    /// canClaim_TC is always hidden here; if timeLeft_TC is null nothing else changes. A claimable
    /// reward shows canClaimObject and hides the countdown, and otherwise the countdown shows
    /// displayText with a colour set by countDownType.
    /// </summary>
    public void SetDisplayText(string displayText, TimeCountDownType countDownType, bool canClaim = true)
    {
        canClaim_TC.SetActive(false);
        if (timeLeft_TC != null)
        {
            canClaimObject.SetActive(canClaim);
            if (!canClaim)
            {
                timeLeft_TC.gameObject.SetActive(true);
                timeLeft_TC.enabled = true;
                timeLeft_TC.text = displayText;
                Color toColor;
                switch (countDownType)
                {
                    case TimeCountDownType.ALERT:
                        // ALERT tints the countdown yellow; NORMAL, NONE and any other value leave
                        // it white.
                        toColor = new Color(1f, 0.925f, 0.282f);
                        break;
                    case TimeCountDownType.NORMAL:
                    case TimeCountDownType.NONE:
                    default:
                        toColor = new Color(255 / 255f, 255 / 255f, 255 / 255f);
                        break;
                }
                timeLeft_TC.color = toColor;
                timeLeft_TC.Commit();
            }
            else
            {
                timeLeft_TC.enabled = false;
                timeLeft_TC.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// activeInHierarchy is also false when a parent is inactive, so an icon under a hidden parent
    /// counts as not shown.
    /// </summary>
    public bool isIconEnabled()
    {
        return gameObject.activeInHierarchy;
    }

    public void ShowIcon(bool display, bool showAnimation = false)
    {
        // Returning early stops a repeat call from starting a second fade when the icon is already
        // in the requested state.
        if(display == isIconEnabled()) return;

        if(!showAnimation)
        {
            // Without animation both sprites go to unit scale, not to the scale Setup computed.
            dobuleHighLightSprite.scale = sprite.scale = new Vector3(1f, 1f, 1f);
            SetActive(display);
        }
        else
        {
            if(display)
            {
                SetActive(display);
                FadeIn(0.8f);
            }
            else 
            {
                FadeOut(0.8f);
                SetActive(display);
            }
        }
    }

    public enum IconDisplayType
    {
        NONE = 0,
        CAN_CLAIM = 1,
        ALREADY_CLAIMED = 2,
        COUNT_DOWN = 3
    }

    /// <summary>
    /// Only CAN_CLAIM shows the highlight layers and hides the base sprite; NONE, ALREADY_CLAIMED,
    /// COUNT_DOWN and any other value show just the base sprite.
    /// </summary>
    public void SetIconStatus(IconDisplayType displayType)
    {
        if (sprite != null && dobuleHighLightSprite != null)
        {
            switch (displayType)
            {
                case IconDisplayType.NONE:
                    sprite.enabled = true;
                    sprite.renderer.enabled = true;
                    highLightSprite.renderer.enabled = false;
                    dobuleHighLightSprite.enabled = false;
                    dobuleHighLightSprite.renderer.enabled = false;
                    break;
                case IconDisplayType.CAN_CLAIM:
                    sprite.enabled = false;
                    sprite.renderer.enabled = false;
                    highLightSprite.renderer.enabled = true;
                    dobuleHighLightSprite.enabled = true;
                    dobuleHighLightSprite.renderer.enabled = true;
                    break;
                case IconDisplayType.ALREADY_CLAIMED:
                    sprite.enabled = true;
                    sprite.renderer.enabled = true;
                    highLightSprite.renderer.enabled = false;
                    dobuleHighLightSprite.enabled = false;
                    dobuleHighLightSprite.renderer.enabled = false;
                    break;
                case IconDisplayType.COUNT_DOWN:
                default:
                    sprite.enabled = true;
                    sprite.renderer.enabled = true;
                    highLightSprite.renderer.enabled = false;
                    dobuleHighLightSprite.enabled = false;
                    dobuleHighLightSprite.renderer.enabled = false;
                    break;
            }
        }
    }

    /// <summary>
    /// Grows the icon from 0 to full size with bounce easing; _Fade activates it first.
    /// </summary>
    public void FadeIn(float duration)
    {
        _Fade(0f, 1f, duration, iTween.EaseType.easeOutBounce);
    }

    /// <summary>
    /// Shrinks with bounce easing and deactivates the icon when the text tween finishes.
    /// </summary>
    public void FadeOut(float duration)
    {
        _Fade(1f, 0f, duration, iTween.EaseType.easeInBounce, true);
    }

    /// <summary>
    /// For a fade-in, the icon is activated and every part is set to zero scale first, so the
    /// bounce starts from nothing. Two tweens then run: sprites over duration, and text starting
    /// duration/2 later, so with 0.8 the text finishes at 1.2 seconds.
    /// </summary>
    private void _Fade(float fromAlpha, float toAlpha, float duration, iTween.EaseType easeType, bool isFadeOut = false)
    {
        if(!isFadeOut)
        {	
            SetActive(true);
            sprite.scale = new Vector3(0f, 0f, 1f);
            dobuleHighLightSprite.scale = new Vector3(0f, 0f, 1f);
            timeLeft_TC.transform.localScale = new Vector3(0f, 0f, 1f);
            canClaim_TC.transform.localScale = new Vector3(0f, 0f, 1f);
        }

        iTween.ValueTo(gameObject, iTween.Hash(
                                    "from",fromAlpha,
                                    "to", toAlpha,
                                    "time", duration,
                                    "easetype", easeType,
                                    "onupdate", (System.Action<object>) (
                                        (newVal) =>
                                        {
                                            float val =(float) newVal;
                                            // The two-argument Vector3 constructor sets z to 0.
                                            sprite.scale = new Vector3(val, val);
                                            dobuleHighLightSprite.scale = new Vector3(val, val);
                                        })
                                    ));

        iTween.ValueTo(gameObject, iTween.Hash(
                                "from",fromAlpha,
                                "to", toAlpha,
                                "time", duration,
                                "easetype", easeType,
                                "delay", duration / 2.0f,
                                "onupdate", (System.Action<object>) (
                                    (newVal) =>
                                    {
                                        float val =(float) newVal;
                                        timeLeft_TC.transform.localScale = new Vector3(val, val);
                                        canClaim_TC.transform.localScale = new Vector3(val, val);
                                    }),
                                "oncomplete", (System.Action<object>)(
                                    (i) =>
                                    {
                                        // Deactivating in the text tween's oncomplete, not the
                                        // sprite tween's, keeps the object alive until the later
                                        // of the two animations ends.
                                        if(isFadeOut)
                                        {
                                            SetActive(false);
                                        }
                                    })
                                ));
    }
    /// <summary>
    /// Hover and Leave only forward to Button.
    /// </summary>
    public override void Hover()
    { 
        base.Hover();
    }

    public override void Leave()
    {
        base.Leave();
    }

    /// <summary>
    /// The manager decides everything here. A ready reward is claimed, an expired one shows the
    /// LABEL_TC_114 locale text, and any other case shows the manager's own not-ready message.
    /// </summary>
    public void ClaimReward()
    {
        bool canClaim = FixedTimeRewardManager.GetInstance().CanClaim();
        if(canClaim)
        {
            FixedTimeRewardManager.GetInstance().ClaimReward();
        }
        else
        {
            bool expired = FixedTimeRewardManager.GetInstance().IsExpired();
            if(expired)
            {
                new DialogBuilder(Locale.t("LABEL_TC_114")).Show();
            }
            else
            {
                new DialogBuilder(FixedTimeRewardManager.GetInstance().GetRewardNotReadyToClaimMessage()).Show();
            }
        }
    }
}
