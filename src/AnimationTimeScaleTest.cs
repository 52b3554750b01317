/*
 * At start, mirrors the object's local rotation by negating its Y and Z Euler angles, and logs the
 * result.
 */
using UnityEngine;

public class AnimationTimeScaleTest : MonoBehaviour {
	void Start()
	{
		Quaternion rot = transform.localRotation;
		
		Vector3 euler = rot.eulerAngles;
		
		euler.y = euler.y *-1;
		euler.z = euler.z *-1;
		Debug.Log("euler: "+euler);
		
		transform.localRotation = Quaternion.Euler(euler);
		
	}
	
			// Update is called once per frame
	void Update () {
		
	}
}
