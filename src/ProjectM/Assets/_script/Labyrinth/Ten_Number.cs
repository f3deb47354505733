/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class Ten_Number : MonoBehaviour {

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
