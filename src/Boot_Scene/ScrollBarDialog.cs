/*
 * Draws a vertical scroll indicator beside a scrolling menu canvas, sized from the ratio of the
 * menu's content height to the visible canvas height. Create instantiates the prefab and runs
 * _Setup, which decides whether the menu can scroll at all and, if so, parents the bar to the
 * canvas and sizes both sprites. MoveY is then fed the menu's scroll offset and moves and
 * stretches the thumb to match. When the bar is not always shown, each move restarts a half-second
 * timer before _FadeOut, so the bar stays visible only while scrolling continues. The fades are
 * iTween value tweens on this GameObject that set the alpha of both sprites together.
 */
using UnityEngine;

public class ScrollBarDialog : iMonoBehaviour {
    public tk2dSlicedSprite scrollBarBackground_9Sprite;
	public tk2dSlicedSprite scrollBarScroll_9Sprite;

    /*==============Data=============*/
    private float _canvasHeight;
    private float _menuHeight;
    private bool _isAvailable;
    private float _ratio;
    private float _scrollBarScrollHeight;
    private bool alwaysShow;
    
    
    public static ScrollBarDialog Create(GameObject scrollMenuCanvas_GO, float canvasHeight, float menuHeight, bool in_alwaysShow = true) {
        var dialog = (UnityEngine.Object.Instantiate(Boot_Prefab_Library.instance.ScrollBarDialog) as GameObject).GetComponent<ScrollBarDialog>();
        // alwaysShow is still false while _Setup runs and is assigned only afterwards.
        dialog._Setup(scrollMenuCanvas_GO, canvasHeight, menuHeight);
        dialog.alwaysShow = in_alwaysShow;
        
        // With in_alwaysShow false the bar starts fully transparent and appears only once MoveY
        // fades it in.
        if(!in_alwaysShow) {
            dialog.Hide();
        }

        return dialog;
    }

    private void _Setup(GameObject scrollMenuCanvas_GO, float canvasHeight, float menuHeight) {
        // Resetting lastPos to 0 means a first MoveY(0) after setup returns early and does
        // nothing.
        lastPos = 0f;
        _canvasHeight = canvasHeight;
        // Scrolling is available only when the menu is strictly taller than the canvas, so equal
        // heights hide the bar. Example: canvas 400 and menu 1000 give a ratio of 2.5 and a thumb
        // height of 400 / 2.5 = 160.
        _isAvailable = _canvasHeight < menuHeight;
        if (_isAvailable) {
            _ratio = menuHeight / _canvasHeight;
            _scrollBarScrollHeight = _canvasHeight / _ratio;
            transform.parent = scrollMenuCanvas_GO.transform;
            // The canvas GameObject must have a collider, because its bounds width places the bar
            // 20 units in from that width.
            transform.localPosition = new Vector3(scrollMenuCanvas_GO.collider.bounds.size.x - 20f, 0f, 0f);
            scrollBarBackground_9Sprite.dimensions = new Vector2(scrollBarBackground_9Sprite.dimensions.x, _canvasHeight);
            SetScrollHeight(_scrollBarScrollHeight);
        } else {
            Hide();
        }
    
    }

    private void SetScrollHeight(float height) {
        // The thumb never shrinks below 12 units, and the height is truncated to a whole number
        // before it is applied.
        if (height <= 12f) {
            height = 12f;
        }
        scrollBarScroll_9Sprite.dimensions = new Vector2(scrollBarScroll_9Sprite.dimensions.x, (int)height);
    }

    private void SetScrollPosition(float yPos) {
        // The thumb's top stays at least 2 units below the canvas top, and positions within 2
        // units of the bottom edge are raised by 2.
        if(yPos >= -2f) {
            yPos = -2f;
        }

        if (yPos <= -_canvasHeight + 2f) {
            yPos += 2f;
        }

        scrollBarScroll_9Sprite.transform.localPosition = Utility.ChangeVec3Y(scrollBarScroll_9Sprite.transform.localPosition, yPos);
    }

    float lastPos;
    public void MoveY(float yPos) {
        _MoveY(yPos);
    }

    private void _MoveY(float yPos) {

        if(lastPos == yPos) {
            return;
        }
        lastPos = yPos;
        if (_isAvailable) {
            // An offset of exactly -1 updates the thumb without starting a fade-in.
            if (lastPos != -1f) {
                _FadeIn();
            }
            // moveRatio1 converts the menu offset into bar units. With ratio 2.5 and thumb 160, an
            // offset of -50 gives -20, so the thumb pins to the top and shrinks to 140.
            float moveRatio1 = yPos / _ratio;
            scrollBarScroll_9Sprite.anchor = tk2dSlicedSprite.Anchor.UpperLeft;
            if (moveRatio1 < 0f) {
                SetScrollPosition(0f);
                SetScrollHeight(_scrollBarScrollHeight + moveRatio1);
            } else {
                // Past the bottom, the anchor flips to LowerLeft so the thumb shrinks upward from
                // the bottom edge. Example: canvas 400, offset 650 gives 260; 260 + 160 exceeds
                // 400, so the height becomes 400 - 260 = 140.
                if((moveRatio1 + _scrollBarScrollHeight) > _canvasHeight) {
                    scrollBarScroll_9Sprite.anchor = tk2dSlicedSprite.Anchor.LowerLeft;
                    SetScrollPosition(-_canvasHeight);
                    SetScrollHeight(_canvasHeight - moveRatio1);
                } else {
                    SetScrollPosition(-yPos / _ratio);
                    SetScrollHeight(_scrollBarScrollHeight);
                }
            }

            if (!alwaysShow) {
                // Cancelling before Invoke restarts the half-second timer on every move, so the
                // fade-out happens only after scrolling stops.
                CancelInvoke("_FadeOut");
                Invoke("_FadeOut", 0.5f);
            }
        }
    }

    private bool isSeen;
    public void FadeOut() {
        _FadeOut();
    }

    private void _FadeIn() {
        // isSeen stops repeated moves from restarting the fade-in tween; _FadeOut clears it so the
        // next move can fade in again.
        if(isSeen) {
            return;
        }
        isSeen = true;
        // Starting from the thumb's current alpha lets an interrupted fade continue from where it
        // was.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", scrollBarScroll_9Sprite.color.a,
            "to", 1f,
            "time", 0.2f,
            "onupdate", new System.Action<object>((newVal) => {
                scrollBarBackground_9Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
                scrollBarScroll_9Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
            })
        ));
    }

    private void _FadeOut() {
        isSeen = false;
        // Stopping first keeps a running fade-in tween from competing with this fade-out.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", scrollBarScroll_9Sprite.color.a,
            "to", 0f,
            "time", 0.2f,
            "onupdate", new System.Action<object>((newVal) => {
                scrollBarBackground_9Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
                scrollBarScroll_9Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
            })
        ));
    }

    public void Hide() {
        // Multiplying by a zero-alpha colour hides both sprites at once, keeps their RGB, and
        // leaves isSeen unchanged.
        scrollBarBackground_9Sprite.color *= new Color(1f, 1f, 1f, 0f);
        scrollBarScroll_9Sprite.color *= new Color(1f, 1f, 1f, 0f);
    }
}
