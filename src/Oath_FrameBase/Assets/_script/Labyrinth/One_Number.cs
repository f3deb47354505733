/*
 * Shows a single text mesh that can be faded out. EnableUpdate2 makes it visible and opaque and
 * enables updates. Setting fadeOut then lowers alpha over one second, after which the component
 * disables itself. EnableUpdate hides the renderer and stops updates.
 */
using UnityEngine;

public class One_Number : MonoBehaviour {

    public tk2dTextMesh text_tktm;
    public bool fadeOut;
    public float colorAlpha;

    Renderer thisRender;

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
    }

    public void FadeOutEffect()
    {
        colorAlpha += Time.deltaTime;

        text_tktm.color = new Color(1, 1, 1, 1-colorAlpha);

        // Clamping at 1 leaves the text fully transparent, and disabling the component stops
        // Update.
        if (colorAlpha > 1)
        {
            colorAlpha = 1;
            this.enabled = false;
        }
    }

    void PlayEffect()
    {
        // Spawns the particle a quarter of the text width to the left and 40% of its height up,
        // and destroys it after 1.5 s.
        Destroy(Instantiate(BriviriaParticleBank.instance.ComboEffect_PS2, this.transform.position + new Vector3(-text_tktm.renderer.bounds.size.x / 4, text_tktm.renderer.bounds.size.y / 2 * 0.8f, 0), Quaternion.identity), 1.5f);
    }
}
