/*
 * Stops the particle system (children included) effectDuration seconds after each enable, and
 * disables any CFX3_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX3_AutoStopLoopedEffect : MonoBehaviour {

	public float effectDuration = 2.5f; // Duration before stopping the emission of particles

	private float d;

	void OnEnable() {
		d = effectDuration;
	}

	void Update() {
		// Once d reaches zero, this branch stays off until the next enable.
		if(d > 0) {
			d -= Time.deltaTime;
			if(d <= 0) {
				particleSystem.Stop(true);
				CFX3_Demo_Translate t = gameObject.GetComponent<CFX3_Demo_Translate>();
				if(t!=null) t.enabled = false;
			}
		}
	}
}
