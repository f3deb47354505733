/*
 * Plays a card reveal in chained stages: the card spins and is tweened along its drop path, then
 * bobs, then bursts, and finally the overlay sprite's alpha is tweened before the caller's
 * callback runs. Play sets up the card and starts the first coroutine, and each stage starts the
 * next one, either directly or from a tween's completion handler. The card's rarity decides which
 * particle systems join the drop. The onComplete passed to Play is invoked without a null check.
 */
using UnityEngine;
using System;
using System.Collections;

public class CardView_CardGetAnimation : iMonoBehaviour {
    public CardView_CardObject cardObject;
    public tk2dSprite cardObjectShadow;
    public tk2dSprite overlay_Sprite;
    
    private Action _onComplete;
    private Card _card;

    public void Play(Card card, Action onComplete) {
        _card = card;
        this.cardObject.Setup(card);
        this._onComplete = onComplete;
        base.StartCoroutine(this._CardDrop());
    }

    private IEnumerator _CardDrop() {
        AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_03);

        yield return null;
        // Half a turn around y over two seconds, running alongside the drop tween below.
        this.cardObject.Rotate(0.5F, 2F);

        // Particles stack by rarity value: 2 adds drop, 3 adds shining, and 4 or more adds
        // sparking as well.
        if ((int)this._card.rare >= 2) {
            this.cardObject.PlayDropParticles();
        }

        if ((int)this._card.rare >= 3) {
            this.cardObject.PlayShinningParticles();
        }

        if ((int)this._card.rare >= 4) {
            this.cardObject.PlaySparkingParticles();
        }

        this.cardObjectShadow.gameObject.SetActive(true);

        // Drives _MoveCardObject for half a second with easeOutCirc; the next stage starts only
        // when this tween completes.
        Common.iTweenTo(
            this.cardObject.gameObject, 
            0.5F, 
            (offset) => {
                this._MoveCardObject(offset);
            }, 
            () => {
                base.StartCoroutine(this._CardDropped());
            }, 
            iTween.EaseType.easeOutCirc
        );
    }

    private IEnumerator _CardDropped() {
        AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_01);

        yield return null;
        this.cardObject.StopDropParticles();

        // Loops 0 to 1 and back with no end, so the card bobs between offset 1 and 0.96;
        // _CardChange starts right after, without waiting, so the bob keeps running through it.
        iTween.ValueTo(this.cardObject.gameObject, iTween.Hash(
            "from", 0F, 
             "to", 1F, 
             "looptype", iTween.LoopType.pingPong, 
             "onupdate", (Action<System.Object>)((newVal) => {
                _MoveCardObject(1 - (float)newVal * 0.04F);
            })
        ));

        base.StartCoroutine(this._CardChange()); 
    }

    private IEnumerator _CardChange() {
        this.cardObject.PlayExplosionParticles();

        yield return new WaitForSeconds(0.4F);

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

    /// <summary>
    /// Offset 1 puts the card at y -420 with shadow x-scale 1 and alpha 0.5; offset 0.96 gives y
    /// -403.2, scale 1.12 and alpha 0.48. At or below -1 the alpha is left as it was.
    /// </summary>
    private void _MoveCardObject(float offset) {
        this.cardObject.transform.localPosition = new Vector3(
            this.cardObject.transform.localPosition.x, 
            offset * -420F, 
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
