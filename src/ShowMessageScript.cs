/*
 * Queues text messages and shows them one at a time in a top banner with an optional profile
 * sprite and a star icon. Callers add messages with ShowScreenTopMessage and start the display
 * with StartShowingMessage. TopMessageCoroutine then lays each message out, slides the banner in,
 * waits 3 seconds or until StopShowingActiveMessage sets _canStop, slides it out and removes it.
 * The coroutine is started by name so StopShowingMessage can stop it by name, and it restarts
 * itself after the queue empties to wait for the next message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowMessageScript : MonoBehaviour 
{
	#region PUBLIC VARIABLES
	
	public bool isActive;
	
	#endregion
	
	#region PRIVATE VARIABLES
	
	/// <summary>
	/// Used as a queue: the message at index 0 is the one being shown, and it is removed only after
	/// it has moved up.
	/// </summary>
	private List<Message> _messageList;
	
	/// <summary>
	/// Set by StopShowingActiveMessage to end a message that has autoStop off; reset after each
	/// message.
	/// </summary>
	private bool _canStop;
	
	#region UI ELEMENTS
	
	private tk2dSprite _darklingProfileSprite;
	private tk2dSprite _starContainerSprite;
	private tk2dSprite _starSprite;
	private tk2dSlicedSprite objectiveBackSprite;
	private UIElementTextMesh _UIElementTextMesh;
	
	private UIElementEnum _parentUIElementEnum;
	
	#endregion
	
	#endregion
	
	#region MONOBEHAVIOUR METHODS
	
	void Awake()
	{
		_messageList = new List<Message>();
		
		// The element enum comes from this object's name, which is then used to move this banner.
		_parentUIElementEnum = Accessor.UIElementManagerScript.GetUIElementEnum(gameObject.name);
		
		#region INIT UI ELEMENTS
		
		_darklingProfileSprite = transform.GetChild(0).GetComponent<tk2dSprite>();
		_starContainerSprite = transform.FindChild("StarContainer").GetComponent<tk2dSprite>();
		_starSprite = _starContainerSprite.transform.GetChild(0).GetComponent<tk2dSprite>();
		_UIElementTextMesh = transform.GetComponent<UIElementTextMesh>();
		// The objective background exists only when there are exactly three children;
		// SetObjectiveBackScale relies on it in the shop scene.
		if(transform.childCount == 3)
			objectiveBackSprite = transform.FindChild("ObjectiveBack").GetComponent<tk2dSlicedSprite>();
		
		#endregion
	}
	
	#endregion

	public void InitNewGame()
	{
		// Ends any running display and any moves it started before clearing the queue.
		StopAllCoroutines();
		
		ResetMessageCache();
	}
	
	/// <summary>
	/// A spriteID of -1 means no profile sprite; complete makes the star reveal play before the
	/// wait.
	/// </summary>
	public void ShowScreenTopMessage(string message, bool autoStop = true, int spriteID = -1, bool complete = false)
	{
		_messageList.Add(new Message(message, autoStop, spriteID, complete));
	}
	
	public void StartShowingMessage()
	{
		StartCoroutine("TopMessageCoroutine");
	}
	
	public void StopShowingMessage()
	{
		StopCoroutine("TopMessageCoroutine");
		ResetMessageCache();
	}
	
	private IEnumerator TopMessageCoroutine()
	{
		_canStop = false;
		
		// Idles one frame at a time until a message arrives.
		while(_messageList.Count == 0) 
			yield return null;
		
		Vector3 starContainerPos = _starContainerSprite.transform.position;
		
		while(_messageList.Count > 0)
		{
			// The position is saved and put back after setting the text, since the layout below is
			// computed from this position.
			Vector3 tempPos = transform.position;
			_UIElementTextMesh.SetTexts(_messageList[0].message.ToUpper(), true);
			
			if (Accessor.StageManagerScript.curStageType == StageTypeEnum.BonusStage)
				_UIElementTextMesh.SetColors(Color.black);
			else
				_UIElementTextMesh.SetColors(Color.white);
			
			transform.position = tempPos;
			if(_messageList[0].spriteID != -1)
			{
				_darklingProfileSprite.renderer.enabled = true;
				// A frame passes after enabling the profile sprite before it is positioned and its
				// bounds are used.
				yield return null;
				
				SetProfileSprite();
				
				// The star icon is placed 0.5 units to the right of the sprite, or of the text
				// when there is no sprite.
				starContainerPos.x = _darklingProfileSprite.renderer.bounds.max.x + 0.5f;
			}
			else
			{
				_darklingProfileSprite.renderer.enabled = false;
				starContainerPos.x = _UIElementTextMesh.renderer.bounds.max.x + 0.5f;
			}

			_starContainerSprite.transform.position = starContainerPos;
				
			CenterTopMessage();

			if(Accessor.SceneManagerScript.currentSceneType == SceneEnum.ShopScene)
				SetObjectiveBackScale();

			_starSprite.renderer.enabled = false;
			
			// The banner's stored original position takes the centered x, so the slide in and out
			// keeps the message centered.
			Vector3 pos = _UIElementTextMesh.originalPos;
			pos.x = transform.position.x;
			_UIElementTextMesh.originalPos = pos;
			
			isActive = true;
			
			StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(_parentUIElementEnum, ButtonMovePos.OriginalPos, null, false));
			
			// In the game scene outside boss stages, score and timer move aside while the banner
			// is shown and return in MoveMessageUp.
			if(Accessor.SceneManagerScript.currentSceneType == SceneEnum.GameScene && Accessor.StageManagerScript.curStageType != StageTypeEnum.BossStage)
			{
				StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.Score, ButtonMovePos.Destination2Pos, null, false));
				
				yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.TimerCarrier, ButtonMovePos.Destination2Pos, null, true));
			}
			
			if (_messageList[0].complete)
				yield return StartCoroutine(CheckStarCoroutine());
			
			
			if(_messageList[0].autoStop)
				yield return new WaitForSeconds(3.0f);
			else
				while(!_canStop)
					yield return null;
			
			
			
			yield return StartCoroutine(MoveMessageUp());
			
			
			isActive = false;
			
			_messageList.RemoveAt(0);
			_canStop = false;
			
			// The 1-second gap between messages is multiplied by the time scale, so it lengthens
			// or shortens with game speed.
			if(_messageList.Count>0)
				yield return new WaitForSeconds(1.0f * Time.timeScale);
		}
		// Restarting by name keeps the new run stoppable by StopShowingMessage.
		StartCoroutine("TopMessageCoroutine");
	}

	public IEnumerator MoveMessageUp()
	{
		StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(_parentUIElementEnum, ButtonMovePos.DestionationPos, null, false));
		if(Accessor.SceneManagerScript.currentSceneType == SceneEnum.GameScene && Accessor.StageManagerScript.curStageType != StageTypeEnum.BossStage)
		{
			StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.Score, ButtonMovePos.OriginalPos, null, false));
			yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.TimerCarrier, ButtonMovePos.OriginalPos, null, true));
		}
	}
	
	public void ResetMessageCache()
	{
		_messageList.Clear();
	}
	
	public void StopShowingActiveMessage()
	{
		_canStop = true;
	}
	
	private void SetProfileSprite()
	{
		_UIElementTextMesh.SetSpritePosAccordingToText();
		_darklingProfileSprite.spriteId = _messageList[0].spriteID;
	}
	
	#region CHECK STAR METHODS
	private IEnumerator CheckStarCoroutine()
	{
		// Shows the completion effect 1 second after the banner starts moving in, then reveals the
		// star icon that was hidden during layout.
		yield return new WaitForSeconds(1.0f);
		
		Vector3 particlePos;
		
		if(Accessor.SceneManagerScript.currentSceneType == SceneEnum.GameScene) 
		{
			// the star image is displayed with second camera ortho we have to do some operation to get right position
			particlePos = Accessor.SceneManagerScript.SecondCamera.WorldToScreenPoint(_starSprite.transform.position);
			particlePos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(particlePos);
		} else {
			particlePos = _starSprite.transform.position;
		}
			
		Accessor.ParticleManagerScript.Activate_SmallStar_Explode(particlePos);
		_starSprite.renderer.enabled = true;
	}
	#endregion
	
	private void SetObjectiveBackScale()
	{
		Vector3 scale = objectiveBackSprite.scale;
		scale.x = _UIElementTextMesh.renderer.bounds.size.x;
		// The width is (text width + 2) × 100 and the height is fixed at 70, so text 4 units wide
		// gives a 600 × 70 background.
		objectiveBackSprite.dimensions = new Vector2((scale.x+2)*100,70);
	}

	private void CenterTopMessage()
	{
		
		float objectiveWidth;
		float bounding;
		if(_messageList[0].spriteID == -1)
		{
			// The midpoint between the text's left edge and the star's right edge is what gets
			// centered; with edges at -3 and 5 it is 1, so a screen center at 0 moves the banner 1
			// unit left.
			objectiveWidth = _starContainerSprite.renderer.bounds.max.x - _UIElementTextMesh.TextMeshes[0].renderer.bounds.min.x;
			bounding = _starContainerSprite.renderer.bounds.max.x - (objectiveWidth/2.0f);
		}
		else
		{
			objectiveWidth = _starContainerSprite.renderer.bounds.max.x - _UIElementTextMesh.TextMeshes[0].renderer.bounds.min.x;
			bounding = _starContainerSprite.renderer.bounds.max.x - (objectiveWidth/2.0f);
		}
		
		float center;
		if(Accessor.SceneManagerScript.currentSceneType == SceneEnum.GameScene)
			center = Accessor.SceneManagerScript.SecondCamera.ScreenToWorldPoint(new Vector3(Screen.width/2.0f, 0,0)).x;
		else
			center = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(new Vector3(Screen.width/2.0f, 0,0)).x;
		transform.position = new Vector3(transform.position.x+(center-bounding), transform.position.y, transform.position.z);
		
	}
	
}

/// <summary>
/// One queued banner entry, holding the parameters passed to ShowScreenTopMessage.
/// </summary>
public class Message
{
	public string message;
	public bool autoStop;
	public int spriteID;
	public bool complete;
	
	public Message(string message, bool autoStop, int spriteID, bool complete)
	{
		this.message = message;
		this.autoStop = autoStop;
		this.spriteID = spriteID;
		this.complete = complete;
	}
}
