/*
 * Holds the spinning card and its particle systems, and gives the reveal animations one place to
 * spin the card, pick its rarity background, and start or stop the effects.
 */
using UnityEngine;

public class CardView_CardObject : iMonoBehaviour {
    public GameObject card_GO; 

    public tk2dSprite cardBack_Sprite;
    public tk2dSprite cardFront_Sprite;

    public ParticleSystem drop_PS;
    public ParticleSystem sparking_PS;
    public ParticleSystem shinning_PS;
    public ParticleSystem sunShine_PS;
    public ParticleSystem hightSpark_PS;
    public ParticleSystem hightSpark2_PS;

    /// <summary>
    /// iTween.RotateBy counts in whole turns, so times 0.5 is half a turn; the sign is flipped, so
    /// a positive times turns toward negative y.
    /// </summary>
    public void Rotate(float times, float duration) {
        iTween.RotateBy(this.card_GO, iTween.Hash(
            "y", -1 * times, 
            "time", duration
        ));
    }

    public void Setup(Card card) {
        // Any rarity other than the four listed keeps the Normal background.
        string spriteName = "cardBackground-Normal";

        switch (card.rare) {
            case Monster.RareType.BRONZE :
                spriteName = "cardBackground-Bronze";
                break;
            
            case Monster.RareType.SILVER :
                spriteName = "cardBackground-Silver";
                break;
            
            case Monster.RareType.GOLD :
                spriteName = "cardBackground-Gold";
                break;
            
            case Monster.RareType.PLATINUM :
                spriteName = "cardBackground-Platinum";
                break;
        }

        this.cardBack_Sprite.SetSprite(spriteName);
        // Front and back always show the same background.
        this.cardFront_Sprite.SetSprite(spriteName);
    }


    public void PlayDropParticles() {
        this.drop_PS.Play();
    }

    public void StopDropParticles() {
        this.drop_PS.Stop();
    }

    public void PlayShinningParticles() {
        this.shinning_PS.Play();
    }

    public void StopShinningParticles() {
        this.shinning_PS.Stop();
    }

    public void PlaySparkingParticles() {
        this.sparking_PS.Play();
    }

    /// <summary>
    /// The burst starts three systems at once.
    /// </summary>
    public void PlayExplosionParticles() {
        this.sunShine_PS.Play();
        this.hightSpark_PS.Play();
        this.hightSpark2_PS.Play();
    }
}
