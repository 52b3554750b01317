using UnityEngine;

public class ParticleControllerLegacy : MonoBehaviour
{
	#region Data Variables

	private float lastInterval;					// Used to determine amount of frame time elapsed
	private ParticleEmitter pSystem;			// Our partical emitter
	private float deltaTime;					// Time to pass into the emitter

	#endregion

	#region Utility Functions

	public void Awake()
	{
		lastInterval	= Time.realtimeSinceStartup;
		pSystem			= gameObject.GetComponent<ParticleEmitter>();
	}

	public void Update()
	{
		// Real time is used because Time.deltaTime shrinks with timeScale. The emitter is stepped
		// by hand only when timeScale is exactly 0.0001.
		deltaTime		= Time.realtimeSinceStartup - lastInterval;
		lastInterval	= Time.realtimeSinceStartup;

		if( Time.timeScale == 0.0001f )
			pSystem.Simulate(deltaTime);
	}

	#endregion
}
