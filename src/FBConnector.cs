/*
 * Runs the game's Facebook work as queued steps. Each public entry point builds a list of
 * ActionType values, and ActionsProcess dispatches them one at a time through OnNextAction,
 * waiting until a handler or callback sets nextActionComplete. A failing callback sets nextAction
 * to None, which stops the queue before its next step. Score steps keep _bestScore in line with
 * the stored Facebook score and the local high score. Leaderboard results fill the name, score and
 * id lists and the five-slot FBNameAndScores array read by the leaderboard UI.
 */
using UnityEngine;
using Facebook;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class FBConnector : MonoBehaviour
{
    /// <summary>
    /// NA marks no pending step, and None is set by failing callbacks to abort the queue.
    /// RequestPermissions is the only step whose permission check may run the login again.
    /// </summary>
    public enum ActionType
    {
        NA = 0,
        Login,
        GetScore,
        PostScore,
        PostToWall,
        PostImage,
        RequestPermissions,
        Challenge,
        GetPermissions,
        None
    }

	/// <summary>
	/// Set in Awake to the most recently awakened instance; null before then.
	/// </summary>
	private static FBConnector _instance = null;
	public static FBConnector Instance {
		get {
			return _instance;
		}
	}

	private bool isInit;
    private string lastResponse = string.Empty;
	private Texture2D lastResponseTexture;

	/// <summary>
	/// Set false before each SDK call and true by its callback; GetPermissions polls it to know the
	/// permission query has answered.
	/// </summary>
	public bool APICallbackArrived = false;
    /// <summary>
    /// Reset to NA after each dispatch. A failure callback that runs later sets None, which
    /// ActionsProcess checks before starting the next step.
    /// </summary>
    private	ActionType nextAction = ActionType.NA;

	/// <summary>
	/// Graph path used by the next CallFBAPI call; PermissionCallback also inspects it to tell
	/// picture responses from JSON.
	/// </summary>
	public string ApiQuery = string.Empty;

    /// <summary>
    /// High score captured when a queue starts, so PostScore and the feed text use the value from
    /// that moment.
    /// </summary>
    private int tempScore;
	/// <summary>
	/// Stays -1 until a score is known; SaveScore then reads the stored score before posting.
	/// </summary>
	private int _bestScore = -1;
	/// <summary>
	/// One-based position in facebookIds of the friend to challenge; -1 means no specific friend.
	/// </summary>
	private int _challengeOrder = -1;
    public int bestScore{ get { return _bestScore;} }
	
	public List<Texture2D> userListAvatars;
	public List<string> userListNames;
	public List<double> userListScores;
	public List<string> facebookIds;
	
	public KeyValuePair <string,string>[] FBNameAndScores;
	
	private string _currentId;
	public string currentId{ get { return _currentId;} }

	public bool permissionIsValid = false;
	private JSONNode userPermissions;

	// For leaderboard acquire
	private int leaderboardTotal = 0;
	private int leaderboardCount = 0;

	/// <summary>
	/// Handshake with ActionsProcess: each step's handler or callback must set this, otherwise the
	/// queue never advances.
	/// </summary>
	private bool nextActionComplete = false;
	/// <summary>
	/// True after a leaderboard fetch. It is cleared when scores change, so the next GetScore
	/// fetches again.
	/// </summary>
	private bool _gotLeaderboard = false;
	public bool GotLeaderboard{ get { return _gotLeaderboard;} }
	private bool _processCompleted = false;
	public bool ProcessCompleted{ get { return _processCompleted;} }
	private bool _permissionCheckFinished = false;
	/// <summary>
	/// Non-null only while ActionsProcess runs; CompareUserScriptScore checks it to avoid starting
	/// an overlapping save.
	/// </summary>
	private List<ActionType> _runningActions = null;
	private PopUpFacebookManager _fbmanagerparent = null;
	
	private LeaderboardUIType _leaderboardUIType {get;set;}
    private byte[] _image
    {
        get;
        set;
    }

	// Use this for initialization
	void Awake ()
	{
		// Instance is set before SDK init, so callers can reach it as soon as Awake has run.
		_instance = this;
		CallFBInit ();
		InitDefaults ();
	}

    void OnApplicationQuit()
    {
        FB.Logout();
    }

    void ResetNextAction()
    {
        nextAction = ActionType.NA;
    }

    public void SaveScoreToFB()
    {
        ResetNextAction();
        this.tempScore = Accessor.UserScript.highScore;
        List<ActionType> actionList = new List<ActionType>();
        // Only runs when already logged in. The trailing GetScore re-reads the stored score and
        // the leaderboard after PostScore.
        if (FB.IsLoggedIn)
        {
			actionList.Add(ActionType.GetPermissions);
            actionList.Add(ActionType.GetScore);
            actionList.Add(ActionType.PostScore);
			actionList.Add(ActionType.GetScore);
            StartCoroutine(ActionsProcess(actionList));
        }
    }

	public void OnChallengePressed(int order)
	{
		ResetNextAction();
		
		this._challengeOrder = order;
		
		List<ActionType> actionList = new List<ActionType>();
        // Login is queued only when needed. Permissions are read without a re-login, and Challenge
        // is skipped if publish permission is missing.
        if (!FB.IsLoggedIn)
            actionList.Add(ActionType.Login);
		actionList.Add(ActionType.GetPermissions);
		actionList.Add(ActionType.Challenge);
		StartCoroutine(ActionsProcess(actionList));
	}
	
	public IEnumerator OnPostToWallPressed(PopUpFacebookManager _parent = null)
	{
		ResetNextAction();
        this.tempScore = Accessor.UserScript.highScore;
		
		this._fbmanagerparent = _parent;
		List<ActionType> actionList = new List<ActionType>();
        if (!FB.IsLoggedIn)
            actionList.Add(ActionType.Login);
		actionList.Add(ActionType.GetPermissions);
		actionList.Add(ActionType.PostScore);
		actionList.Add(ActionType.PostToWall);
		// yield return lets the caller wait until the whole queue, including the share callback,
		// has finished.
		yield return StartCoroutine(ActionsProcess(actionList));
	}

    public IEnumerator OnPostImagePressed(byte[] image, PopUpFacebookManager _parent = null)
    {
        ResetNextAction();
        this.tempScore = Accessor.UserScript.highScore;
        this._image = image;
        this._fbmanagerparent = _parent;
        List<ActionType> actionList = new List<ActionType>();
        if (!FB.IsLoggedIn)
            actionList.Add(ActionType.Login);
        actionList.Add(ActionType.GetPermissions);
        actionList.Add(ActionType.PostScore);
        actionList.Add(ActionType.PostImage);
        yield return StartCoroutine(ActionsProcess(actionList));
    }

	public IEnumerator GetScores(LeaderboardUIType type)
	{
		ResetNextAction();
		
		this._leaderboardUIType = type;
		
		List<ActionType> actionList = new List<ActionType>();
        if (!FB.IsLoggedIn)
            actionList.Add(ActionType.Login);
		actionList.Add(ActionType.GetPermissions);
		actionList.Add(ActionType.GetScore);
		yield return StartCoroutine(ActionsProcess(actionList));
	}

	private IEnumerator ActionsProcess(List<ActionType> actArray)
	{
		this._processCompleted = false;
		this._runningActions = actArray;
		// Each step starts only after the previous one set nextActionComplete; a None left by a
		// failed callback ends the loop early.
		foreach(ActionType nextAct in actArray)
		{
			if (nextAction == ActionType.None)
				break;
			else
			{
	            nextActionComplete = false;
	            nextAction = nextAct;
	            OnNextAction();
				while(!nextActionComplete)
				{
					yield return null;
				}
			}
		}
		// Cleared at the end whether all steps ran or the queue broke off.
		this._runningActions = null;
		this._processCompleted = true;
	}

	void InitDefaults()
	{
		FBNameAndScores = new KeyValuePair<string, string>[5];
		facebookIds = new List<string>();
		// Five placeholder slots, matching the most entries OnLeaderboardComplete copies in.
		for(int i = 0; i < 5; i++)
		{
			FBNameAndScores[i] = new KeyValuePair<string, string>("N/A","0");
		}
	}
	
    void OnNextAction()
    {
        // Steps that need publish permission complete at once, without acting, when
        // permissionIsValid is false.
        if (nextAction == ActionType.PostScore)
        {
			if (permissionIsValid)
				SaveScore(this.tempScore);
			else
				nextActionComplete = true;
        }
        else if (nextAction == ActionType.Login)
        {
			// Clearing the cached permissions forces the next GetPermissions to query them again
			// for the new login.
			userPermissions = null;

			CallFBLogin();
        }
		else if (nextAction == ActionType.PostToWall)
		{
			CallFBFeed ();
		}
        else if (nextAction == ActionType.RequestPermissions)
        {
			userPermissions = null;

			StartCoroutine(GetPermissions());
        }
		else if (nextAction == ActionType.GetScore)
		{
			GetScore();
		}
		else if (nextAction == ActionType.Challenge)
		{
			if (permissionIsValid)
				ChallengePlayer();
			else
				nextActionComplete = true;
		}
		else if (nextAction == ActionType.GetPermissions)
		{
			// false: a missing publish permission does not trigger another login here.
			StartCoroutine(GetPermissions(false));
		}
        else if (nextAction == ActionType.PostImage)
        {
            PostImage();
        }
		// Reset after dispatch, so only a callback arriving later can leave None for
		// ActionsProcess to see.
		ResetNextAction();
	}
	
	private void PostImage()
	{
        ApiQuery = "/me/photos";

        WWWForm q = new WWWForm();
        // Uploads the captured bytes as the multipart field "image"; OnPostImageComplete completes
        // the step.
        q.AddBinaryData("image", this._image, "darklingsshot.jpg");

        FB.API("me/photos", HttpMethod.POST, OnPostImageComplete, q);
	}

    public void SaveScore(int score)
    {
        // Best score unknown: the stored score is fetched first, then OnStoredScoreBeforeSave
        // calls back in with the same score.
        if (_bestScore == -1)
        {
            ApiQuery = "me/scores";
            CallFBAPI(HttpMethod.GET, result => OnStoredScoreBeforeSave(result, score));
            return;
        }
        // Posts only a strictly higher score. Example: with a stored 120, a score of 150 posts
        // 150, while 100 or 120 completes the step with no request.
        if(score > _bestScore)
            _bestScore = score;
        else
        {
            nextActionComplete = true;
            return;
        }
        ApiQuery = "/me/scores";
        var scoreData = new Dictionary<string, string>();
        scoreData["score"] = score.ToString();
        CallFBAPI(HttpMethod.POST, OnPostGraphComplete, scoreData);
    }
    public void GetScore()
    {
        ApiQuery = "me/scores";
        CallFBAPI(HttpMethod.GET, OnGetScoreComplete);
    }

    private void OnStoredScoreBeforeSave(FBResult result, int score)
    {
        // An error or empty data counts as a stored score of 0. That also ends the -1 state, so
        // the retry in SaveScore cannot loop.
        JSONNode data = result.Error == null ? JSON.Parse(result.Text)["data"] : null;
        _bestScore = data != null && data.Count > 0 ? data[0]["score"].AsInt : 0;
        SaveScore(score);
    }

    void OnPostImageComplete(FBResult result)
    {
        if (result.Error != null)
        {
            lastResponse = "Error Response:\n" + result.Error;

            Debug.Log("Error Response:\n" + result.Error);
            if (this._fbmanagerparent != null)
                this._fbmanagerparent.OnShareFailed();
        }
        else if (this._fbmanagerparent != null)
        {
            this._fbmanagerparent.OnShareSucceeded();
        }

        this.nextActionComplete = true;
    }
	
	void OnPostGraphComplete(FBResult result)
	{
		if (result.Error != null) 
		{
            lastResponse = "Error Response:\n" + result.Error;
		} 
		else 
		{
	        // After a successful post the local high score becomes the best score. The leaderboard
	        // is marked stale so GetScore fetches it again.
	        _bestScore = Accessor.UserScript.highScore;
			_gotLeaderboard = false;
		}
		this.nextActionComplete = true;
	}

	void OnGetScoreComplete(FBResult result)
	{
		if (result.Error != null) 
		{
            lastResponse = "Error Response:\n" + result.Error;
		} 
		else 
		{
			// Only the first entry of me/scores, the user's own score, is read.
			JSONNode json = JSON.Parse(result.Text);
			JSONNode data = json["data"];
			if(data.Count > 0)
			{
				JSONNode colData = data[0] ;
				JSONNode userData = colData["user"];
				int score = colData["score"].AsInt;
				string facebookId = (string)userData["id"];
							
				string name = (string)userData["name"];
				name = name.Split(' ')[0];
				// May start a save of the local score, see CompareUserScriptScore. The id is kept
				// so the leaderboard can label this user.
				CompareUserScriptScore(score);
				_currentId = facebookId;
				
			}
		}
	
		// Runs on error too, so the step still completes through the leaderboard path.
		GetLeaderBoard();
	}

	/// <summary>
	/// When the local high score beats the best known score, this starts SaveScoreToFB once the
	/// running queue ends; a running queue that posts the score itself is left to do so.
	/// </summary>
	public void CompareUserScriptScore(int score)
	{
		// Example: best -1, Facebook score 80, local high score 100. The best becomes 80, which is
		// below 100, so a save is started.
		if(score > bestScore)
		{
			_bestScore = score;
		}
		else
		{
			// FBScript is highscore.
			_gotLeaderboard = false;
		}
		
		if (bestScore < Accessor.UserScript.highScore)
		{
			// Local phone has higher score than fb's score
			// So save the local phone's score to FB
			
			// trigger save to fb
			if (_runningActions == null)
				SaveScoreToFB();
			else if (!_runningActions.Contains(ActionType.PostScore))
				StartCoroutine(SaveScoreAfterQueue());
		}
		else
		{
			// Here the best score is at least the local high score, so the end-game UI shows the
			// Facebook best.
			if (_leaderboardUIType == LeaderboardUIType.endgame)
			{
				// Update in-game score
				Accessor.PlayerScript.SetScore(_bestScore);
			}
			// Check if user has local high score
			Accessor.UserScript.CheckHighScore();
		}
	}

	private IEnumerator SaveScoreAfterQueue()
	{
		// Polls each frame until the running queue clears, then re-checks because the scores may
		// change while waiting.
		while (_runningActions != null)
			yield return null;
		if (bestScore < Accessor.UserScript.highScore)
			SaveScoreToFB();
	}

	void GetLeaderBoard()
	{
		if (!_gotLeaderboard)
		{
			// The leaderboard is the app-wide scores list.
			ApiQuery = "/" + FB.AppId + "/scores";
			CallFBAPI(HttpMethod.GET, OnLeaderboardComplete);
		}
		else
		{
			// Already loaded: no request is made and the step completes at once.
			_gotLeaderboard = true;
			nextActionComplete = true;
		}
	}

	void OnLeaderboardComplete(FBResult result)
	{
		if (result.Error != null) 
		{
			lastResponse = "Error Response:\n" + result.Error;
            nextActionComplete = true;
		} 
		else 
		{
			JSONNode json = JSON.Parse(result.Text);
			JSONArray data = json["data"].AsArray;

			userListNames = new List<string>();
			userListScores = new List<double>();
			// The id list is cleared rather than replaced; ChallengePlayer indexes into it by
			// _challengeOrder.
			facebookIds.Clear();
			
	        leaderboardTotal = data.Count;
			leaderboardCount = 0;
			for (int i = 0; i < data.Count; i++) 
			{
				JSONNode colData = data[i];
				JSONNode userData = colData["user"];
				double score = colData["score"].AsDouble;
				string facebookId = (string) userData["id"];
				string name = (string) userData["name"];
				// Only the first word of each name is kept, and the logged-in user is shown as
				// "Me".
				name = name.Split(' ')[0];

	            if (currentId == facebookId)
	            {
	                name = "Me";
	            }
				userListNames.Add(name);
				userListScores.Add(score);
	            facebookIds.Add(facebookId);
			}
			
			// At most five entries are copied. With three results, slots 3 and 4 keep their
			// earlier contents.
			for(int count = (userListNames.Count > 5 ? 5 : userListNames.Count), i = 0; i < count; i++)
			{
				FBNameAndScores[i] = new KeyValuePair<string, string>(userListNames[i], userListScores[i].ToString());
			}
			this._gotLeaderboard = true;
			StartCoroutine(RefreshLeaderboardUI());
		}
	}
	
    IEnumerator RefreshLeaderboardUI()
    {
		// endgame refreshes the in-game leaderboard and any other type refreshes the main-menu
		// one; the step completes only after that coroutine ends.
		if (_leaderboardUIType == LeaderboardUIType.endgame)
			yield return StartCoroutine(Accessor.UIManagerScript.gameUIScript.LeaderboardUI.SwitchScoreAndNames());
		else
        	yield return StartCoroutine(Accessor.UIManagerScript.mainMenuUIScript.LeaderboardUI.SwitchScoreAndNames());
		
		nextActionComplete = true;
    }
	
	void CallFBInit()
	{
		FB.Init(OnInitComplete, OnHideUnity);
    }

	void ChallengePlayer()
	{
		// _challengeOrder is one-based, so order 2 targets facebookIds[1]. With -1 or too few ids,
		// the request goes out with no preset recipient.
		if (_challengeOrder != -1 && facebookIds.Count >= _challengeOrder)
		{
			string[] ids = new string[] { facebookIds[_challengeOrder - 1] };

			FB.AppRequest(
				"I'm purging darklings, join me on fight with the darkness",
				ids,
				null,
				null,
				null,
				""+ "{\"challenge_score\":" + Accessor.UserScript.highScore + "}",
				"Join me on Darklings",
				challengeCallback
				);

		}
		else
		{
			FB.AppRequest(
				"I'm purging darklings, join me on fight with the darkness",
				null,
				null,
				null,
				null,
				""+ "{\"challenge_score\":" + Accessor.UserScript.highScore + "}",
				"Join me on Darklings",
				challengeCallback
				);
			
		}
	}

    void challengeCallback(FBResult result)
   	{
        if (result.Error != null)
        {
            lastResponse = "Error Response:\n" + result.Error;
            // A failed request aborts any remaining queued steps.
            this.nextAction = ActionType.None;
        }
        else
            lastResponse = "challenge was successful!";

		APICallbackArrived = true;
		nextActionComplete = true;
   	}
	
    void fbFeedCallback(FBResult result)
   	{
        if (result.Error != null)
        {
            lastResponse = "Error Response:\n" + result.Error;
            this.nextAction = ActionType.None;

			// Either result is reported to the popup passed in by the caller, if any.
			if (this._fbmanagerparent != null)
				this._fbmanagerparent.OnShareFailed();
        }
        else
		{
            lastResponse = "challenge was successful!";
			if (this._fbmanagerparent != null)
				this._fbmanagerparent.OnShareSucceeded();
		}

		APICallbackArrived = true;
		nextActionComplete = true;
   	}
	void CallFBFeed(string picture = "null")
	{
		APICallbackArrived = false;

		FB.Feed (
			String.Empty,
			"http://studio.example/directing-to-darklings",
			"I purged " + this.tempScore + " Darklings, Can you beat me?",
			"Checkout Darklings!",
			"I'm purging Darklings, join me!",
			"http://studio.example/_ic/dark300.jpg",
			String.Empty,
			String.Empty,
			String.Empty,
			String.Empty,
			null,
			fbFeedCallback
		);
	}
	private void OnInitComplete() 
	{
		this.isInit = true;
		// Runs with requestIfNeeded true, so a logged-in user without publish permission goes
		// through login again.
		StartCoroutine(GetPermissions());
    }
	
    private void OnHideUnity(bool isGameShown) 
	{
	}

	void CallFBLogin()
	{
		APICallbackArrived = false;
		FB.Login("email, publish_actions", LoginCallback);
	}

    public void LoginFailed()
    {
        // Lets outside code abort: the queue stops before its next step, and the current step
        // completes.
        nextAction = ActionType.None;
		APICallbackArrived = true;
		nextActionComplete = true;
    }
	
	void LoginCallback(FBResult result)
	{

		// A callback without an error still counts as failed if the SDK reports no login.
		if(result.Error != null || !FB.IsLoggedIn)
		{
		  	lastResponse = "Error Response:\n" + result.Error;
			this.nextAction = ActionType.None;

			if (this._fbmanagerparent != null)
                this._fbmanagerparent.LoginFailed();
		}
		else
		{
			lastResponse = "Login was successful!";
		}

		APICallbackArrived = true;
		nextActionComplete = true;
	}
	
	void CallFBLogout()
	{
        FB.Logout();
    }
	

	void CallFBAPI(HttpMethod method, FacebookDelegate callback, Dictionary<string,string> formData = null)
	{
		// Cleared before the call, so pollers wait for this request's callback.
		APICallbackArrived = false;
		FB.API(ApiQuery, method, callback, formData);
	}

	void PermissionCallback (FBResult result)
	{
		lastResponseTexture = null;
		if (result.Error != null)
		{
			lastResponse = "Error Response:\n" + result.Error;
		}
		else if (!ApiQuery.Contains("/picture"))
		{
			// Any query without "/picture" in its path is parsed as JSON into userPermissions;
			// picture queries keep the texture instead.
			lastResponse = "Success Response:\n" + result.Text;
			userPermissions = JSON.Parse(result.Text);
		}
		else
		{
			lastResponseTexture = result.Texture;
			lastResponse = "Success Response:\n";
		}
		APICallbackArrived = true;
	}

	public IEnumerator GetPermissions(bool requestIfNeeded = true)
	{
		// Not logged in: the step completes with permissionIsValid left as it was.
		if (FB.IsLoggedIn)
		{
			if (userPermissions == null)
			{
				ApiQuery = "/me/permissions";
				CallFBAPI(HttpMethod.GET, PermissionCallback);
			}
			
			// Waits until the permissions are cached or the API callback has arrived, error
			// included, so a failed query still moves on.
			while (userPermissions == null && !APICallbackArrived)
			{
				yield return null;
			}
			
			CheckReturnedPermissions(requestIfNeeded);
		}
		else
		{
			nextActionComplete = true;
		}
	}
	
	/// <summary>
	/// hasPublishPermission ends up true exactly when publish_actions was found, and that value
	/// becomes permissionIsValid. If the permission is missing and requestIfNeeded is set, the
	/// login runs again.
	/// </summary>
	void CheckReturnedPermissions(bool requestIfNeeded = true)
	{
		bool hasPublishPermission = false;
		int numfoundPerm = 0;
		
        if (userPermissions != null && userPermissions.Count > 0)
		{
			JSONNode data = userPermissions["data"];
			// Reads only the first entry of the data array.
			if (data[0]["publish_actions"].AsInt == 1)
			{
				numfoundPerm += 1;
			}
		}

		if (numfoundPerm >= 1)
			hasPublishPermission = true;
		
		
		// The re-login runs in the background; this step still completes below without waiting for
		// it.
		if (requestIfNeeded && !hasPublishPermission)
			CallFBLogin();
		
		permissionIsValid = hasPublishPermission;
		
		nextActionComplete = true;
	}
}
