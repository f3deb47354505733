/*
 * Holds one multi-draw card group's face, shadow and fan pivot; DrawCardEffect2 reads these
 * fields, and the methods remove the shadow or play draw sounds.
 */
using UnityEngine;

public class DummyCard : MonoBehaviour {

    public GameObject card;
    public GameObject cardShadow;

    public Transform rotationPrefeb;

    void Init()
    {
      
    }

    public void DestroyCardShadow()
    {
        Destroy(cardShadow);
    }

    public void FlashAudio()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_DRAW);
    }

    public void FlashAudio2()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_FLASH);
    }
    public void FlashAudio3()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_CLOSE);
    }
}
