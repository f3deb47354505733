/*
 * Fades an enemy's shield by the stage it is given. SetEffect sets the stage, the material and the
 * starting alpha, and Update moves the alpha each frame until the stage removes the object.
 */
using UnityEngine;

// The shield over an enemy that only Lv2 gems can hurt. Stage 0: fading in; 1: shown; 2: fading out, then removed; 3: broken, removed when its "Break" animation ends.
public class SheildControl : MonoBehaviour
{
    const float fadeSpeed = 2f;

    public GameObject sheild_go;
    public Material broken_Mat;
    public int stage;

    private Renderer _sheild_R;
    private Material _normal_Mat;
    private float _alpha;

    void Awake()
    {
        // The normal material is kept here so SetEffect can switch back from the broken one.
        _sheild_R = sheild_go.renderer;
        _normal_Mat = _sheild_R.sharedMaterial;
    }

    public void SetEffect(int newStage, bool broken)
    {
        stage = newStage;
        _sheild_R.sharedMaterial = broken ? broken_Mat : _normal_Mat;
        // Stage 0 starts transparent so it can fade in; any other stage starts fully shown.
        _alpha = stage == 0 ? 0 : 1;
        SetAlpha();
    }

    // Shows the cracked shield.
    public void ChangeRender()
    {
        _sheild_R.sharedMaterial = broken_Mat;
        SetAlpha();
    }

    void Update()
    {
        switch (stage)
        {
            case 0:
                // At fadeSpeed 2 a fade takes half a second; stage 1 has no case and stays as it
                // is.
                _alpha += fadeSpeed * Time.deltaTime;
                if (_alpha >= 1)
                {
                    _alpha = 1;
                    stage = 1;
                }
                SetAlpha();
                break;
            case 2:
                _alpha -= fadeSpeed * Time.deltaTime;
                SetAlpha();
                if (_alpha <= 0)
                    Destroy(gameObject);
                break;
            case 3:
                if (!sheild_go.animation.isPlaying)
                    Destroy(gameObject);
                break;
        }
    }

    private void SetAlpha()
    {
        // Reading material gives the renderer its own copy, so the alpha change touches this
        // shield only.
        Color c = _sheild_R.material.color;
        _sheild_R.material.color = new Color(c.r, c.g, c.b, _alpha);
    }
}
