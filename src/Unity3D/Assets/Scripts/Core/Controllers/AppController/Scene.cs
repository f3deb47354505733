/*
 * Loads the BootLoader scene whenever this scene wakes before the core has loaded.
 */
using UnityEngine;

public class Scene : MonoBehaviour
{
    void Awake()
    {
        if (!BootLoader.coreLoaded)
            Application.LoadLevel("BootLoader");
    }
}
