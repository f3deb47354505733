/*
 * Cleanup components: one destroys its MeshFilter's mesh when its object is destroyed, and the
 * other destroys its own object in OnPreRender, which Unity calls on cameras.
 */
using UnityEngine;

public class DestroyMeshOnDisable : MonoBehaviour
{
    private void OnDestroy()
    {
        MeshFilter mf = gameObject.GetComponent<MeshFilter>();

        if (mf != null) // someone may have explicitly done this already
        {
            GameObject.DestroyImmediate(mf.mesh);
        }
    }
}

public class DestroyOnAwake : MonoBehaviour
{
    private void OnPreRender()
    {
        GameObject.DestroyImmediate(gameObject);
    }
}
