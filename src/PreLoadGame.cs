/*
 * Splash screen at startup. It initializes Utilities and sets the logo and glow alpha to 0. It
 * then runs a timed sequence: scale and fade the logo, play the start sound, fade the glow and
 * wait for it, fade it again, then load scene index 1.
 */
using UnityEngine;
using System.Collections;

public class PreLoadGame : MonoBehaviour 
{
	//lum logo opening screen
	public tk2dSprite Logo;
	public GameObject Glow;
	public AudioSource StartSound;

	Material _glowMaterial;

	Color _logoColor;
	Color _glowMaterialColor;

	void Awake()
	{
		Utilities.Initialize();

		// Reading renderer.material gives this object its own material instance, so the alpha
		// changes affect only the glow.
		_glowMaterial = Glow.renderer.material;

		// Runs before the sequence starts so both items begin invisible.
		MakeTransparent();

		StartCoroutine( LoadSceneIteration() );
	}

	void MakeTransparent() //make opening screen items transparent
	{
		_logoColor= Logo.color; _logoColor.a = 0f; Logo.color =_logoColor;

		_glowMaterialColor= _glowMaterial.color; _glowMaterialColor.a = 0f; _glowMaterial.color =_glowMaterialColor;
	}

	IEnumerator LoadSceneIteration()
	{
		// Not awaited; the logo animation runs alongside the waits that follow.
		StartCoroutine( Utilities.ScaleSpriteAndFade( Logo, 1.6f, 1f, 0.93f, 0f, 1, 0.2f, 0, false ) );
		yield return new WaitForSeconds( 0.3f );
		StartSound.Play();

		yield return new WaitForSeconds( 0.2f );
		// This one is awaited, so the next wait starts only after the glow fade completes.
		yield return StartCoroutine( Utilities.FadeMaterialColorAndWaitUntilComplete( Glow, 1.3f, 0.45f ) );
				
		yield return new WaitForSeconds( 0.1f );
		Utilities.FadeMaterialColor( Glow, 2, 0.28f );

		yield return new WaitForSeconds( 1f );
		Application.LoadLevel( 1 );
	}
}
