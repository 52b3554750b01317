/*
 * A crystal the character can enter during the winged boss stage. While the character is inside,
 * the crystal fires its light again and again, checks each frame whether the light crosses
 * enterable objects or the boss, and cools down between shots. Activate places and resets the
 * crystal and gives it a gesture held by no crystal in the manager's list. It then raises the
 * crystal from the ground and, one second before the rise ends, fades the gesture in and marks the
 * crystal available. Leaving, breaking and stage end remove it from the manager's lists, and
 * breaking while occupied ends the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CrystalScript : MonoBehaviour, IEnterable
{
	public GestureAndSprite gesture;

	private MeshRenderer _bodyMeshRenderer;
	private Material _originalMaterial;
	private IEnterable _enterableInterface;
	private bool _isCharacterEntered = false;
	public tk2dSprite crystalSprite;

	private CrystalManagerScript _crystalManagerScript;
	private CrystalLightScript _crystalLightScript;
	private CrystalShakeScript _crystalShakeScript;

	private bool _isHittingBoss;

	private bool _isCooling;

	private void Awake()
	{
		// Expects a CrystalManagerScript on the parent, the body sprite with its shake script as
		// child 0, the gesture sprite as child 1, and the light under LightCarrier's first child.
		_crystalManagerScript = transform.parent.GetComponent<CrystalManagerScript>();
		crystalSprite = transform.GetChild(0).GetComponent<tk2dSprite>();
		_bodyMeshRenderer = crystalSprite.GetComponent<MeshRenderer>();
		// The shared material is kept so that SetMaterial can later restore the crystal's look
		// after entering changes it.
		_originalMaterial = crystalSprite.renderer.sharedMaterial;
		_crystalLightScript = transform.FindChild("LightCarrier").GetChild(0).GetComponent<CrystalLightScript>();
		_crystalShakeScript = transform.GetChild(0).GetComponent<CrystalShakeScript>();
		_enterableInterface = gameObject.GetInterface<IEnterable>();

		gesture = new GestureAndSprite();
		gesture.gestureSprite = transform.GetChild(1).GetComponent<tk2dSprite>();
	}

	public IEnumerator Activate(Vector3 spawnPos, float randomDelay)
	{
		// Crystals are reused, so every flag is reset on each activation.
		_isHittingBoss = false;
		_isCooling = false;
		_isCharacterEntered = false;
		transform.position = spawnPos;
		gesture.gestureSprite.renderer.enabled = false;
		SetMaterial(_originalMaterial);
		SetGesture();
		gameObject.SetActive(true);
		_crystalManagerScript.AddToActiveList(this);
		yield return new WaitForSeconds(randomDelay);
		StartCoroutine(RiseAboveGround());
		// The gesture appears one second before the rise tween ends; for example, with a rise time
		// of 3 s it shows randomDelay + 2 s after activation.
		yield return new WaitForSeconds(_crystalManagerScript.crystalRiseTime - 1.0f);
		// Skipped if the crystal was switched off during the wait.
		if (gameObject.activeSelf)
		{
			StartCoroutine(ActivateGesture());
		}
	}

	public void Deactivate()
	{
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

	private IEnumerator RiseAboveGround()
	{
		_crystalShakeScript.ShakeCrystal();
		Vector3 pos = transform.position;
		// -3.5 is the raised height; FallUnderGround sinks the crystal back to -7.
		pos.y = -3.5f;
		// The rise tween ignores Time.timeScale, while the waits in Activate use scaled time.
		Go.to(transform, _crystalManagerScript.crystalRiseTime, new GoTweenConfig().position(pos).setIterations(1).setEaseType(GoEaseType.ExpoOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
		yield return null;
	}

	private IEnumerator FallUnderGround()
	{
		Vector3 pos = transform.position;
		pos.y = -7.0f;
		Prime31.GoKitLite.GoKitLite.instance.positionTo(transform, _crystalManagerScript.crystalRiseTime, pos, 0f, GoKitLiteEasing.Exponential.EaseOut);
		// Waits for the whole fall before deactivating, so the sink stays visible.
		yield return new WaitForSeconds(_crystalManagerScript.crystalRiseTime);
		Deactivate();
		Accessor.ParticleManagerScript.Stop_CrystalsFromGround();
	}

	private void SetGesture()
	{		
		KeyValuePair<int, GestureTypeEnum> tempGesture;
		// Redraws until no crystal in the list holds the drawn gesture type. This crystal is in
		// the list too, so it never keeps its previous gesture, and at least one type must be free
		// for the loop to end.
		do
		{
			tempGesture = Accessor.EnemyManagerScript.SelectGestureFromAll();
		}
		while (_crystalManagerScript.crystalScriptList.Any(val => val.gesture.gestureType == tempGesture.Value));
		gesture.gestureSprite.spriteId = tempGesture.Key;
		// A negative x scale mirrors the gesture sprite horizontally.
		gesture.gestureSprite.scale = new Vector3(-1.0f, 1.0f, 1.0f);
		gesture.gestureType = tempGesture.Value;
	}

	private void OnTriggerEnter(Collider collider)
	{
		// Contact with an object on either of these two layers breaks the crystal.
		if (collider.gameObject.layer == 17 || collider.gameObject.layer == 20)
		{
			Broken();
		}
	}

	private IEnumerator ActivateGesture()
	{
		gesture.gestureSprite.renderer.enabled = true;
		yield return StartCoroutine(gesture.gestureSprite.FadeVertexColor(0.25f, 0.0f, 1.0f));
		// The crystal becomes enterable only after the gesture has fully faded in.
		_crystalManagerScript.AddToAvailableList(this);
	}

	public IEnumerator ThrowCharacterOutside()
	{
		ExplodeParticle();
		// The manager is told about the throw before the leave routine starts.
		_crystalManagerScript.CharacterThrown();
		StartCoroutine(CharacterLeft());
		yield return null;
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
		return this.transform;
	}

	public void SetMaterial(Material mat)
	{
		this.crystalSprite.renderer.material = mat;
	}

	public void CharacterEntered()
	{
		_isCooling = false;

		_isHittingBoss = false;
		_isCharacterEntered = true;
		gesture.gestureSprite.gameObject.renderer.enabled = false;
		// Once occupied, the crystal is no longer offered as available, and its gesture is hidden.
		_crystalManagerScript.RemoveFromAvailableList(this);
		StartCoroutine(CharacterInside());
	}

	public IEnumerator CharacterInside()
	{
		// Each pass clears the hit flag so the boss can be hit once per shot. It then waits while
		// the light is active and cools down only if the character is still inside.
		while(_isCharacterEntered)
		{
			_isHittingBoss = false;
			StartCoroutine(_crystalLightScript.Attack());
			yield return StartCoroutine(CheckHit());
			if (_isCharacterEntered)
			{
				yield return StartCoroutine(Cooldown());
			}
		}
	}

	public IEnumerator CharacterLeft()
	{
		_isCharacterEntered = false;
		SetMaterial(_originalMaterial);
		// If no cooldown is running, one is started; otherwise the routine waits for the current
		// one to end. Either way, the gesture never returns before a full cooldown.
		if (!_isCooling)
		{
			yield return StartCoroutine(Cooldown());
		}
		else
		{
			while(_isCooling)
			{
				yield return null;
			}
		}
		// A fresh gesture is chosen each time the character leaves.
		SetGesture();
		if (gameObject.activeSelf)
		{
			yield return StartCoroutine(ActivateGesture());
		}
	}

	private IEnumerator Cooldown()
	{
		_isCooling = true;
		yield return new WaitForSeconds(_crystalManagerScript.crystalCoolDownDuration);
		_isCooling = false;
	}
	#endregion

	private IEnumerator CheckHit()
	{
		while(_crystalLightScript.isActive)
		{
			CheckHitEnterableObjects();
			CheckHitBoss();
			yield return null;
		}
	}

	
	public void CheckHitEnterableObjects()
	{
		// Iterates over a copy, so the source collection can change inside the loop when an
		// enterable is left.
		List<EnterableObjectScript> tempEnterableScriptList = Accessor.EnterableManagerScript.availableEnterablesToEnter.ToList<EnterableObjectScript>();
		
		foreach(EnterableObjectScript enterable in tempEnterableScriptList)
		{
			if (_crystalLightScript.CheckIntersection(enterable.GetInterface()))
			{
				Accessor.EnterableManagerScript.CharacterLeftEnterable(enterable);
			}
		}
	}

	public void CheckHitBoss()
	{
		// _isHittingBoss limits CrystalLightHitBoss to one call per shot even though the check
		// runs every frame.
		if (!_isHittingBoss && _crystalLightScript.CheckIntersection(_crystalManagerScript.wingedBossScript.bossCollider))
		{
			_crystalManagerScript.CrystalLightHitBoss();
			_isHittingBoss = true;
		}
	}

	public void ExplodeParticle()
	{
		Accessor.ParticleManagerScript.Activate_Mon_FX_Explode(transform.position);
	}

	public void Broken(bool isGameOver = false) 
	{
		StopAllCoroutines();
		_crystalManagerScript.RemoveFromAvailableList(this);
		_crystalManagerScript.RemoveFromActiveList(this);
		// The non-short-circuit & gives the same result as && here: the game ends only if the
		// character is inside and no game over is already under way.
		if (_isCharacterEntered & !isGameOver)
		{
			Accessor.StageManagerScript.GameOver(GameOverReason.Boss);
		}
		_crystalLightScript.DeactivateLight();
		// Coroutines cannot be started on an inactive object, so the crash effect is skipped when
		// the crystal is already hidden.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(BrokenProgress());
		}
	}

	private IEnumerator BrokenProgress()
	{
		Accessor.ParticleManagerScript.Activate_CrystalCrash(transform.position);
		Deactivate();
		yield return null;
	}

	public void FinishBossStage()
	{
		StopAllCoroutines();
		_crystalManagerScript.RemoveFromAvailableList(this);
		_crystalManagerScript.RemoveFromActiveList(this);
		_crystalLightScript.DeactivateLight();
		// Only a visible crystal sinks; an inactive one just leaves the lists.
		if (gameObject.activeSelf)
		{
			StartCoroutine(FallUnderGround());
		}
	}

	private IEnumerator KeepCharacterInside()
	{
		// After crystalKeepInsideDuration, the character is thrown out.
		yield return new WaitForSeconds(_crystalManagerScript.crystalKeepInsideDuration);
		StartCoroutine(ThrowCharacterOutside());
	}
}
