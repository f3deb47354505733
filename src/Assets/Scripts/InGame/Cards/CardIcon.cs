/*
 * Drives one card icon tile. The static Create overloads instantiate the global CardIcon prefab,
 * parent it, and run one of three Init paths: empty, monster id only, or a full Card with a
 * long-tap popup and rental tracking. After Init, callers tint the main sprite with SetTransparent
 * or SetDarken; these share tk2dIcon_Sprite.color, so the last call wins. Callers also toggle the
 * glowing border mesh, the element frame, the overlay texture and the lighten layer. The two shine
 * animations pulse icon_GO's scale and spawn the shine prefabs as its children.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CardIcon : Button {
    private const float ICON_TEXT_WIDTH = 128;
    private const float ICON_TEXT_HEIGHT = 128;

    public GameObject cardIconShinning_Prefab;
    public GameObject cardIconBorderShinning_Prefab;
    public GameObject lightenLayer_GO;

    public GameObject icon_GO;
    public GameObject avatar_GO;
    public tk2dSprite imIcon_Sprite;

    public Badge ExpireTimeBadge_GO;

    private Transform _cachedAvatar_T;
    /// <summary>
    /// Looks up avatar_GO's Transform once and caches it.
    /// </summary>
    private Transform _avatar_T {
        get {
            if (_cachedAvatar_T == null) {
                _cachedAvatar_T = avatar_GO.GetComponent<Transform>();
            }
            return _cachedAvatar_T;
        }
    }

    public Material menuIconMaterial;

    private Card _card;
    public Card card {
        get { return _card; }
    }

    public tk2dSpriteCollectionData[] tk2dIcons;
    public tk2dSprite tk2dIcon_Sprite;
    public GameObject shinningBorder;
    /// <summary>
    /// Cached on the first SetShinningBorder call; MeshFilter.mesh returns this renderer's own mesh
    /// instance, so recoloring its vertices affects only this icon.
    /// </summary>
    private Mesh shinningBorderMesh;
    public tk2dSprite fakeBorder_Sprite;

    /// <summary>
    /// With a parent, reparents the new icon and zeroes its local position; without one, the icon
    /// keeps the prefab's placement.
    /// </summary>
    private static CardIcon _Create(Transform parentTransform = null) {
        CardIcon cardIcon = ((GameObject)GameObject.Instantiate(Core.globalPrefab.CardIcon)).GetComponent<CardIcon>();
        if (parentTransform != null) {
            cardIcon.transform.parent = parentTransform;
            cardIcon.transform.localPosition = Vector3.zero;
        }
        return cardIcon;
    }

    public static CardIcon Create(Transform parentTransform) {
		CardIcon result = _Create(parentTransform);
        result.Init();
        return result;
    }

    public static CardIcon Create(Card card = null, Transform parentTransform = null) {
		CardIcon result = _Create(parentTransform);
        result.Init(card);
        return result;
    }

	public static CardIcon Create(int monsterId, Transform parentTransform = null) {
		CardIcon result = _Create(parentTransform);
		result.Init(monsterId);
        return result;
    }

    /// <summary>
    /// Resets to an empty slot: no card, the avatar is hidden and the collider is off so it takes
    /// no taps; the tint and the shining border are left as they were.
    /// </summary>
    public void Init() {
        _card = null;
        CleanLongTap();
        avatar_GO.renderer.enabled = false;
        collider.enabled = false;

        SetFakeBorder(Element.ID.NONE);    
    }

	/// <summary>
	/// Shows a monster's art without a Card: the collider stays on but long tap is off, so no popup
	/// opens, and _card is not changed.
	/// </summary>
	public void Init (int monsterId) {
		enableHover = false;

		avatar_GO.renderer.enabled = false;
		collider.enabled = true;

		enableLongTap = false;

		CleanLongTap();

		// Ids below 5000 use sheet (id-1)/100 with integer division, e.g. 250 gives sheet 2; ids
		// from 5000 up start at sheet 6, e.g. 5150 gives (149/100)+6 = 7.
		int index = 0;
		if (monsterId < 5000) {
			index = Mathf.Max (0, Mathf.FloorToInt ((monsterId - 1) / 100));
		} else {
			int tmpMonsterId = monsterId - 5000 - 1;
			index = Mathf.Max (0, Mathf.FloorToInt ((tmpMonsterId) / 100)) + 6;
		}
		// The sprite name is the id zero-padded to four digits, e.g. 7 becomes "0007" and 250
		// becomes "0250".
		tk2dIcon_Sprite.SetSprite (tk2dIcons [index], string.Format ("{0:0000}", monsterId));

		// Both calls act only when _card is non-null, so they change nothing unless a card remains
		// from an earlier Init(Card).
		SetTransparent (false);
		SetDarken (false);
		SetShinningBorder (false, new Color (0, 0, 0, 0));
		SetFakeBorder (Element.ID.NONE);

	}

    /// <summary>
    /// With a null card the icon stays blank but tappable; only the border and frame are reset.
    /// </summary>
    public void Init(Card card) {
        enableHover = false;

        _card = card;

        avatar_GO.renderer.enabled = false;
        collider.enabled = true;

        CleanLongTap();

        if (_card != null) {
            enableLongTap = true;
            // Added after CleanLongTap; the popup opens only when long tap is still enabled, no
            // dialog blocks input and tutorial mode is off.
            onLongTap += delegate() {
                if(enableLongTap && ViewController.dialogBlock == false && Game.tutorialMode==false) {
                    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                    CardViewController.PopUp(_card, this, delegate() { });
                }
            };
            // Same sheet and sprite-name rule as Init(int).
            int index = 0;
            if (_card.monsterId < 5000) {
                index = Mathf.Max (0, Mathf.FloorToInt ((_card.monsterId - 1) / 100));
            } else {
                int monsterId = _card.monsterId - 5000 - 1;
                index = Mathf.Max (0, Mathf.FloorToInt ((monsterId) / 100)) + 6;
            }
            
            tk2dIcon_Sprite.SetSprite (tk2dIcons [index],string.Format("{0:0000}", card.monsterId));

            SetTransparent(false);
            SetDarken(false);

			// A non-negative expiry marks a rental card, and the icon is added to
			// RentalCardManager.rentalCardList on each such Init.
			if ( _card.expireTimeStampInSec >= 0) {
                RentalCardManager.rentalCardList.Add(this);
			}
        }
        SetShinningBorder(false, new Color(0, 0, 0, 0));
        SetFakeBorder(Element.ID.NONE);
    }

    /// <summary>
    /// Sets a white tint at alpha 0.6 or 1; it is ignored when _card is null, and a later SetDarken
    /// call overwrites it.
    /// </summary>
    public void SetTransparent(bool isTransparent) {
        if (_card != null) {
            if (isTransparent == true) {
                tk2dIcon_Sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.6f);
            } else {
                tk2dIcon_Sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }
    }

    /// <summary>
    /// Sets a dark gray of 0.282 or full white, both at alpha 1; it is ignored when _card is null,
    /// and SetDarken(false) also undoes SetTransparent(true).
    /// </summary>
    public void SetDarken(bool isDarken) {
        if (_card != null) {
            if (isDarken == true) {
                tk2dIcon_Sprite.color = new Color(0.282f, 0.282f, 0.282f, 1.0f);
            } else {
                tk2dIcon_Sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }
    }

    /// <summary>
    /// Clamps ratio to 0..1 and uses it as the gray level, so 0.5 gives (0.5, 0.5, 0.5, 1) and 1.7
    /// gives white; unlike the bool overload, it works without a card.
    /// </summary>
    public void SetDarken(float ratio) {
        if (ratio < 0) {
            ratio = 0;
        }
        if (ratio > 1) {
            ratio = 1;
        }
        tk2dIcon_Sprite.color = new Color(ratio, ratio, ratio, 1.0f);
    }

    /// <summary>
    /// Tweens the lighten layer's white alpha from 0 to 1 when isLighten is true, otherwise from 1
    /// to 0, over duration, then calls onComplete; the tween runs on lightenLayer_GO rather than on
    /// this icon.
    /// </summary>
    public void GoLighten(bool isLighten, float duration = 1.0f, System.Action onComplete = null) {
        if (isLighten == true) {
            // The start color is set before the renderer is enabled, so the first shown frame
            // already has the starting alpha.
            lightenLayer_GO.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            lightenLayer_GO.renderer.enabled = true;
            iTween.ValueTo(lightenLayer_GO, iTween.Hash("from", 0.0f, "to", 1.0f, "time", duration, "onupdate", (Action<object>)(newVal => {
                lightenLayer_GO.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, (float)newVal);
            }), "oncomplete", (Action<object>)(newVal => {
                if (onComplete != null) {
                    onComplete();
                }
            })));
        } else {
            lightenLayer_GO.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            lightenLayer_GO.renderer.enabled = true;
            iTween.ValueTo(lightenLayer_GO, iTween.Hash("from", 1.0f, "to", 0.0f, "time", duration, "onupdate", (Action<object>)(newVal => {
                lightenLayer_GO.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, (float)newVal);
            }), "oncomplete", (Action<object>)(newVal => {
                if (onComplete != null) {
                    onComplete();
                }
                // Runs after onComplete, so the callback still sees the layer enabled; the fade-in
                // branch leaves it shown.
                lightenLayer_GO.renderer.enabled = false;
            })));
        }
    }

    /// <summary>
    /// Shows or hides the border object and paints every vertex of its mesh with in_Color; the Init
    /// paths pass transparent black.
    /// </summary>
    public void SetShinningBorder(bool show, Color in_Color) {
        shinningBorder.SetActive(show);
        if (shinningBorderMesh == null) {
            shinningBorderMesh = shinningBorder.GetComponent<MeshFilter>().mesh;
        }
        Vector3 [] verts = shinningBorderMesh.vertices;
        Color [] reds = new Color[verts.Length];
        for(int i = 0 ; i <reds.Length ; i++)
        {
            reds[i] = in_Color;
        }
        shinningBorderMesh.colors = reds;
    }

    /// <summary>
    /// WATER, FIRE, GRASS, LIGHT and DARK each select a frame sprite; any other value, including
    /// NONE, hides the frame.
    /// </summary>
    public void SetFakeBorder(Element.ID element) {
        bool show = false;
        string spriteName = string.Empty;
        switch (element) {
        case Element.ID.WATER:
            show = true;
            spriteName = "FRAME_WATER";
            break;
        case Element.ID.FIRE:
            show = true;
            spriteName = "FRAME_FIRE";
            break;
        case Element.ID.GRASS:
            show = true;
            spriteName = "FRAME_EARTH";
            break;
        case Element.ID.LIGHT:
            show = true;
            spriteName = "FRAME_HOLY";
            break;
        case Element.ID.DARK:
            show = true;
            spriteName = "FRAME_DARK";
            break;
        }

        if (show) {
            fakeBorder_Sprite.SetSprite(spriteName);
        }
        fakeBorder_Sprite.gameObject.SetActive(show);
    }

	/// <summary>
	/// A null texture hides the overlay sprite; otherwise a sprite collection is built from the
	/// texture and the sprite is scaled from the texture's aspect ratio.
	/// </summary>
	public void SetOverlayTexture (Texture2D texture, bool keepRatio = true) {
		if (texture != null) {
			imIcon_Sprite.gameObject.SetActive (true);
			tk2dSpriteCollectionData tk2dSpriteCollection = null;
			tk2dSpriteCollection = Common.SetSpriteCollectionData (tk2dSpriteCollection, texture, imIcon_Sprite.transform);

            // With keepRatio, a 200x100 texture (ratio 2) gets (0.05, 0.05) and a 100x200 texture
            // (ratio 0.5) gets (0.1, 0.1*2*0.5 = 0.1).
            if (texture.width != texture.height) {
                float ratio = (float)texture.width / (float)texture.height;
                float scale = 1f;
                if (keepRatio == true) {
                    scale = 1f / ratio;
                    if (texture.width > texture.height) {
                        imIcon_Sprite.scale = new Vector3(0.1f / ratio, 0.1f * scale, 1f);
                    } else {
                        imIcon_Sprite.scale = new Vector3(0.1f, 0.1f * scale * ratio , 1f);
                    }
                } else {
                    // Without keepRatio, only x divides by the ratio: 200x100 gives (0.05, 0.1)
                    // and 100x200 gives (0.2, 0.1).
                    imIcon_Sprite.scale = new Vector3(0.1f / ratio, 0.1f, 1f);
                }
            } else {
                imIcon_Sprite.scale = new Vector3(0.1f, 0.1f, 1f);
            }

			imIcon_Sprite.SetSprite (tk2dSpriteCollection, 0);
		} else {
			imIcon_Sprite.gameObject.SetActive (false);
		}

    }

    public void PlayAnimationShinningFast() {
        StartCoroutine(_PlayAnimationShinningFast());
    }

    /// <summary>
    /// Grows icon_GO to 1.12 over 0.2 s and waits that long, then spawns the shine and border-shine
    /// prefabs as its children while shrinking back to 1 in 0.2 s.
    /// </summary>
    private IEnumerator _PlayAnimationShinningFast() {
        iTween.ScaleTo(icon_GO, iTween.Hash("scale", new Vector3(1.12f, 1.12f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
        yield return new WaitForSeconds(0.2f);
        // Spawned at a far position, then parented to icon_GO and placed at local (0, 0, -5) with
        // unit local scale.
        var cardIconShinning = GameObject.Instantiate(cardIconShinning_Prefab, new Vector3(9999, 9999, 9999), Quaternion.identity) as GameObject;
        cardIconShinning.transform.parent = icon_GO.transform;
        cardIconShinning.transform.localScale = new Vector3(1, 1, 1);
        cardIconShinning.transform.localPosition = new Vector3(0, 0, -5f);

        iTween.ScaleTo(icon_GO, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
        var cardIconBorderShinning = GameObject.Instantiate(cardIconBorderShinning_Prefab, new Vector3(9999, 9999, 9999), Quaternion.identity) as GameObject;
        cardIconBorderShinning.transform.parent = icon_GO.transform;
        cardIconBorderShinning.transform.localScale = new Vector3(1, 1, 1);
        cardIconBorderShinning.transform.localPosition = new Vector3(0, 0, -5f);
    }

    public void PlayAnimationShinning() {
        StartCoroutine(_PlayAnimationShinning());
    }

    /// <summary>
    /// Waits one frame, then grows to 1.12; the tween's oncomplete spawns both shine prefabs.
    /// </summary>
    private IEnumerator _PlayAnimationShinning() {
        yield return null;
        iTween.ScaleTo(icon_GO, iTween.Hash("scale", new Vector3(1.12f, 1.12f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true, "oncomplete", (Action<object>)(delegate(object newVal) {
            var cardIconShinning = GameObject.Instantiate(cardIconShinning_Prefab, new Vector3(9999, 9999, 9999), Quaternion.identity) as GameObject;
            cardIconShinning.transform.parent = icon_GO.transform;
            cardIconShinning.transform.localScale = new Vector3(1, 1, 1);
            cardIconShinning.transform.localPosition = new Vector3(0, 0, -5f);

            // The 0.8 s delay holds the 1.12 scale before shrinking, unlike the fast variant,
            // which shrinks at once.
            iTween.ScaleTo(icon_GO, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1f), "delay", 0.8f, "time", 0.2f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
            var cardIconBorderShinning = GameObject.Instantiate(cardIconBorderShinning_Prefab, new Vector3(9999, 9999, 9999), Quaternion.identity) as GameObject;
            cardIconBorderShinning.transform.parent = icon_GO.transform;
            cardIconBorderShinning.transform.localScale = new Vector3(1, 1, 1);
            cardIconBorderShinning.transform.localPosition = new Vector3(0, 0, -5f);
        })));
    }
}
