/*
 * Plays a new-card reveal: the card spins and sparks while set at its resting height, bobs for one
 * second, bursts, and then the overlay sprite's alpha is tweened before the callback runs. Unlike
 * the drop reveal, there is no drop tween and no rarity check. The onComplete passed to Play is
 * invoked without a null check.
 */
using System;
using System.Collections;
using UnityEngine;

public class CardView_CardNewAnimation : iMonoBehaviour {
    public CardView_CardObject cardObject;
    public tk2dSprite cardObjectShadow;
    public tk2dSprite overlay_Sprite;

    private Action _onComplete;

    public void Play(Card card, Action onComplete) {
        this.cardObject.Setup(card);
        this._onComplete = onComplete;
        base.StartCoroutine(this._CardDrop());
    }

    private IEnumerator _CardDrop() {
        // Two full turns around y, in the opposite direction to the drop reveal's half turn, over
        // two seconds.
        this.cardObject.Rotate(-2F, 2F);
        this.cardObject.PlaySparkingParticles();
        this.cardObjectShadow.gameObject.SetActive(true);

        yield return null;
        // Offset 1 puts the card at y -410 straight away, with shadow x-scale 1 and alpha 0.5.
        this._MoveCardObject(1);
        iTween.ValueTo(this.cardObject.gameObject, iTween.Hash(
            "from", 0F, 
            "to", 1F, 
            "looptype", iTween.LoopType.pingPong, 
            "onupdate", (Action<System.Object>)((newVal) => {
                _MoveCardObject(1 - (float)newVal * 0.04F);
            })
        ));

        AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_01);

        // The bob runs for one second before the burst stage starts, and its tween keeps looping
        // through that stage.
        yield return new WaitForSeconds(1);
        base.StartCoroutine(this._CardChange());
    }

    private IEnumerator _CardChange() {
        this.cardObject.PlayExplosionParticles();

        yield return new WaitForSeconds(0.9F);

        // After 0.9 seconds of explosion particles, the overlay alpha tweens for 0.3 seconds, and
        // only then are the card and shadow hidden and the callback called.
        Common.iTweenTo(this.overlay_Sprite.gameObject, 0.3F, 
            (alpha) => {
                this.overlay_Sprite.color = new Color(1F, 1F, 1F, alpha);
            }, 
            () => {
                this.cardObject.SetActive(false);
                this.cardObjectShadow.gameObject.SetActive(false);

                this.cardObject.shinning_PS.Stop();
                this.cardObject.sparking_PS.Stop();
                this.cardObject.shinning_PS.Clear();
                this.cardObject.sparking_PS.Clear();                

                this._onComplete();
            }, 
            iTween.EaseType.linear
        );
    }

    private void _MoveCardObject(float offset) {
        this.cardObject.transform.localPosition = new Vector3(
            this.cardObject.transform.localPosition.x, 
            offset * -410F, 
            this.cardObject.transform.localPosition.z
        );

        float shadowScale = (1 - offset) * 3 + 1;
        this.cardObjectShadow.scale = new Vector3(shadowScale, 1, 1);
        
        if (offset > -1) {
            float shadowAlpha = Mathf.Abs(offset) * 0.5F;
            this.cardObjectShadow.color = new Color(1F, 1F, 1F, shadowAlpha);
        }

    }
}
