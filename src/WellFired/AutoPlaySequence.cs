/*
 * Plays the assigned sequence once, after delay seconds of accumulated frame time.
 */
using UnityEngine;

namespace WellFired
{	
	public class AutoPlaySequence : MonoBehaviour 
	{
		public USSequencer sequence;
		public float delay = 1f;
		private float currentTime = 0f;
		
		private bool hasPlayed = false;
		
		// Use this for initialization
		void Start ()
		{
			if(!sequence)
			{
				Debug.LogError("You have added an AutoPlaySequence, however you haven't assigned it a sequence", gameObject);
				return;
			}
		}
		
		// Update is called once per frame
		void Update () 
		{
			if(hasPlayed)
			{
				return;
			}
			
			currentTime += Time.deltaTime;
			// A missing sequence is only logged in Start. Time keeps accumulating, so a sequence
			// assigned later plays on the next frame.
			if(currentTime >= delay && sequence)
			{
				sequence.Play();
				hasPlayed = true;
			}
		}
	}
}
