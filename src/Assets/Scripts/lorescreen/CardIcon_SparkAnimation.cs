/*
 * Play plays the stage-clear sound and, 0.6 s later, End runs the stored callback and destroys
 * this GameObject.
 */
using UnityEngine;

public class CardIcon_SparkAnimation : iMonoBehaviour {
    private System.Action onComplete;

    public void Play (System.Action onComplete = null) {
        this.onComplete = onComplete;

        AudioController.sfx.Play (TOS.SfxId.STAGE_CLEAR);

        Invoke ("End", 0.6f);
    }

    private void End () {
        if (onComplete != null)
            onComplete();
        
        Destroy (gameObject);
    }
}
