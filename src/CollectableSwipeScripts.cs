/*
 * Builds per-finger swipe chains of collectables. State is held in lists of finger-id/value pairs.
 * ResetKeys seeds ids 0 to maxTouchCount-1 in the active, auto-collecting and count lists, and the
 * setters index those slots without checking, so other ids find no slot. StartCollecting and
 * UpdateSwipe raycast the touch against candidate collectables. The first hit becomes the head,
 * and later hits are appended to the finger's tail until maxConstellations. HeadCollected chains
 * the tail into auto-collection, StopCollecting resets the count, and GameOver reseeds all state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class CollectableSwipeScripts : MonoBehaviour
{
	#region Structs
	#endregion
	
	#region Properties
	#region Floats
	public float DampTime = 0.2f;
	/// <summary>
	/// Scales the per-pick delay passed to Collected. For example, the third pick of a stroke gets
	/// 3 / 2 * 0.2 = 0.3.
	/// </summary>
	public float MagnetDescend = 0.2f;
	#endregion
	#region Structs
	#endregion
	#region Interfaces
	#endregion
	
	#region Tuples
	/// <summary>
	/// Entries are added lazily by SetSwipeCenters rather than by ResetKeys. Until a finger first
	/// touches, Find returns a default pair whose value is Vector2.zero.
	/// </summary>
	public List<KeyValuePair<int, Vector2>> swipeCentersForEachFinger { get; private set; }
	/// <summary>
	/// Each finger's array is replaced on every change and keeps pick order, which HeadCollected
	/// relies on to chain collectables.
	/// </summary>
	private List<KeyValuePair<int,ICollectable[]>> tailCollectablesForEachFinger { get; set; }
	#endregion
	
	#region Booleans
	public List<KeyValuePair<int, bool>> isActiveForEachFinger;
	private List<KeyValuePair<int, bool>> isAutoCollectingForEachFinger;
	#endregion
	
	#region Integers
	private List<KeyValuePair<int, int>> totalCollectedForEachFinger ;
	/// <summary>
	/// Only InitNewGame sets this. While it is still 0, no collectable can be picked, because the
	/// check 0 &lt;= -1 fails.
	/// </summary>
	private int maxConstellations;
	public int BaseMaxConstellations = 6;
	#endregion
	
	#region others
	#endregion
	#endregion	

	#region Functions

	#region Default
	// Use this for initialization
	private void Awake ()
	{
		tailCollectablesForEachFinger = new List<KeyValuePair<int, ICollectable[]>>();
		swipeCentersForEachFinger = new List<KeyValuePair<int, Vector2>>();
		isActiveForEachFinger = new List<KeyValuePair<int, bool>>();
		isAutoCollectingForEachFinger = new List<KeyValuePair<int, bool>>();
		totalCollectedForEachFinger = new List<KeyValuePair<int, int>>();
		ResetKeys();
	}


	#endregion

	#region GameSpecific
	public void InitNewGame ()
	{
		SetMaxConstellations();
	}

	private void SetMaxConstellations ()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so the limit falls back to
		// BaseMaxConstellations; a stored value of 2 gives 8.
		int starry = PlayerPrefs.GetInt ("starry");
		this.maxConstellations = BaseMaxConstellations + starry;
	}	
	#endregion

	#region SwipeLogic
	#region Swipe
	
	public void CheckToUseSwipe (Vector2 inputPos, int fingerId)
	{
		List<ICollectable> availableCollectables = new List<ICollectable>();
		
		// Without a magnet bonus every collectable is a candidate; with one, only the active bonus
		// bubbles are.
		if(!Accessor.BonusManagerScript.activeBonusList.Any (val => val.bonus.bonusType == BonusTypeEnum.magnet)) {
			availableCollectables = Accessor.CollectableCollector.allCollectablesInGame.ToList();
		}
		else {
			foreach(BonusBubbleScript bonus in Accessor.BonusManagerScript.ActiveBonusBubbleScript)
				availableCollectables.Add(bonus.GetInterface());
		}	
		Vector3 touchPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint (inputPos);
		
		SetSwipeCenters (fingerId, touchPos);
		
		const float distance = 1000f;
		Ray ray = Accessor.SceneManagerScript.MainCamera.ScreenPointToRay (inputPos);
		
		RaycastHit hit;
		
		// The finger id must be one seeded by ResetKeys, since a -1 index here would throw.
		int index = totalCollectedForEachFinger.FindIndex (e => e.Key == fingerId);
		int totalCollectedFinger = totalCollectedForEachFinger[index].Value;

		foreach (ICollectable curCollectable in availableCollectables) {
			// Layer 13 marks collectables already picked, so no finger can take the same one
			// twice.
			if (curCollectable.GetCollider().gameObject.layer != 13 && curCollectable.GetCollider().Raycast(ray, out hit, distance)) {
				// With maxConstellations 6, picks happen while the count is 0 to 5, giving at most
				// six until StopCollecting or Consumed lowers the count.
				if (totalCollectedFinger <= this.maxConstellations - 1) {
					if (totalCollectedFinger == 0)
						curCollectable.SetHeadCollectable ();
					else
						AddTailCollectable(fingerId, curCollectable);
					
					totalCollectedForEachFinger[index] = new KeyValuePair<int, int>(fingerId, totalCollectedFinger+1);
					curCollectable.GetCollider().gameObject.layer = 13;
					curCollectable.Collected ((totalCollectedFinger+1) / 2f * MagnetDescend, fingerId, true);
					// The local copy is advanced too, so several hits in one raycast pass keep
					// counting from the updated value.
					totalCollectedFinger++;
				}
			} 
		}			
	}

	public void StartCollecting (Vector2 inputPos, int fingerId)
	{
		// The finger is marked active before the first raycast so that UpdateSwipe keeps moving
		// its center.
		SetActiveForFinger (fingerId, true);
		CheckToUseSwipe (inputPos, fingerId);
	}	

	public void UpdateSwipe (Vector2 inputPos, int fingerId)
	{
		CheckToUseSwipe (inputPos, fingerId);
		if (GetIsActiveForFinger (fingerId)) {
			Vector3 touchPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint (inputPos);
			
			SetSwipeCenters (fingerId, touchPos);
		}
	}

	public void StopCollecting (int fingerId)
	{
		// Only the count is reset here. The tail stays until StoppedAsGroup or HeadCollected
		// clears it.
		SetActiveForFinger (fingerId, false);
		SetTotalCollectedForFinger (fingerId, 0);
	}

	public void StoppedAsGroup (int fingerId)
	{	
		// While HeadCollected is walking the tail, the auto-collect flag is true, so the tail is
		// not wiped from under it.
		if (!GetAutoCollectingForFinger (fingerId)) {
			ClearTailCollectable (fingerId);
		}
	}

	public void HeadCollected (int fingerId)
	{
		SetAutoCollectingForFinger (fingerId, true);

		ICollectable lastCollectable = null;
		int index = -1;
		
		if((index = tailCollectablesForEachFinger.FindIndex(e => e.Key == fingerId)) != -1) {
			Accessor.SoundManagerScript.InitStarCollected(tailCollectablesForEachFinger[index].Value.Length);
			// Each tail collectable is given the one before it; for a tail [A,B,C], A gets null, B
			// gets A and C gets B.
			foreach (ICollectable tailCollectable in tailCollectablesForEachFinger[index].Value) {
				tailCollectable.StartAutoCollect(lastCollectable);
				lastCollectable = tailCollectable;
			}
		}
		
		// After the chain starts, the tail is emptied, the count is reset and the flag is lowered,
		// readying the finger for a new stroke.
		ClearTailCollectable(fingerId);
		SetTotalCollectedForFinger (fingerId, 0);
		SetAutoCollectingForFinger (fingerId, false);
	}

	public void Consumed (int fingerId)
	{
		// An id of -1 means no finger owns the collectable. The count never drops below zero.
		if (fingerId != -1) {
			int index = totalCollectedForEachFinger.FindIndex (e => e.Key == fingerId);
			int totalCollectedFinger = totalCollectedForEachFinger[index].Value;
			if (totalCollectedFinger > 0) {
				totalCollectedForEachFinger[index] = new KeyValuePair<int, int>(fingerId, totalCollectedFinger - 1);
			}
		}
	}

	public void GameOver ()
	{
		ResetKeys ();
		ClearTailCollectablesForAllFingers ();
	}

	public Vector2 GetSwipeCenterForGivenFinger (int fingerId)
	{
		return this.swipeCentersForEachFinger.Find (e => e.Key == fingerId).Value;
	}

	public bool GetIsActiveForFinger (int fingerId)
	{
		return this.isActiveForEachFinger.Find (e => e.Key == fingerId).Value;
	}

	public bool GetAutoCollectingForFinger (int fingerId)
	{
		return this.isAutoCollectingForEachFinger.Find (e => e.Key == fingerId).Value;
	}

	private void SetSwipeCenters (int fingerId, Vector3 touchPos)
	{
		int index = -1;
		if ((index = this.swipeCentersForEachFinger.FindIndex (e => e.Key == fingerId)) == -1) {
			this.swipeCentersForEachFinger.Add (new KeyValuePair<int, Vector2> (fingerId, new Vector2 (touchPos.x, touchPos.y)));
		} else {		
			this.swipeCentersForEachFinger [index] = new KeyValuePair<int, Vector2> (fingerId, new Vector2 (touchPos.x, touchPos.y));
		}
	}
	private void SetAutoCollectingForFinger (int fingerId, bool isAutoCollectingForFinger)
	{
		int index = this.isAutoCollectingForEachFinger.FindIndex (e => e.Key == fingerId);
		this.isAutoCollectingForEachFinger [index] = new KeyValuePair<int, bool> (fingerId, isAutoCollectingForFinger);
	}

	private void SetTotalCollectedForFinger (int fingerId, int totalCollectedFinger)
	{
		int index = this.totalCollectedForEachFinger.FindIndex (e => e.Key == fingerId);
		this.totalCollectedForEachFinger [index] = new KeyValuePair<int, int> (fingerId, totalCollectedFinger);
	}

	private void SetActiveForFinger (int fingerId, bool isFingerActive)
	{
		int index = this.isActiveForEachFinger.FindIndex (e => e.Key == fingerId);
		this.isActiveForEachFinger [index] = new KeyValuePair<int, bool> (fingerId, isFingerActive);
	}

	private void AddTailCollectable (int fingerId, ICollectable collectable)
	{
		//Create and set collectablesOnTail
		int index = -1;
		// The first tail entry creates the pair. Later ones copy the old array, append, and store
		// a new array, bounded in length by maxConstellations.
		if ((index = this.tailCollectablesForEachFinger.FindIndex (e => e.Key == fingerId)) == -1) {
			this.tailCollectablesForEachFinger.Add (new KeyValuePair<int, ICollectable[]> (fingerId, new ICollectable[]{ collectable }));
		} else {
			//Create new Collectables array
			List<ICollectable> tempArray = new List<ICollectable> ();
			tempArray.AddRange (this.tailCollectablesForEachFinger [index].Value);
		
			tempArray.Add (collectable);
		
			this.tailCollectablesForEachFinger [index] = new KeyValuePair<int, ICollectable[]> (fingerId, tempArray.ToArray ());
		}	
	}

	private void ClearTailCollectable (int fingerId, bool shouldResetAll = false)
	{
		int index = -1;
		if ((index = this.tailCollectablesForEachFinger.FindIndex (e => e.Key == fingerId)) != -1) {
			// Only the game-over path passes true, which calls ResetAll on every tail collectable
			// before emptying.
			if (shouldResetAll) {
				foreach (ICollectable collectable in this.tailCollectablesForEachFinger[index].Value)
					collectable.ResetAll ();
			}
			this.tailCollectablesForEachFinger[index] = new KeyValuePair<int, ICollectable[]>(fingerId, new ICollectable[]{});
		}
	}

	private void ClearTailCollectablesForAllFingers ()
	{
		for (int i = 0; i < Accessor.DrawGestureScript.maxTouchCount; i++) {
			ClearTailCollectable (i, true);
		}
	}

	private void ResetKeys ()
	{
		this.isAutoCollectingForEachFinger.Clear ();
		this.isActiveForEachFinger.Clear ();
		this.totalCollectedForEachFinger.Clear ();
		// This reads maxTouchCount at call time, so the slot count follows DrawGesture's value
		// when Awake or GameOver runs.
		for (int i = 0; i < Accessor.DrawGestureScript.maxTouchCount; i++) {
			this.isAutoCollectingForEachFinger.Add (new KeyValuePair<int, bool> (i, false));
			this.isActiveForEachFinger.Add (new KeyValuePair<int, bool> (i, false));
			this.totalCollectedForEachFinger.Add (new KeyValuePair<int, int> (i, 0));
		}
	}
	#endregion
	#endregion

	#endregion
}
