/*
 * Holds an inspector-assigned array of GameObjects and has no behaviour of its own.
 */
using UnityEngine;

public class SwitchObj : MonoBehaviour
{
    public GameObject[] go;
    
}
