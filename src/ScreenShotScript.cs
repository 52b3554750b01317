/*
 * Captures the game view into a render texture, shows it on this object and lets the player
 * enlarge it, then save or share it to Facebook or Twitter. Awake sizes the texture and wires it
 * to both the capture camera and this renderer. TakeScreenShot renders one frame into it.
 * MakeScreenShotFullScreen tweens the object to fill the view and brings in the share buttons, and
 * CheckInput then waits for a click that closes it again. Each share path first calls Save, which
 * writes the texture to a JPG file, and SucceedEvent grants a once-per-day spark reward after a
 * share succeeds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

using Prime31;
using Prime31.GoKitLite;
using GoKitLiteEasing;

public class ScreenShotScript : FBAndTwitterManager {

	/// <summary>
	/// Renders into screenShotTexture and is moved to the main camera's position before each
	/// capture, so the shot matches what the player sees.
	/// </summary>
	public Camera ScreenShotCamera;
	public float duration;
	
	public RenderTexture screenShotTexture;
	
	/// <summary>
	/// Scale that makes this object cover the main camera's orthographic view, computed once in
	/// Awake.
	/// </summary>
	private Vector3 targetScale;
	/// <summary>
	/// Guards against opening twice or closing while not open, since both coroutines yield over
	/// several frames.
	/// </summary>
	private bool _isFullScreen;
	private string _screenShotName;
	
	/// <summary>
	/// The initial local transform values are what CloseFullScreen tweens back to.
	/// </summary>
	private Vector3 _initLocalPos;
	private Vector3 _initLocalRotation;
	private Vector3 _initScale;
	
	public GameObject ShareSSOnFB;
	public GameObject ShareSSOnTwitter;
	
	/// <summary>
	/// JPG bytes from the latest Save call, handed to the Facebook share along with the file path.
	/// </summary>
	public byte[] pictureByteArray;
	
	private GameObject child;
	
	void Awake ()
	{
		_initLocalPos = transform.localPosition;
		_initLocalRotation = transform.localEulerAngles;
		_initScale = transform.localScale;
		
		// A missing WideScreen key reads as 0, so it also selects the reduced size; at 1920x1080
		// this gives a 1280x720 texture.
		if(PlayerPrefs.GetInt("Quality", 0) == 1 ||
			PlayerPrefs.GetInt("WideScreen") == 0)
			screenShotTexture = new RenderTexture((int)(Screen.width / 1.5f), (int)(Screen.height / 1.5f), 32, RenderTextureFormat.ARGB32);
		else
			screenShotTexture = new RenderTexture(Screen.width, Screen.height, 32, RenderTextureFormat.ARGB32);
		screenShotTexture.filterMode = FilterMode.Bilinear;
		
		ScreenShotCamera.targetTexture = screenShotTexture;
		renderer.material.mainTexture  = screenShotTexture;
		
		// With orthographicSize 5 on a 16:9 screen the view is 10 high and about 17.78 wide, so
		// targetScale is (1.778, 0.1, 1.0); dividing by 10 makes a mesh 10 units across in X and Z
		// match the view exactly.
		float orthogonalZ = Camera.main.orthographicSize * 2;
		float orthogonalX = orthogonalZ * Screen.width / Screen.height;
		targetScale = new Vector3(orthogonalX/10, 0.1f, orthogonalZ/10);	
		
		child = transform.GetChild(0).gameObject;
	}
	
	public void TakeScreenShot(SceneEnum scene)
	{
		// Only the position is copied; rotation and other camera settings stay as set on
		// ScreenShotCamera.
		ScreenShotCamera.transform.position = Accessor.SceneManagerScript.MainCamera.transform.position;
	
		ScreenShotCamera.Render();
	}
	
	public IEnumerator MakeScreenShotFullScreen()
	{
		if(!_isFullScreen)
		{
			_isFullScreen = true;
			// The child is hidden while enlarged and shown again only once CloseFullScreen has
			// finished.
			child.SetActive(false);
			Accessor.UIManagerScript.gameUIScript.SetGameOverButtonAvailabilities(false);
			
			GoKitLite.instance.scaleTo(transform, duration, targetScale, 0, Linear.EaseNone);
			GoKitLite.instance.localRotationTo(transform, duration,new Vector3(90,0,0), 0, Linear.EaseNone);
			GoKitLite.instance.localPositionTo(transform, duration, new Vector3(0,0,-30), 0, Linear.EaseNone);
			
			// The share buttons slide in only after the three tweens, which run for the same
			// duration, have completed.
			yield return new WaitForSeconds(duration);
			
			StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ShareSSOnFB, ButtonMovePos.OriginalPos, null, true));
			StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ShareSSOnTwitter, ButtonMovePos.OriginalPos, null, true));
			StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.SaveToRoll, ButtonMovePos.OriginalPos, null, true));

			StartCoroutine(CheckInput());
		}
	}
	
	private IEnumerator CloseFullScreen()
	{
		if(_isFullScreen)
		{
			// All three buttons move out together, but only the Twitter move is awaited before the
			// shrink tween starts.
			StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.SaveToRoll, ButtonMovePos.DestionationPos, null, true));
			StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ShareSSOnFB, ButtonMovePos.DestionationPos, null, true));
			yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ShareSSOnTwitter, ButtonMovePos.DestionationPos, null, true));
			
			GoKitLite.instance.scaleTo(transform, duration, _initScale, 0, Linear.EaseNone);
			GoKitLite.instance.localRotationTo(transform, duration, _initLocalRotation, 0, Linear.EaseNone);
			GoKitLite.instance.localPositionTo(transform, duration, _initLocalPos, 0, Linear.EaseNone);
			
			yield return new WaitForSeconds(duration);
			
			_isFullScreen = false;
			
			Accessor.UIManagerScript.gameUIScript.SetGameOverButtonAvailabilities(true);
			child.SetActive(true);
		}
	}
	
	private IEnumerator CheckInput()
	{
		bool canCheckInput = true;
		while(canCheckInput)
		{
			// Any left click that hits neither share button closes the view; the loop then ends,
			// so one CheckInput closes at most once.
			if(Input.GetMouseButtonDown(0) && !Utilities.RayCastToButtons(ShareSSOnFB, Accessor.SceneManagerScript.SecondCamera) && !Utilities.RayCastToButtons(ShareSSOnTwitter, Accessor.SceneManagerScript.SecondCamera))
			{
				StartCoroutine(CloseFullScreen());
				canCheckInput = false;
			}
			yield return null;
		}
	}
	
	public IEnumerator ShareSSOnFBProcess(string description)
	{
		Save();
		
		// Save always writes to this same name, so the path built here points at the file it just
		// wrote.
		string pathToImage = Path.Combine(Application.persistentDataPath, _screenShotName);
		
		if(!File.Exists(pathToImage))
		{
			Debug.LogError("there is no screenshot avaialable at path: " + pathToImage);
		}
		else
		{
			var parameters = new Dictionary<string, object>();
	 			
			parameters.Add("link", "http://ixrarix.com");
			parameters.Add("name", "Darklings Game");
			parameters.Add("picture", pathToImage);
			parameters.Add("caption", "Darklings Game");
			parameters.Add("description",description);
			
			// Waits for the Facebook manager's coroutine, which runs on that manager, so this
			// coroutine ends only after its share flow does.
			yield return Accessor.PopUpFacebookManager.StartCoroutine(Accessor.PopUpFacebookManager.UserPressedShareWithFacebook(
				this,
				parameters,
				ShareType.Picture,
				150,
				pictureByteArray,
				pathToImage,
				description)
			);
		}
		
		yield return null;
	}
	
	public IEnumerator ShareSSOnTwitterProcess(string description)
	{
		Save();
		
		string pathToImage = Path.Combine(Application.persistentDataPath, _screenShotName);
		
		if(!File.Exists(pathToImage))
		{
			Debug.LogError("there is no screenshot avaialable at path: " + pathToImage);
		}
		else
		{
			Accessor.PopUpTwitterManager.UserPressedTwitterButton(this, ShareType.Picture, description, 0, pathToImage);
		}
		
		yield return null;
	}
	
	public IEnumerator SaveSSToRollProcess()
	{
		Save();

		string pathToImage = Path.Combine(Application.persistentDataPath, _screenShotName);
		
		if(!File.Exists(pathToImage))
		{
			Debug.LogError("there is no screenshot avaialable at path: " + pathToImage);
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Reads the active render texture into an RGB24 texture of the same size, encodes it as JPG
	/// and overwrites one fixed file in persistentDataPath, so only the latest capture is kept on
	/// disk.
	/// </summary>
	public void Save()
	{
		RenderTexture.active = screenShotTexture;
		Texture2D image = new Texture2D(screenShotTexture.width, screenShotTexture.height, TextureFormat.RGB24, false);
		image.ReadPixels(new Rect(0, 0, image.width, image.height), 0, 0);
		image.Apply();
		
		pictureByteArray = image.EncodeToJPG();
		
		_screenShotName = "ScreenShotDarklings";
		string pathToImage = Path.Combine(Application.persistentDataPath, _screenShotName);
		File.WriteAllBytes(pathToImage, pictureByteArray);
	}
	
	public override void SucceedEvent (object obj)
	{
		// Only the day of the month is stored, so the 150-spark reward is granted whenever the
		// current day number differs from the saved one; the new total is written to PlayerPrefs,
		// the user and the store before the day is recorded.
		if(PlayerPrefs.GetInt("LastSSDate") != DateTime.Now.Day)
		{
			int temp = Accessor.UserScript.totalSparkCount + 150;
			Accessor.PlayerPrefsManagerScript.SetPlayerPref("Sparks", temp);
			Accessor.UserScript.SetTotalSparkCount(temp);
			Accessor.StoreScript.SetStarCount(temp);
			PlayerPrefs.SetInt("LastSSDate", DateTime.Now.Day);
		}
		
		Debug.Log("succeeded share picture");
	}
}
