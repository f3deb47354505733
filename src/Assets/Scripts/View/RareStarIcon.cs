/*
 * Tints a star's glow particles by rarity and marks which effects start on awake.
 */
using UnityEngine;

public class RareStarIcon : MonoBehaviour {
    public ParticleSystem effectBright_PS;
    public ParticleSystem effectFlash_PS;

	public void SetRare (Monster.RareType rare) {
        
        // Silver lights only the glow, in white; gold and platinum add the flash, with the glow
        // yellow or pale cyan at alpha 0.2. Other rarities change nothing, so earlier settings
        // stay.
        switch(rare) {
            case Monster.RareType.SILVER :
                effectBright_PS.startColor = new Color(1, 1, 1, 0.3F);
                effectBright_PS.playOnAwake = true;
                break;

            case Monster.RareType.GOLD :
                effectBright_PS.startColor = new Color(1, 1, 0, 0.2F);
                effectBright_PS.playOnAwake = true;
                effectFlash_PS.playOnAwake = true;
                break;

            case Monster.RareType.PLATINUM :
                effectBright_PS.startColor = new Color(0.77F, 1, 1, 0.2F);
                effectBright_PS.playOnAwake = true;
                effectFlash_PS.playOnAwake = true;
                break;
        }
	}
}
