using UnityEngine;

public class BasicCharacterControls : MonoBehaviour
{
	public USSequencer cutscene;
	public float strength = 10f;

	// Update is called once per frame
	void Update ()
	{
		// Input is ignored while the cutscene plays, so it can't be disturbed.
		if( cutscene != null && cutscene.IsPlaying )
			return;

		// Scaling by frame time keeps push rate independent of frame rate.
		float scaledstrength = strength * Time.deltaTime;

		if( Input.GetKey( KeyCode.W ) )
			rigidbody.AddRelativeForce( -scaledstrength, 0f, 0f );
		
		
		if( Input.GetKey( KeyCode.S ) )
			rigidbody.AddRelativeForce( scaledstrength, 0f, 0f );
		
		
		if( Input.GetKey( KeyCode.A ) )
			rigidbody.AddRelativeForce( 0f, 0f, -scaledstrength );
		
		
		if( Input.GetKey( KeyCode.D ) )
			rigidbody.AddRelativeForce( 0f, 0f, scaledstrength );
	}
}
