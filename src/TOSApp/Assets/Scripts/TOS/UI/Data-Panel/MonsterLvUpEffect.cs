using UnityEngine;

// The level-up sparkles of the power-up result: after a delay the particles of this system are drawn into a target point and vanish there.
public class MonsterLvUpEffect : MonoBehaviour
{
    private ParticleSystem _ps;
    private ParticleSystem.Particle[] _particles;
    private Vector3 _target;
    private float _pullSpeed;
    private float _startTime;

    // pullSpeed: the part of the way to the target a particle goes each second.
    public void IntEffect(Vector3 target, float pullSpeed, float delay, int particleCount)
    {
        _ps = particleSystem;
        _ps.maxParticles = particleCount;
        _particles = new ParticleSystem.Particle[particleCount];
        _target = target;
        _pullSpeed = pullSpeed;
        _startTime = Time.time + delay;
    }

    void LateUpdate()
    {
        if (_ps == null || Time.time < _startTime)
            return;
        int count = _ps.GetParticles(_particles);
        float t = Mathf.Clamp01(_pullSpeed * Time.deltaTime);
        for (int i = 0; i < count; i++)
        {
            _particles[i].velocity = Vector3.zero;
            _particles[i].position = Vector3.Lerp(_particles[i].position, _target, t);
            if (Vector3.Distance(_particles[i].position, _target) < 1f)
                _particles[i].lifetime = 0;
        }
        _ps.SetParticles(_particles, count);
    }
}
