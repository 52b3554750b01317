/*
 * A MonoBehaviour whose constructor and Awake hook both have empty bodies.
 */
using UnityEngine;
public class BundleManager : MonoBehaviour {

	public BundleManager () { }

	void Awake () {

	}
	
}
