/*
 * Scrolls the _MaskTex offset of a shared material sideways each frame; the static flag lets only
 * the first instance to wake drive it, and later ones remove themselves.
 */
using UnityEngine;

public class MoveMatOffSet : MonoBehaviour
{
    Material mat;
    public float xOffSetSpeed = 2;
    static bool inited = false;

    void Awake()
    {
        if (!inited)
        {
            inited = true;
            mat = renderer.sharedMaterial;
        }
        else
        {
            enabled = false;
            Destroy(this);
        }
    }
    void Update()
    {
        Vector2 offset = mat.GetTextureOffset("_MaskTex") + new Vector2(xOffSetSpeed * Time.deltaTime, 0);
        // Once past 1, the x offset jumps to -1 rather than 0.
        if (offset.x > 1) offset = new Vector2(-1, offset.y);
        mat.SetTextureOffset("_MaskTex", offset);

    }
}
