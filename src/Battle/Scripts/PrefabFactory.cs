/*
 * Copies inspector-assigned textures and a transform into static fields on Awake, so other code
 * can reach them through the class.
 */
using UnityEngine;

public class PrefabFactory : MonoBehaviour
{
    public Texture[] borderTextureI;
    public Texture starTextureI;
    public Transform rareIndicatorTI;

    public static Texture[] borderTexture = new Texture[6];
    public static Texture starTexture;
    public static Transform rareIndicatorT;

    void Awake()
    {
        starTexture = starTextureI;
        // Only slots 1 to 5 are copied, so slot 0 stays null; borderTextureI needs at least six
        // entries.
        for (int i = 1; i < 6; ++i)
        {
            borderTexture[i] = borderTextureI[i];
        }
        rareIndicatorT = rareIndicatorTI;
    }
}
