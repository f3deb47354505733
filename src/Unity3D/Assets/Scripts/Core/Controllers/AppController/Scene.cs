/*
 * A component that loads the BootLoader level as soon as it wakes.
 */
using UnityEngine;

public class Scene : MonoBehaviour
{
    void Awake()
    {
        Application.LoadLevel("BootLoader");
    }
}
