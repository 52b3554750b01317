/*
 * Reads touch or mouse input whenever UpdateFrame is called during play or the tutorial, and feeds
 * two consumers. CollectableSwipeScripts gets StartCollecting on press, UpdateSwipe on press or
 * move, and StopCollecting on release. Meanwhile each finger's positions are stored as world
 * points in its own GesturePoints slot. On release, a stroke of more than one point becomes a
 * Gesture added to GestureComparer's list, but only in survival or boss stages; the points are
 * cleared either way.
 */
using UnityEngine;
using System.Collections.Generic;
public class DrawGesture : MonoBehaviour
{
	
	#region Structs
	
	#endregion
	
	#region Properties
	
	#region Floats
	
	#endregion
	
	#region Structs
	
	#endregion
	
	#region Tuples
	
	#endregion
	
	#region Booleans
	
	#endregion
	
	#region Integers
	
	/// <summary>
	/// This sets both the number of gesture slots and the highest finger id accepted;
	/// CollectableSwipeScripts also sizes its per-finger slots from it.
	/// </summary>
	public int maxTouchCount = 5;
	
	#endregion
	
	#region others
	private Vector2 curTouchPos;
	public List<Vector2> gesturePoints;
	private int touchCount;
	public GesturePoints[] gesturePointsList;
	#endregion
	
	#endregion
	
	#region Functions
	
	#region Default
	
	private void Awake ()
	{
        // Mouse input uses only slot 0, so non-touch platforms get a single slot.
        maxTouchCount = Utilities.IsTouchPlatform() ? 5 : 1;
		gesturePoints = new List<Vector2> ();
		gesturePointsList = new GesturePoints[maxTouchCount];
		
		for (int i = 0; i < maxTouchCount; i++) {
			gesturePointsList[i] = new GesturePoints();
		}
	}
	
	// Use this for initialization
	private void Start ()
	{
	}
	
	#endregion
	
	public void UpdateFrame ()
	{
		if (Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring || Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial) {
			if (Utilities.IsTouchPlatform ())
				CheckTouchInput ();
			else
				CheckMouseInput ();
		}
	}

	public void CheckTouchInput ()
	{
		if (Input.touchCount > 0) {
			GetGesturePoint ();
		}
	}

	public void GetGesturePoint ()
	{
		foreach (Touch touch in Input.touches) {
			// Finger ids at or above maxTouchCount are ignored, which keeps the gesturePointsList
			// index in range; with 5 slots, a finger with id 5 is skipped.
			if (touch.fingerId < this.maxTouchCount) {
				if (touch.phase == TouchPhase.Began) {
					Accessor.CollectableSwipeScripts.StartCollecting (touch.position, touch.fingerId);
				}
				
				// A Began touch reaches both StartCollecting and UpdateSwipe in the same frame, so
				// its first position is raycast twice. Stationary touches add no points.
				if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) {
					// Gesture points use the second camera's world space, while swipe raycasts
					// take the raw screen position through the main camera.
					curTouchPos = (Vector2)Accessor.SceneManagerScript.SecondCamera.camera.ScreenToWorldPoint (touch.position);
					
					gesturePointsList [touch.fingerId].points.Add (curTouchPos);
					
					Accessor.CollectableSwipeScripts.UpdateSwipe (touch.position, touch.fingerId);
				} else if (touch.phase == TouchPhase.Ended) {

					// Single-point taps never become gestures.
					if (gesturePointsList [touch.fingerId].points.Count > 1) {
						if (Accessor.StageManagerScript.curStageType == StageTypeEnum.SurvivalStage || Accessor.StageManagerScript.curStageType == StageTypeEnum.BossStage) {
							Gesture gesture = new Gesture (gesturePointsList [touch.fingerId].points);
							gesture.lastTouchPoint = gesturePointsList [touch.fingerId].points [gesturePointsList [touch.fingerId].points.Count - 1];
							Accessor.GestureComparer.onScreenGestureList.Add (gesture);
						}
					}

					Accessor.CollectableSwipeScripts.StopCollecting (touch.fingerId);
					gesturePointsList [touch.fingerId].points.Clear ();
				}
			}
		}
	}

	public void CheckMouseInput ()
	{{
			if (Input.GetMouseButtonDown (0)) {
				Accessor.CollectableSwipeScripts.StartCollecting ((Vector2)Input.mousePosition, 0);
			}
		
			// GetMouseButton is also true on the press frame, so that frame adds a point and calls
			// UpdateSwipe after StartCollecting.
			if (Input.GetMouseButton (0)) {
				curTouchPos = (Vector2)Accessor.SceneManagerScript.SecondCamera.camera.ScreenToWorldPoint (Input.mousePosition);
				gesturePointsList [0].points.Add (curTouchPos);
			
				Accessor.CollectableSwipeScripts.UpdateSwipe ((Vector2)Input.mousePosition, 0);
			}
			if (Input.GetMouseButtonUp (0)) {
				if (gesturePointsList [0].points.Count > 1) {
					if (Accessor.StageManagerScript.curStageType == StageTypeEnum.SurvivalStage || Accessor.StageManagerScript.curStageType == StageTypeEnum.BossStage) {
						Gesture gesture = new Gesture (gesturePointsList [0].points);
						gesture.lastTouchPoint = gesturePointsList [0].points [gesturePointsList [0].points.Count - 1];
						Accessor.GestureComparer.onScreenGestureList.Add (gesture);
					}
				}
				
				gesturePointsList [0].points.Clear ();

				Accessor.CollectableSwipeScripts.StopCollecting (0);
			}
		}
	}

	public void RayCastToCollectables (Vector2 inputPos)
	{
		Ray ray = Accessor.SceneManagerScript.MainCamera.ScreenPointToRay (inputPos);
		RaycastHit hit;
		hit = new RaycastHit ();
		
		foreach (ICollectable collectable in Accessor.CollectableCollector.allCollectablesOnScreen) {
			// Stops at the first on-screen collectable whose collider the ray hits within 200
			// units; the hit is neither stored nor returned.
			if (collectable.GetCollider ().Raycast (ray, out hit, 200f)) {
				break;
			}
		}
	}
	
	public List<Vector2> GesturePoints {
		get { 
			return gesturePoints;
		}
		
		set {
			gesturePoints = value;
		}
	}
	#endregion
}
