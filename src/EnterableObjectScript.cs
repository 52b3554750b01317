using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// A pooled orb (the crawler boss's voids, the masked boss's jumping rocks, the winged boss's
/// eggs) the hero can enter by drawing its sign. It is thrown with a force and falls; entered, it
/// stops in the air and holds the hero until he jumps on, which explodes it. One that falls below
/// the ground unentered is lost, but for the masked boss's rocks, which land and wait there.
/// Needs a Rigidbody, the body sprite as child 0 and the gesture sprite as child 1.
/// </summary>
public class EnterableObjectScript : MonoBehaviour, IEnterable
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

	private bool _isCharacterEntered;
	private bool _isTutorialEnterable;
	private bool _staysOnGround;
	private Vector3 _throwPos;
	private Vector3 _throwForce;

	private void Awake()
	{
		_bodySprite = transform.GetChild(0).GetComponent<tk2dSprite>();
		_bodyMeshRenderer = _bodySprite.GetComponent<MeshRenderer>();
		// Saved so ResetOriginalMaterial can undo the material put on while the hero was inside.
		_originalMaterial = _bodySprite.renderer.sharedMaterial;
		_enterableInterface = gameObject.GetInterface<IEnterable>();

		gesture = new GestureAndSprite();
		gesture.gestureSprite = transform.GetChild(1).GetComponent<tk2dSprite>();
	}

	/// <summary>
	/// Places the orb at parent, waits delay and throws it with force. gestureNow shows its sign at
	/// once; otherwise ActivateGesture shows it later. withoutGesture marks an orb whose sign is
	/// offered later by the manager (the masked boss's rocks).
	/// </summary>
	public IEnumerator Activate(Transform parent, Vector3 force, Vector3 rotation, float delay, bool isTutorialEnterable, int spriteId, bool gestureNow, bool withoutGesture)
	{
		Prepare(parent, rotation, isTutorialEnterable, spriteId);
		_staysOnGround = withoutGesture;
		transform.parent = PoolParent;
		gameObject.SetActive(true);

		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		Throw(force);

		if (gestureNow && !withoutGesture)
		{
			yield return StartCoroutine(ActivateGesture());
		}
	}

	/// <summary>
	/// Shows the sign; the orb can then be entered. One already lost leaves the available list at
	/// once.
	/// </summary>
	public IEnumerator ActivateGesture()
	{
		if (!gameObject.activeInHierarchy || _isCharacterEntered)
		{
			DeactivateGesture();
			yield break;
		}

		yield return gesture.gestureSprite.FadeVertexColor(gestureFadeTime, 0f, 1f);
	}

	/// <summary>
	/// An orb carried by its parent (the winged boss) until ThrowNonEnterable; its sign stays
	/// hidden.
	/// </summary>
	public void ActivateNonEnterable(Transform parent, Vector3 rotation, bool isTutorialEnterable, int spriteId)
	{
		Prepare(parent, rotation, isTutorialEnterable, spriteId);
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Lets go of a carried orb with force and shows its sign.
	/// </summary>
	public IEnumerator ThrowNonEnterable(Vector3 force, bool isTutorialEnterable)
	{
		_isTutorialEnterable = isTutorialEnterable;
		Vector3 pos = transform.position;
		transform.parent = PoolParent;
		transform.position = pos;
		_throwPos = pos;

		Throw(force);

		yield return StartCoroutine(ActivateGesture());
	}

	public void Deactivate()
	{
		StopAllCoroutines();
		_isCharacterEntered = false;
		gesture.gestureSprite.renderer.enabled = false;
		StopInAir();
		transform.parent = PoolParent;
		gameObject.SetActive(false);
	}

	public void ResetOriginalMaterial()
	{
		_bodySprite.renderer.sharedMaterial = _originalMaterial;
	}

	/// <summary>
	/// The hero jumped on from this orb: it bursts.
	/// </summary>
	public void ExplodedByPlayer()
	{
		StopAllCoroutines();
		_isCharacterEntered = false;
		ExplodeParticle();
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
	/// The hero is inside: the sign goes and the orb stops in the air to hold him.
	/// </summary>
	public void CharacterEntered()
	{
		_isCharacterEntered = true;
		DeactivateGesture();
		StopInAir();
	}

	public void ExplodeParticle()
	{
		Accessor.ParticleManagerScript.Activate_Mon_FX_Explode(transform.position);
	}

	#endregion

	/// <summary>
	/// Pooled orbs wait under the enterable manager.
	/// </summary>
	private Transform PoolParent
	{
		get { return Accessor.EnterableManagerScript.transform; }
	}

	private void Prepare(Transform parent, Vector3 rotation, bool isTutorialEnterable, int spriteId)
	{
		StopAllCoroutines();
		_isCharacterEntered = false;
		_isTutorialEnterable = isTutorialEnterable;
		_staysOnGround = false;

		transform.position = parent.position;
		transform.eulerAngles = rotation;
		_throwPos = parent.position;

		_bodySprite.spriteId = spriteId;
		ResetOriginalMaterial();

		gesture.gestureSprite.renderer.enabled = false;
		SetGesture();
		StopInAir();
	}

	private void Throw(Vector3 force)
	{
		_throwForce = force;
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.AddForce(force);

		StopCoroutine("WaitForFall");
		StartCoroutine("WaitForFall");
	}

	/// <summary>
	/// An orb that falls below the ground unentered is lost; a tutorial one is thrown again, and a
	/// jumping rock lands, so the hero left on the ground is still caught by the boss's run.
	/// </summary>
	private IEnumerator WaitForFall()
	{
		while (_isCharacterEntered || rigidbody.isKinematic || rigidbody.velocity.y >= 0f || transform.position.y > Accessor.GroundYBound.transform.position.y)
		{
			yield return new WaitForFixedUpdate();
		}

		if (_staysOnGround)
		{
			StopInAir();
			yield break;
		}

		if (_isTutorialEnterable)
		{
			transform.position = _throwPos;
			Throw(_throwForce);
			yield break;
		}

		ExplodeParticle();
		Accessor.EnterableManagerScript.RemoveEggFromGame(this);
	}

	private void StopInAir()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.isKinematic = true;
	}

	/// <summary>
	/// A sign of the current map's monsters that no other orb in play shows, when one is left.
	/// </summary>
	private void SetGesture()
	{
		List<EnterableObjectScript> others = Accessor.EnterableManagerScript.activeEnterableList.Where(val => val != this).ToList();
		KeyValuePair<int, GestureTypeEnum> tempGesture = Accessor.EnemyManagerScript.SelectGestureFromAll();
		for (int i = 0; i < 20 && others.Any(val => val.gesture.gestureType == tempGesture.Value); i++)
		{
			tempGesture = Accessor.EnemyManagerScript.SelectGestureFromAll();
		}

		gesture.gestureSprite.spriteId = tempGesture.Key;
		// Signs are mirrored like the crystals' signs.
		gesture.gestureSprite.scale = new Vector3(-1f, 1f, 1f);
		gesture.gestureType = tempGesture.Value;
	}

	/// <summary>
	/// The sign is hidden and the orb leaves the manager's available list.
	/// </summary>
	private void DeactivateGesture()
	{
		gesture.gestureSprite.renderer.enabled = false;
		Accessor.EnterableManagerScript.RemoveFromAvailableList(this);
	}
}
