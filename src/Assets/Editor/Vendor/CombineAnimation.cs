/*
 * Plays a one-shot pop chained through iTween oncomplete names: comeIn shrinks from 1.4 over 0.4
 * s, scaleUp waits 0.4 s and then grows to 1.2, scaleDown returns to 1, and fadeOut hides in 0.15
 * s, about 1.55 s in all.
 */
using UnityEngine;

public class CombineAnimation : MonoBehaviour {

    public void comeIn() {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", 0));
        iTween.ScaleFrom(gameObject, iTween.Hash("x", 1.4, "y", 1.4, "time", 0.4, "oncomplete", "scaleUp"));
    }

    public void scaleUp() {
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1.2, "y", 1.2, "time", 0.3, "easeType", "easeOutCirc", "delay", 0.4, "oncomplete", "scaleDown"));
    }

    public void scaleDown() {
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.3, "easeType", "easeOutCirc", "oncomplete", "fadeOut"));
    }

    public void fadeOut() {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 0.15));
    }

}
