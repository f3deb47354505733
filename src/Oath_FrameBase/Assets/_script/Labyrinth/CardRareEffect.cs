/*
 * Fades the sprite out: alpha rises by deltaTime/time each frame, so the fade takes `time`
 * seconds.
 */
using UnityEngine;

public class CardRareEffect : MonoBehaviour {

    public tk2dSprite Sprite_tkS;

    public float time;
    public float alpha;

    private void Update()
    {
        alpha += Time.deltaTime/time;

        Sprite_tkS.color = new Color(1,1,1,1-alpha);
    }
}
