/*
 * Advances a ParticleSystem by real elapsed time every frame, so it keeps playing however
 * Time.timeScale is set.
 */
using UnityEngine;

/// <summary>
/// Particle 애니매이션 처리
/// </summary>
public class ParticleAnimatorIgnoreTimeScale : MonoBehaviour
{
    double lastTime;
    ParticleSystem particle;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        float deltaTime = Time.realtimeSinceStartup - (float)lastTime;
        // With restart false, it continues from the current state by deltaTime; with true, the
        // child systems are included.
        particle.Simulate(deltaTime, true, false);
        
        lastTime = Time.realtimeSinceStartup; 
    }
}
