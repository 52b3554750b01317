/*
 * Chooses ad networks for game-over interstitials and rewarded videos from a JSON list, then
 * drives them. Start loads the list from persistent storage, or seeds it from a bundled resource
 * on first run. Once the list's ValidUntil time has passed, a fresh copy is fetched online. The
 * list is parsed into two Advertisers arrays, saved back, and each network named in it is
 * initialized at most once. The static methods read those arrays, which stay null until the list
 * is processed. Network callbacks update readiness, reload ads and, for AppLovin, pause and resume
 * the game.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.IO;
using System.Globalization;

public class AdvertisementManager : MonoBehaviour
{
	public string UnityAdsIosGameID;
	public string UnityAdsAndroidGameID;

	/// <summary>
	/// Source of a fresh list once the local copy's ValidUntil has passed.
	/// </summary>
	public string OnlineAdvertisingFileLocation = "http://ads.example/darklings_advertisement.json";

	public string AdmobAndroidInterstitialID;
	public string[] AdmobAndroidTestDevices;

	public string AppLovinSdkId = "YOUR_APPLOVIN_SDK_KEY";

	public enum Advertisers
	{
		None,
		UnityAds,
		UnityAdsRewarded,
		AdmobInterstitial,
		AppLovinRewarded,
		AppLovinInterstitial
	}
	
	public static string UnityAdsRewardedZoneID = "rewardedVideoZone";
	public static string UnityAdsInterstitialZoneID = "defaultZone";

	/// <summary>
	/// Set by each ShowRewardedAd call; Unity Ads results and the AppLovin reward event invoke
	/// them.
	/// </summary>
	static Action _handleFinished;
	static Action _handleSkipped;

	/// <summary>
	/// Order matters: rewarded entries are tried first to last, and game-over entries are cycled
	/// through in order.
	/// </summary>
	static Advertisers[] _gameOverAdvertisements;
	static Advertisers[] _rewardedAdvertisements;
	static string _advertisementFilePath;

	bool _isAdmobInitialized;
	bool _isUnityAdsInitialized;
	bool _isAppLovinInitialized;
	bool _isAppLovinRewardedInitialized;
	bool _isAppLovinInterstitialInitialized;

	/// <summary>
	/// Seconds until the next AdMob interstitial request; Update counts down only while it is
	/// positive, so zero or a negative value means no retry is pending.
	/// </summary>
	float _admobRequestTimer;
	/// <summary>
	/// Set when AppLovin reports a loaded rewarded ad, cleared when one is shown or a load fails.
	/// </summary>
	static bool _isAppLovinRewardedAdReady = false;
	/// <summary>
	/// Index of the next game-over entry to show, wrapped back to 0 after the last.
	/// </summary>
	static int _interstitialProgress = 0;




	void Start()
	{
		Debug.Log("AdvertisementManager Start...");
		// Keeps this object across scene loads, so the listener that AppLovin registers by
		// GameObject name keeps receiving events.
		DontDestroyOnLoad (this);

		LoadAdvertisementList();
	}

	void Update()
	{
		if (_admobRequestTimer > 0f) {
			_admobRequestTimer -= Time.deltaTime;
			
			// Fires once when the countdown crosses zero (for example, 60 seconds after a failed
			// load) and retries the request.
			if(_admobRequestTimer <= 0f){
				AdMobAndroid.requestInterstital(AdmobAndroidInterstitialID);
			}
		}
	}

	void LoadAdvertisementList()
	{
		_advertisementFilePath = Path.Combine (Application.persistentDataPath, "Advertisement.json");

		string fileContent;

		// On first run the bundled resource is copied out, so later runs read the saved and
		// possibly updated copy.
		if (!File.Exists(_advertisementFilePath))
		{
			fileContent = Resources.Load<TextAsset>("Advertisement").text;
			File.WriteAllText(_advertisementFilePath, fileContent);
		}
		else 
		{
			fileContent = File.ReadAllText(_advertisementFilePath);
		}

		Debug.Log(fileContent);
		VallarixJsonObject json = VallarixJsonObject.Parse(fileContent);

		// Needs exactly month-day-year with an unpadded 24-hour hour, parsed with the invariant
		// culture; any other format makes ParseExact throw.
		System.DateTime validUntil = DateTime.ParseExact (json.GetString("ValidUntil"), "MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture);

		// Compared with local time; when expired, processing waits for the download coroutine
		// instead of using the stale list.
		if (validUntil < System.DateTime.Now) 
		{
			StartCoroutine(DownloadNewAdvertisementJson(json));
		}
		else 
		{
			ProcessAdvertisementJson(json);
		}
	}

	IEnumerator DownloadNewAdvertisementJson(VallarixJsonObject json)
	{
		WWW www = new WWW (OnlineAdvertisingFileLocation);
		yield return www;

		if (www.error == null)
		{
			json = VallarixJsonObject.Parse(www.text);
		}
		else // if there is no internet connection
		{
			// On a download error the old list is kept, but its expiry moves one day ahead, so
			// launches within that day skip the download.
			json["ValidUntil"] = new VallarixJsonValue(System.DateTime.Now.AddDays(1).ToString("MM-dd-yyyy H:mm:ss"));
		}

		ProcessAdvertisementJson (json);
	}

	void ProcessAdvertisementJson(VallarixJsonObject json)
	{
		VallarixJsonArray array;

		array = json.GetArray("GameOverSequence");
		_gameOverAdvertisements = new Advertisers[array.Length];

		for (int i=0; i<array.Length; i++)
		{
			// Each string must match an Advertisers member name exactly; otherwise Enum.Parse
			// throws, and processing stops before the file is saved.
			_gameOverAdvertisements[i] = (Advertisers)Enum.Parse (typeof(Advertisers), array[i].Str);
		}

		array = json.GetArray("RewardedAds");
		_rewardedAdvertisements = new Advertisers[array.Length];

		for (int i=0; i<array.Length; i++)
		{
			_rewardedAdvertisements[i] = (Advertisers)Enum.Parse (typeof(Advertisers), array[i].Str);
		}

		// Persists either the downloaded list or the extended expiry for later launches.
		File.WriteAllText (_advertisementFilePath, json.ToString());

		InitializeAdvertisementUnits ();
	}

	void InitializeAdvertisementUnits()
	{
		for (int i = 0; i < _gameOverAdvertisements.Length; i++) 
		{
			InitializeAdService (_gameOverAdvertisements [i]);
		}

		for (int i = 0; i < _rewardedAdvertisements.Length; i++) 
		{
			InitializeAdService (_rewardedAdvertisements [i]);
		}
	}

	/// <summary>
	/// Each flag is set before its initializer runs, so each network is set up at most once.
	/// UnityAds and UnityAdsRewarded share one setup, and None does nothing.
	/// </summary>
	void InitializeAdService(Advertisers advertiser)
	{
		switch (advertiser) {
		case Advertisers.AdmobInterstitial:
			if(!_isAdmobInitialized){
				_isAdmobInitialized = true;
				InitializeAdmob();
			}
			break;
		case Advertisers.AppLovinRewarded:
			if(!_isAppLovinRewardedInitialized){
				_isAppLovinRewardedInitialized = true;

				InitializeAppLovinRewarded();
			}
			break;
		case Advertisers.AppLovinInterstitial:
			if(!_isAppLovinInterstitialInitialized){
				_isAppLovinInterstitialInitialized = true;

				InitializeAppLovinInterstitial();
			}
			break;
		case Advertisers.UnityAds:
		case Advertisers.UnityAdsRewarded:
			if(!_isUnityAdsInitialized){
				_isUnityAdsInitialized = true;

				InitializeUnityAds();
			}
			break;
		}
	}

	#region AdmobRegion
	/// <summary>
	/// Requests the first interstitial at once and subscribes to the load, failure and dismissal
	/// events that drive later requests.
	/// </summary>
	void InitializeAdmob()
	{
		AdMobAndroid.setTestDevices (AdmobAndroidTestDevices);
		AdMobAndroid.requestInterstital (AdmobAndroidInterstitialID);

		AdMobAndroidManager.interstitialReceivedAdEvent += OnAdmobInterstitialReceivedAd;
		AdMobAndroidManager.interstitialFailedToReceiveAdEvent += OnAdmobInterstitialFailedToReceiveAd;
		AdMobAndroidManager.interstitialDismissingScreenEvent += OnAdmobInterstitialDismissed;
	}
	
#endregion

	#region UnityAdsRegion
	void InitializeUnityAds()
	{
		// Only the Android game ID is read here.
		string UnityAdsGameID = UnityAdsAndroidGameID;
		
		if (!Advertisement.isSupported)
		{
			Debug.LogWarning("Unity Ads is not supported on the current runtime platform.");
		}
		else if (Advertisement.isInitialized)
		{
			Debug.LogWarning("Unity Ads is already initialized.");
		}
		else if (string.IsNullOrEmpty(UnityAdsGameID))
		{
			Debug.LogError("The game ID value is not set. A valid game ID is required to initialize Unity Ads.");
		}
		else
		{
			// Debug builds initialize Unity Ads in test mode.
			bool enableTestMode = Debug.isDebugBuild;
			Debug.Log(string.Format("Precheck done. Initializing Unity Ads for game ID {0} with test mode {1}...", UnityAdsGameID, enableTestMode ? "enabled" : "disabled"));
			Advertisement.Initialize(UnityAdsGameID, enableTestMode);
			StartCoroutine(LogWhenUnityAdsIsInitialized());
		}
	}
#endregion

	#region AppLovinRegion
	void InitializeAppLovinRewarded()
	{
		// The shared SDK setup runs once even when both AppLovin ad types are listed; after that,
		// each method only loads its own ad type.
		if (!_isAppLovinInitialized) 
		{
			AppLovin.SetSdkKey (AppLovinSdkId);
			AppLovin.InitializeSdk ();
			AppLovin.SetUnityAdListener (gameObject.name);
			
			_isAppLovinInitialized = true;
		}
		
		AppLovin.LoadRewardedInterstitial (); 
	}

	void InitializeAppLovinInterstitial()
	{
		if (!_isAppLovinInitialized) 
		{
			AppLovin.SetSdkKey (AppLovinSdkId);
			AppLovin.InitializeSdk ();
			AppLovin.SetUnityAdListener (gameObject.name);

			_isAppLovinInitialized = true;
		}
		
		AppLovin.PreloadInterstitial (); 
	}
#endregion

	/// <summary>
	/// Polls every 0.1 s; the do-while always waits at least one poll, so an already initialized
	/// SDK still logs about 0.1 s.
	/// </summary>
	IEnumerator LogWhenUnityAdsIsInitialized ()
	{
		float initStartTime = Time.time;

		do 
		{
			yield return new WaitForSeconds (0.1f);
		} 
		while (!Advertisement.isInitialized);
		
		Debug.Log (string.Format ("Unity Ads was initialized in {0:F1} seconds.", Time.time - initStartTime));
	}

	/// <summary>
	/// Returns true at the first rewarded entry whose network has an ad ready; other advertiser
	/// types are ignored, and an empty list gives false.
	/// </summary>
	public static bool IsRewardedAdReady()
	{
		for (int i=0; i<_rewardedAdvertisements.Length; i++) 
		{
			switch (_rewardedAdvertisements[i]) 
			{
			case Advertisers.UnityAdsRewarded:
				if(Advertisement.isReady(UnityAdsRewardedZoneID)){
					Debug.Log("AdvertisementManager: UnityAdsRewarded is ready!");
					return true;
				}
				break;
			case Advertisers.AppLovinRewarded:
				if(_isAppLovinRewardedAdReady){
					Debug.Log("AdvertisementManager: AppLovinRewarded is ready!");
					return true;
				}
				break;
			}
		}

		Debug.Log ("AdvertisementManager: There are no ready rewarded ads!");
		return false;
	}

	/// <summary>
	/// Callbacks are stored before the search, so they apply to whichever network shows. This uses
	/// the same order as IsRewardedAdReady, so both pick the same network; if no entry is ready,
	/// nothing is shown here.
	/// </summary>
	public static void ShowRewardedAd(Action handleFinished = null, Action handleSkipped = null)
	{
		_handleFinished = handleFinished;
		_handleSkipped = handleSkipped;

		for (int i=0; i<_rewardedAdvertisements.Length; i++) 
		{
			switch (_rewardedAdvertisements[i]) 
			{
			case Advertisers.UnityAdsRewarded:
				if(Advertisement.isReady(UnityAdsRewardedZoneID)){
					ShowUnityAdsRewardedAd();
					return;
				}
				break;
			case Advertisers.AppLovinRewarded:
				if(_isAppLovinRewardedAdReady){
					ShowAppLovinRewardedAd();
					return;
				}
				break;
			}
		}
	}

   static void ShowUnityAdsRewardedAd ()
	{
		Debug.Log ("UnityAds: Showing ad now...");
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		// Pauses the game while the video plays; HandleShowResult receives the outcome.
		options.pause = true;
		Advertisement.Show (UnityAdsRewardedZoneID, options);
	}
	
	static private void ShowAppLovinRewardedAd ()
	{
		Debug.Log ("AppLovin: Showing ad now...");
		// Cleared before showing so the same ad isn't offered twice; the next one loads after the
		// HIDDENREWARDED event.
		_isAppLovinRewardedAdReady = false;
		AppLovin.ShowRewardedInterstitial ();
	}

	/// <summary>
	/// Shows the entry at the current index, then advances. For example, with [UnityAds, None,
	/// AdmobInterstitial], three calls show Unity Ads, nothing, then AdMob, and the fourth starts
	/// over. A network that isn't ready still uses up its turn.
	/// </summary>
	public static void ProcessInterstitialProgress()
	{
		switch (_gameOverAdvertisements [_interstitialProgress]) 
		{
		case Advertisers.AdmobInterstitial:
			Debug.Log ("AdvertisementManager: Show Admob Interstitial!");
			if(AdMobAndroid.isInterstitalReady()){
				AdMobAndroid.displayInterstital();
			}
			break;
		case Advertisers.AppLovinInterstitial:
			Debug.Log ("AdvertisementManager: Show AppLovin Interstitial!");
			AppLovin.ShowInterstitial ();
			break;
		case Advertisers.UnityAds:
			Debug.Log ("AdvertisementManager: Show UnityAds Interstitial!");
			if(Advertisement.isReady(UnityAdsInterstitialZoneID))
				Advertisement.Show(UnityAdsInterstitialZoneID, null);
			break;
		}

		_interstitialProgress++;

		if (_interstitialProgress == _gameOverAdvertisements.Length) 
		{
			_interstitialProgress = 0;
		}
	}

	void OnAdmobInterstitialReceivedAd()
	{
		// A negative value stops the Update countdown, so no retry is pending while an ad is
		// loaded.
		_admobRequestTimer = -1.5f;
		Debug.Log ("OnAdmobInterstitialReceivedAd");
	}
	
	void OnAdmobInterstitialFailedToReceiveAd( string obj )
	{
		// Schedules a retry through Update after 60 seconds.
		_admobRequestTimer = 60f;
		Debug.Log ("OnAdmobInterstitialFailedToReceiveAd");
	}
	
	void OnAdmobInterstitialDismissed()
	{
		// Starts loading the next interstitial as soon as the shown one closes.
		AdMobAndroid.requestInterstital (AdmobAndroidInterstitialID);
		Debug.Log ("OnAdmobInterstitialDismissed");
	}

	/// <summary>
	/// Only Finished and Skipped reach the stored callbacks; Failed only logs.
	/// </summary>
	static void HandleShowResult (ShowResult result)
	{
		switch (result) 
		{
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");

			if(!ReferenceEquals(_handleFinished, null)){
				_handleFinished ();
			}

			break;
		case ShowResult.Skipped:
			Debug.LogWarning ("The ad was skipped before reaching the end.");

			if(!ReferenceEquals(_handleSkipped, null)){
				_handleSkipped ();
			}
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
	
	/// <summary>
	/// Rewarded events are matched by substring in an if-else chain, so each event takes at most
	/// one branch. Display events are matched as exact strings and checked separately.
	/// </summary>
	public void onAppLovinEventReceived (string ev)
	{
		if (ev.Contains ("REWARDAPPROVEDINFO")) 
		{
			Debug.Log ("The ad was successfully shown.");

			if(!ReferenceEquals(_handleFinished, null)){
				_handleFinished ();
			}

		} 
		else if (ev.Contains ("LOADEDREWARDED")) 
		{
			_isAppLovinRewardedAdReady = true;
			Debug.Log ("AppLovin: Rewarded Ad is ready!");
		} 
		else if (ev.Contains ("LOADREWARDEDFAILED")) 
		{
			_isAppLovinRewardedAdReady = false;
			Debug.Log ("AppLovin: Rewarded Ad is FAILED! "+ ev);
		} 
		else if (ev.Contains ("HIDDENREWARDED")) 
		{
			AppLovin.LoadRewardedInterstitial ();
		}

		if (ev.Equals ("DISPLAYEDINTER") || ev.Equals ("VIDEOBEGAN")) 
		{
			// A near-zero time scale plus paused audio holds the game while the ad is on screen;
			// the matching hide events restore both.
			Time.timeScale = 0.00001f;
			
			AudioListener.pause = true;
		}

		if (ev.Equals ("HIDDENINTER") || ev.Equals ("VIDEOSTOPPED")) 
		{
			Time.timeScale = 1f;

			AudioListener.pause = false;

			// Reloads only if the interstitial type was set up this session.
			if(_isAppLovinInterstitialInitialized){
				AppLovin.PreloadInterstitial ();
			}
		}
	}
}
