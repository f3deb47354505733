/*
 * Spawns a copy of the lightning prefab at the lightning point's position and rotation whenever
 * EffectPlay runs.
 */
using UnityEngine;

public class ApperBossEffect : MonoBehaviour {
    public GameObject LightningEffect_Prefab;
    public Transform LightningPoint_T;

    private void EffectPlay() {
        Instantiate(LightningEffect_Prefab, LightningPoint_T.position, Quaternion.Euler(LightningPoint_T.rotation.eulerAngles));
    }
}
