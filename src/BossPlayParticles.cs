using UnityEngine;

/// <summary>
/// Holds a scene's boss particle effects; stopping halts every particle system under it.
/// </summary>
public class BossPlayParticles : MonoBehaviour
{
	public void StopParticles()
	{
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
		{
			particles.Stop();
		}
	}
}
