using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A piece of the masked boss's falling rock. Once the rock has landed it shows a sign; the hero
/// enters it by drawing the sign and smashes the boss with it, and the piece bursts when he leaves
/// it. Needs the body sprite as child 0 and the gesture sprite as child 1.
/// </summary>
public class FallingRockPiece : MonoBehaviour, IEnterable
{
	public GestureAndSprite gesture;

	/// <summary>
	/// Seconds the sign takes to fade in.
	/// </summary>
	public float gestureFadeTime = 0.25f;

	private tk2dSprite _bodySprite;
	private MeshRenderer _bodyMeshRenderer;
	private Material _originalMaterial;
	private IEnterable _enterableInterface;
	private FallingRockScript _fallingRockScript;
	private Vector3 _initLocalPosition;

	private bool _isCharacterEntered;

	private void Awake()
	{
		Init();
	}

	/// <summary>
	/// Also run by the rock before the piece was ever active.
	/// </summary>
	internal void Init()
	{
		if (_bodySprite != null)
		{
			return;
		}

		_fallingRockScript = GetComponentInParent<FallingRockScript>();
		_bodySprite = transform.GetChild(0).GetComponent<tk2dSprite>();
		_bodyMeshRenderer = _bodySprite.GetComponent<MeshRenderer>();
		_originalMaterial = _bodySprite.renderer.sharedMaterial;
		_enterableInterface = gameObject.GetInterface<IEnterable>();
		_initLocalPosition = transform.localPosition;

		gesture = new GestureAndSprite();
		gesture.gestureSprite = transform.GetChild(1).GetComponent<tk2dSprite>();
	}

	#region IEnterable implementation

	public MeshRenderer GetBodyRenderer()
	{
		return _bodyMeshRenderer;
	}

	public IEnterable GetInterface()
	{
		return _enterableInterface;
	}

	public Transform GetTransform()
	{
		return transform;
	}

	public void SetMaterial(Material mat)
	{
		_bodySprite.renderer.material = mat;
	}

	/// <summary>
	/// The hero jumped in: the sign goes and the boss is struck.
	/// </summary>
	public void CharacterEntered()
	{
		_isCharacterEntered = true;
		gesture.gestureSprite.renderer.enabled = false;
		_fallingRockScript.CharacterEnteredRockPiece(this);
	}

	public void ExplodeParticle()
	{
		Accessor.ParticleManagerScript.Activate_Mon_FX_Explode(transform.position);
	}

	#endregion

	internal bool IsCharacterInside
	{
		get { return _isCharacterEntered; }
	}

	/// <summary>
	/// Back in its place in the rock, whole and without a sign.
	/// </summary>
	internal void ResetPiece()
	{
		Init();
		StopAllCoroutines();
		_isCharacterEntered = false;
		transform.localPosition = _initLocalPosition;
		_bodySprite.renderer.sharedMaterial = _originalMaterial;
		gesture.gestureSprite.renderer.enabled = false;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Picks a sign no other given piece shows (when one is left) and fades it in.
	/// </summary>
	internal void ActivateGesture(List<FallingRockPiece> otherPieces)
	{
		KeyValuePair<int, GestureTypeEnum> tempGesture = Accessor.EnemyManagerScript.SelectGestureFromAll();
		for (int i = 0; i < 20 && otherPieces.Any(val => val != this && val.gesture.gestureType == tempGesture.Value); i++)
		{
			tempGesture = Accessor.EnemyManagerScript.SelectGestureFromAll();
		}

		gesture.gestureSprite.spriteId = tempGesture.Key;
		// Signs are mirrored like the crystals' signs.
		gesture.gestureSprite.scale = new Vector3(-1f, 1f, 1f);
		gesture.gestureType = tempGesture.Value;

		StartCoroutine(gesture.gestureSprite.FadeVertexColor(gestureFadeTime, 0f, 1f));
	}

	/// <summary>
	/// Bursts and leaves play.
	/// </summary>
	internal void Explode()
	{
		ExplodeParticle();
		Deactivate();
	}

	internal void Deactivate()
	{
		Init();
		StopAllCoroutines();
		_isCharacterEntered = false;
		_bodySprite.renderer.sharedMaterial = _originalMaterial;
		gesture.gestureSprite.renderer.enabled = false;
		gameObject.SetActive(false);
	}
}
