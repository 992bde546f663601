/*
 * Drives every ParticleSystem that Algorithm.ForEachComponent visits from this transform. PlayOnce
 * and PlayLoop turn looping off or on and then play, and StopAll stops them.
 */
using UnityEngine;

public class ParticlesAndAnimations : MonoBehaviour {

	void Start () {
		Algorithm.ForEachComponent<ParticleSystem>(transform, ps => {
		});
	}
	
    public void PlayOnce()
    {
        Algorithm.ForEachComponent<ParticleSystem>(transform, ps => {
            // Looping is set before Play so that this run uses the new setting.
            ps.loop = false;
            ps.Play();
        });
    }

    public void PlayLoop()
    {
        Algorithm.ForEachComponent<ParticleSystem>(transform, ps => {
            ps.loop = true;
            ps.Play();
        });
    }

    public void StopAll()
    {
        Algorithm.ForEachComponent<ParticleSystem>(transform, ps => {
            ps.Stop();
        });
    }
}
