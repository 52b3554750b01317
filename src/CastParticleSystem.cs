/*
 * Holds a GameObject together with a trail renderer and particle emitter, both created on
 * construction.
 */
using UnityEngine;

public class CastParticleSystem
{
	public GameObject gameObject;
	public TrailRenderer trailRenderer;
	public ParticleEmitter particleEmitter;

	public CastParticleSystem()
	{
		trailRenderer = new TrailRenderer();
		particleEmitter = new ParticleEmitter();
	}
}
