/*
 * Shows a combo label made of two text meshes and a background sprite, and fades it out.
 * EnableUpdate2 makes all three visible and opaque and turns the component on. Setting fadeOut
 * then makes Update fade them over about one second. EnableUpdate hides the renderer and stops
 * updates.
 */
using UnityEngine;

public class ComboPowerUpAnimation : MonoBehaviour {

    public tk2dTextMesh text_tktm;
    public tk2dTextMesh text2_tktm;
    public tk2dSprite comboBg_tks;

    Renderer thisRender;
    public bool fadeOut;

    float colorAlpha;

    void Start()
    {
        thisRender = this.renderer;
    }

    void Update()
    {
        if (fadeOut)
            FadeOutEffect();

        text_tktm.Commit();
    }

    /// <summary>
    /// Hides the renderer and stops Update; EnableUpdate2 reverses both.
    /// </summary>
    public void EnableUpdate()
    {
        thisRender.enabled = false;
        this.enabled = false;
    }

    public void EnableUpdate2()
    {
        thisRender.enabled = true;
        this.enabled = true;
        fadeOut = false;
        colorAlpha = 0;
        text_tktm.color = new Color(1, 1, 1, 1);
        text2_tktm.color = new Color(1, 1, 1, 1);
        comboBg_tks.color = new Color(1, 1, 1, 0.7372549f);
        text_tktm.Commit();
        text2_tktm.Commit();
    }

    public void FadeOutEffect()
    {
        colorAlpha += Time.deltaTime;

        text_tktm.color = new Color(1, 1, 1, 1 - colorAlpha);
        text2_tktm.color = new Color(1, 1, 1, 1 - colorAlpha);
        text2_tktm.Commit();
        // The background keeps its 0.737 ratio to the text alpha, so it fades in step with the
        // text.
        comboBg_tks.color = new Color(1, 1, 1, (1 - colorAlpha) * 0.7372549f);

        if (text_tktm.color.a <= 0.0f)
            fadeOut = false;
    }

    public void PlayEffect()
    {
        // Spawns the ring 40% of the text width to the left and 30% of its height up, and destroys
        // it after 0.3 s.
        Destroy(Instantiate(BriviriaParticleBank.instance.comboRing_GO, this.transform.position - new Vector3(text_tktm.renderer.bounds.size.x / 2 * 0.8f, -(text_tktm.renderer.bounds.size.y) / 2 * 0.6f, 0), Quaternion.identity), 0.3f);
    }
}
