using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The masked boss's falling rock (child "FallingRock" of its stage manager). It drops from above
/// the screen onto the boss, which its collider (FallingRockColliderScript, a grandchild) knocks
/// down, and breaks on the ground into pieces that show signs. The hero enters the pieces one
/// after another, each entry striking the boss; when he has been through them all he jumps back.
/// When the boss gets up, the pieces left burst.
/// </summary>
public class FallingRockScript : MonoBehaviour
{
	/// <summary>
	/// Units above the top of the screen the rock starts from.
	/// </summary>
	public float fallStartHeight = 2f;

	/// <summary>
	/// The fall's acceleration, in units per second squared.
	/// </summary>
	public float fallAcceleration = 30f;

	public List<FallingRockPiece> availablePiecesToEnter;

	private List<FallingRockPiece> _pieces;
	private FallingRockColliderScript _colliderScript;
	private Transform _rockBody;
	private bool _isBossHit;

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		if (_pieces != null)
		{
			return;
		}

		availablePiecesToEnter = new List<FallingRockPiece>();
		_pieces = GetComponentsInChildren<FallingRockPiece>(true).ToList();
		_colliderScript = GetComponentsInChildren<FallingRockColliderScript>(true).First();
		_rockBody = _colliderScript.transform.parent;

		foreach (FallingRockPiece piece in _pieces)
		{
			piece.Init();
		}
	}

	/// <summary>
	/// Drops the rock on the masked boss; returns once it has landed and its pieces show their
	/// signs.
	/// </summary>
	public IEnumerator FallDown()
	{
		Init();
		ResetRock();

		MaskedBossScript maskedBossScript = (MaskedBossScript)Accessor.BossStageMainManagerScript.GetBossScript(MapEnum.Cave);
		Vector3 pos = GetPositionAbove(maskedBossScript.bossCollider.transform.position);
		pos.y = Accessor.CalculateCameraFrustumScript.cameraTopY + fallStartHeight;
		_rockBody.position = pos;

		// The rock keeps above the boss, which may still be running, until it lands.
		float groundY = Accessor.GroundYBound.transform.position.y;
		float speed = 0f;
		while (_rockBody.position.y > groundY)
		{
			yield return new WaitForFixedUpdate();
			speed += fallAcceleration * Time.fixedDeltaTime;
			pos = GetPositionAbove(maskedBossScript.bossCollider.transform.position);
			pos.y = Mathf.Max(groundY, _rockBody.position.y - speed * Time.fixedDeltaTime);
			_rockBody.position = pos;
		}

		Break();
	}

	/// <summary>
	/// The collider met the boss: it is knocked down once per fall.
	/// </summary>
	public void HitBoss()
	{
		if (!_isBossHit)
		{
			_isBossHit = true;
			MaskedBossScript maskedBossScript = (MaskedBossScript)Accessor.BossStageMainManagerScript.GetBossScript(MapEnum.Cave);
			maskedBossScript.FallingRockHit();
		}
	}

	/// <summary>
	/// The hero jumped on from piece (or back to the ground): the piece bursts.
	/// </summary>
	public void CharacterLeftRockPiece(FallingRockPiece piece)
	{
		availablePiecesToEnter.Remove(piece);
		piece.Explode();

		if (!_pieces.Any(val => val.gameObject.activeSelf))
		{
			_rockBody.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The boss gets up: the pieces left burst. A piece holding the hero stays until he has been
	/// thrown back out, one frame later, so the boss's check still finds him inside.
	/// </summary>
	public IEnumerator ExplodeAllRocks()
	{
		Init();
		availablePiecesToEnter.Clear();

		foreach (FallingRockPiece piece in _pieces.Where(val => val.gameObject.activeSelf && !val.IsCharacterInside))
		{
			piece.Explode();
		}

		if (_pieces.Any(val => val.IsCharacterInside))
		{
			MaskedBossStageManager maskedBossStageManager = GetStageManager();
			maskedBossStageManager.StartCoroutine(ThrowCharacterOut(maskedBossStageManager));
		}
		else
		{
			Accessor.ParticleManagerScript.Activate_RockCrash(_colliderScript.transform.position);
			_rockBody.gameObject.SetActive(false);
		}

		yield return null;
	}

	/// <summary>
	/// Game over during the rock: it leaves play.
	/// </summary>
	public void GameOver()
	{
		Deactivate();
	}

	/// <summary>
	/// The boss stage ends: the rock leaves play, but a piece holding the hero stays until he
	/// jumps out of it.
	/// </summary>
	public void FinishGameScene()
	{
		Init();
		StopAllCoroutines();
		availablePiecesToEnter.Clear();
		foreach (FallingRockPiece piece in _pieces.Where(val => !val.IsCharacterInside))
		{
			piece.Deactivate();
		}
		if (!_pieces.Any(val => val.IsCharacterInside))
		{
			_rockBody.gameObject.SetActive(false);
		}
	}

	public void Deactivate()
	{
		Init();
		StopAllCoroutines();
		availablePiecesToEnter.Clear();
		foreach (FallingRockPiece piece in _pieces)
		{
			piece.Deactivate();
		}
		_rockBody.gameObject.SetActive(false);
	}

	/// <summary>
	/// Called by a piece the hero entered: the boss is struck, and once no piece is left to enter
	/// the stage manager brings the hero back.
	/// </summary>
	internal void CharacterEnteredRockPiece(FallingRockPiece piece)
	{
		availablePiecesToEnter.Remove(piece);

		Accessor.BossStageMainManagerScript.GetBossScript(MapEnum.Cave).HitByCharacter();

		if (availablePiecesToEnter.Count == 0)
		{
			GetStageManager().CharacterExplodedAllRockPieces();
		}
	}

	private void ResetRock()
	{
		StopAllCoroutines();
		_isBossHit = false;
		availablePiecesToEnter.Clear();

		gameObject.SetActive(true);
		_rockBody.gameObject.SetActive(true);
		_colliderScript.InitSmallRockPieceLayers();
		foreach (FallingRockPiece piece in _pieces)
		{
			piece.ResetPiece();
		}
	}

	/// <summary>
	/// The landed rock breaks: its pieces show their signs and can be entered.
	/// </summary>
	private void Break()
	{
		Accessor.ParticleManagerScript.Activate_BrickCrash(_colliderScript.transform.position);

		foreach (FallingRockPiece piece in _pieces)
		{
			piece.ActivateGesture(_pieces);
			availablePiecesToEnter.Add(piece);
		}
	}

	private IEnumerator ThrowCharacterOut(MaskedBossStageManager maskedBossStageManager)
	{
		yield return null;

		CharacterMaskedBossScript character = maskedBossStageManager.characterMaskedBossScript;
		if (character.isInFallingRockPiece)
		{
			yield return maskedBossStageManager.StartCoroutine(character.JumpPreviousPos());
		}
		_rockBody.gameObject.SetActive(false);
	}

	/// <summary>
	/// The rock body's position that puts its collider at target's x and z.
	/// </summary>
	private Vector3 GetPositionAbove(Vector3 target)
	{
		Vector3 colliderOffset = _colliderScript.transform.position - _rockBody.position;
		Vector3 pos = _rockBody.position;
		pos.x = target.x - colliderOffset.x;
		pos.z = target.z - colliderOffset.z;
		return pos;
	}

	private MaskedBossStageManager GetStageManager()
	{
		return (MaskedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Cave);
	}
}
