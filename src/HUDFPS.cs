using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	
	private float accum   = 0; // FPS accumulated over the interval
	private int   frames  = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	#region FPS_VARIABLES
	private TextMesh fpsText;
	#endregion
	
	// Use this for initialization
	void Awake () {
		fpsText = this.gameObject.GetComponent<TextMesh>();
		renderer.material.color = Color.green;
	}
	
	void Start()
	{
		timeleft = updateInterval;  
	}
	
	// Update is called once per frame
	void Update () {
		// HUD
		
		timeleft -= Time.deltaTime;
		// Sums per-frame fps and divides by the frame count. Example: 30 frames at 1/60 s sum to
		// 1800, and 1800/30 = 60. A timeScale below 1 lowers the reading.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			fpsText.text = System.String.Format("{0:F2} FPS",fps);
			
				// Resets only after a full interval, so the text updates about every
				// updateInterval seconds.
				timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}
}
