/*
 * Drives two float properties on this object's shared material from an on-screen slider, giving a
 * window of width 2 × treshold around the slider value, clamped to the range 0 to 1.
 */
using UnityEngine;

public class ShaderTestScript : MonoBehaviour {
	
	public float treshold;
	public Material material;
	public float min;
	public float max;
	public float hSliderValue = 50.0f;
	
	void Start () 
	{
		material = renderer.sharedMaterial	;
	}
	
	void Update () {
	
	}
	
	void OnGUI()
	{
		hSliderValue = GUI.HorizontalSlider(new Rect(25, 25, 100, 30), hSliderValue, 0-treshold, 1+treshold);
		// With treshold 0.1 and slider 0.05, min is -0.05 and is clamped to 0, and max is 0.15.
		min = hSliderValue - treshold;
		max = hSliderValue + treshold;
		if(min <= 0)
			min = 0;
		if(max>1)
			max = 1;
		material.SetFloat("_tresholdMin",min );
		material.SetFloat("_tresholdMax",max );
	}
}
