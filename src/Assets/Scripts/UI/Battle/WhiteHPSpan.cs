/*
 * A white bar segment that flashes on an HP bar and then removes itself. It stays disabled until
 * Play parents it to the bar, places and sizes it, and fades its alpha from 0 to 0.9 in 0.05 s. It
 * then fades out over 0.5 s and destroys its GameObject.
 */
using UnityEngine;

public class WhiteHPSpan : MonoBehaviour
{
    public tk2dSlicedSprite span_9Sprite;
    public Transform myT;

    void Awake()
    {
        enabled = false;
    }

    public void Play(Transform barTransform, Vector3 startPosition, float width)
    {
        enabled = true;
        myT.parent = barTransform;
        myT.localPosition = startPosition;
        myT.localScale = new Vector3(1, 1, 1);
        span_9Sprite.color = new Color(1, 1 ,1, 0);
        span_9Sprite.dimensions = new Vector3(width, span_9Sprite.dimensions.y);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.9f, "time", 0.05f, "onupdate", new System.Action<object>(delegate(object newVal)
        {
            span_9Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
        
        }), "oncomplete", new System.Action<object>(delegate(object newVal)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.9f, "to", 0f, "time", 0.5f, "onupdate", new System.Action<object>(delegate(object newVal2)
            {
                // RGB falls along with alpha, so the span darkens as it fades.
                span_9Sprite.color = new Color((float)newVal2, (float)newVal2, (float)newVal2, (float)newVal2);
        
            }), "oncomplete", new System.Action<object>(delegate(object newVal3)
            {
                Destroy(gameObject);
            })));
        })));
    }
    

}
