/*
 * Declares a component whose OnGUI callback draws nothing.
 */
using UnityEngine;

public class Tencent_Testing_Button : MonoBehaviour {
    void OnGUI () 
    {

    }
}
