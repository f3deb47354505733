/*
 * On Awake, creates two instances of effectPrefab and keeps their transforms in public fields;
 * Update does nothing.
 */
using UnityEngine;

public class IgnoreElementLargeAttackEffect : MonoBehaviour
{
    public GameObject effectPrefab;
    public Transform effectT;
    public Transform effect2T;

    void Awake()
    {
        effectT = ((GameObject)Object.Instantiate(effectPrefab)).transform;
        effect2T = ((GameObject)Object.Instantiate(effectPrefab)).transform;
    }

    void Update()
    {
	
    }
}
