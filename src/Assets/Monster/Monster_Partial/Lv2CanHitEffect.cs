using UnityEngine;

// The mark over an enemy that only Lv2 gems can hurt: it stays until enabled, then fades out and is removed.
public class Lv2CanHitEffect : MonoBehaviour
{
    const float fadeTime = 0.5f;

    private float _alpha = 1;

    void Awake()
    {
        enabled = false;
    }

    void Update()
    {
        _alpha -= Time.deltaTime / fadeTime;
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            Color c = r.material.color;
            r.material.color = new Color(c.r, c.g, c.b, Mathf.Max(_alpha, 0));
        }
        if (_alpha <= 0)
            Destroy(gameObject);
    }
}
