using UnityEngine;

public class DestoryIn : MonoBehaviour
{

    public float destroyInSecond;

    // Use this for initialization
    void Start()
    {
        // The delay counts from Start, so destroyInSecond must be set before Start runs.
        Destroy(gameObject, destroyInSecond);
    }
}
