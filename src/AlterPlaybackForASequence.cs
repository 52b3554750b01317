using UnityEngine;

public class AlterPlaybackForASequence : MonoBehaviour
{
	public USSequencer sequence;
	private float runningTime = 0.0f;

	// Update is called once per frame
	void Update ()
	{
		runningTime += Time.deltaTime;
		
		// Playback rate falls by 1 per second, 5 in total.
		if( sequence != null && runningTime <= 5.0f )
			sequence.PlaybackRate -= Time.deltaTime * 1.0f;
	}
}
