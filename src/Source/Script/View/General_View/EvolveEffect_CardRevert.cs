/*
 * Particle effect driven by keys: P moves every live particle of light_PS to position zero, and R
 * resets the object's scale to 1.
 */
using UnityEngine;
public class EvolveEffect_CardRevert : MonoBehaviour {

    public ParticleSystem light_PS;
    /// <summary>
    /// Fixed buffer: GetParticles fills at most 1000 entries, so any particles beyond that are not
    /// moved by Play.
    /// </summary>
    private ParticleSystem.Particle[] lightParticles = new ParticleSystem.Particle[1000];

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
        if (Input.GetKeyUp(KeyCode.P)) {
            Play();
        }
        if (Input.GetKeyUp(KeyCode.R)) {
            Reset();
        }

    }

    public void Play () {
        LightConcentrate();
    }

    void LightConcentrate () {
        // total is the number of particles actually copied; only those are moved, and only those
        // are written back.
        int total = light_PS.GetParticles(lightParticles);
        for (int i = 0; i < total; i++) {
            lightParticles[i].position = new Vector3(0, 0, 0);
        }
        light_PS.SetParticles(lightParticles, total);
    }

    void MoveSingleParticle (ParticleSystem.Particle p) {

    }

    void Reset () {
        light_PS.gameObject.transform.localScale = new Vector3(1, 1, 1);
    }

}
