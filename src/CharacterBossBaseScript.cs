/*
 * Runs the player character during a boss stage and tracks which enterable object it is sitting
 * inside. Subclasses supply input handling through CheckInput, which UpdateFrame calls.
 * InitBossStage saves the stage position and direction and hides the glow object, and
 * FinishBossStage shows the glow again. Entering goes through CheckAndEnterEnterable to one of two
 * routes that both end in EnterEnterable. EnterEnterable reparents the character, moves the
 * current enterable into the previous slot and returns that previous one. LeaveEnterable clears
 * both slots.
 */
using UnityEngine;

public abstract class CharacterBossBaseScript : MonoBehaviour
{
	public MapEnum characterBossType;

	public int health;

	public Vector3 bossStagePos;

	public DirectionEnum bossStageDirection;

	public bool isInEnterable;

	public IEnterable curParentEnterable;

	public IEnterable prevParentEnterable;

	protected CharacterGenericScript _charGeneric;

	protected int _tempHealth;

	protected Vector3 _curEnterablePos;

	protected virtual void Start()
	{
		_charGeneric = Accessor.CharacterGenericScript;
	}

	public virtual void FinishBossStage()
	{
		_charGeneric.LumGlow.SetActive(true);
	}

	public void UpdateFrame()
	{
		CheckInput();
	}

	protected abstract void CheckInput();

	public virtual void InitBossStage()
	{
		bossStagePos = base.transform.position;
		bossStageDirection = _charGeneric.CurDirection;
		_charGeneric.LumGlow.SetActive(false);
	}

	public abstract void InitNewGame();

	/// <summary>
	/// Does nothing and returns null when the enterable's GameObject is inactive. Otherwise it
	/// returns the enterable the character was in before this entry. For example, moving from A
	/// into B returns A, and entering from outside after LeaveEnterable returns null.
	/// </summary>
	public virtual IEnterable CheckAndEnterEnterable(IEnterable enterable, bool bringToFront)
	{
		if (enterable.GetTransform().gameObject.activeSelf)
		{
			if (!isInEnterable)
			{
				return EnterEnterableFromOutside(enterable, bringToFront);
			}
			return EnterEnterableromAnother(enterable, bringToFront);
		}
		return null;
	}

	protected virtual IEnterable EnterEnterableFromOutside(IEnterable enterable, bool bringToFront)
	{
		// GetPrevEnterable is read before EnterEnterable shifts the slots, so the explode
		// particles are placed from the old previous enterable.
		Accessor.ParticleManagerScript.Activate_Mon_FX_Explode(_charGeneric.RelocateExplodeParticles(GetPrevEnterable()));
		return EnterEnterable(enterable, bringToFront);
	}

	protected virtual IEnterable EnterEnterableromAnother(IEnterable enterable, bool bringToFront)
	{
		return EnterEnterable(enterable, bringToFront);
	}

	protected virtual IEnterable EnterEnterable(IEnterable enterable, bool bringToFront)
	{
		Accessor.SoundManagerScript.Play_EggSounds();
		_curEnterablePos = enterable.GetTransform().position;
		Accessor.CharacterGenericScript.lumPrefab.SetActive(false);
		if (bringToFront)
		{
			// Only z changes: the enterable is moved to the character's depth and keeps its x and
			// y.
			Vector3 curTransPos = enterable.GetTransform().position;
			curTransPos.z = base.transform.position.z;
			enterable.GetTransform().position = curTransPos;
		}
		base.transform.parent = enterable.GetTransform();
		// At this point curParentEnterable still holds the old enterable, so SetJumpLine receives
		// the new target and the one being left. The slots are updated only afterwards.
		_charGeneric.SetJumpLine(enterable.GetInterface(), GetCurEnterable());
		// Zeroing the local position after reparenting puts the character at the enterable's
		// origin.
		base.transform.localPosition = Vector3.zero;
		// The order matters: current must be copied into previous before it is overwritten, or the
		// return value would be the new enterable itself.
		prevParentEnterable = curParentEnterable;
		curParentEnterable = enterable;
		isInEnterable = true;
		enterable.SetMaterial(_charGeneric.WhiteMaterial);
		// The character's bounds are placed from the new enterable's body renderer bounds.
		Bounds bounds = enterable.GetBodyRenderer().renderer.bounds;
		_charGeneric.RelocateBounds(bounds, enterable.GetTransform().gameObject);
		return prevParentEnterable;
	}

	public virtual void LeaveEnterable()
	{
		_charGeneric.lumPrefab.SetActive(true);
		_charGeneric.SetCharDirection();
		base.transform.parent = null;
		if (curParentEnterable != null)
		{
			curParentEnterable.ExplodeParticle();
			// The cast needs the current enterable to be an EnterableObjectScript at run time.
			Accessor.EnterableManagerScript.CharacterLeftEnterable((EnterableObjectScript)curParentEnterable);
		}
		prevParentEnterable = null;
		curParentEnterable = null;
		isInEnterable = false;
		// Resets any scale picked up while parented back to unit scale.
		base.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public virtual IEnterable GetCurEnterable()
	{
		if (curParentEnterable != null)
		{
			return curParentEnterable.GetInterface();
		}
		return null;
	}

	public virtual IEnterable GetPrevEnterable()
	{
		if (prevParentEnterable != null)
		{
			return prevParentEnterable.GetInterface();
		}
		return null;
	}

	/// <summary>
	/// Returns the position saved when the enterable was entered. It does not follow the enterable
	/// if it moves afterwards.
	/// </summary>
	public virtual Vector3 GetCurParentPos()
	{
		return _curEnterablePos;
	}

	public abstract void HitByBoss();

	public abstract void GameOver(bool isLumDead, bool isReviveDeclined);

	protected virtual void SetShaker()
	{
		Accessor.ShakerScript.isShakeActive = true;
		Accessor.ShakerScript.InitShakerVars(Vector3.zero, new Vector3(0.7f, 0.7f, 0f), 0.03f, 0f, 0.07f, 1);
		Accessor.ShakerScript.StartControlAmount(0.7f, ShakerScript.Change.Decrease);
	}
}
