using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterScript : MonoBehaviour {
	
	public GameObject gameCenterLogo;
	public GameObject achievements;
	public GameObject leaderboards;
	public GameObject gameCenterText;

	tk2dTextMesh gameCenterTextMesh;
	string gameCenterIdleText;

	bool isPressedAuthenticate;
	
	// Use this for initialization
	void Start () {
		gameCenterTextMesh = gameCenterText.GetComponent<tk2dTextMesh>();
		gameCenterIdleText = gameCenterTextMesh.text;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			Ray ray = Accessor.SceneManagerScript.MainCamera.ScreenPointToRay(Input.mousePosition); // define a new Ray using MainCamera and Mouse Position
			
			RaycastHit hit;
			
			if(!isPressedAuthenticate){
				// Only a click on the logo sets the flag and starts authentication.
				if(gameCenterLogo.collider.Raycast(ray, out hit, 500)){
					isPressedAuthenticate = true;
					gameCenterTextMesh.text = "CONNECTING";
					gameCenterTextMesh.Commit();
					Social.localUser.Authenticate(ProcessAuthentication);
				}
			}

			// These buttons respond only once ProcessAuthentication activates them after a
			// successful sign-in.
			if(achievements.activeInHierarchy){
				if(achievements.collider.Raycast(ray, out hit, 500)){
					Social.LoadAchievements(ProcessLoadedAchievements);
				}
			}

			if(leaderboards.activeInHierarchy){
				if(leaderboards.collider.Raycast(ray, out hit, 500)){
					// "1" is the leaderboard id passed to the platform.
					Social.LoadScores("1", ProcessLoadedScores);
				}
			}
		}
	}

	/// <summary>
	/// When sign-in fails, the text is restored, both buttons stay hidden and the logo can be tapped again.
	/// </summary>
	void ProcessAuthentication(bool success){
		if(success){
			gameCenterTextMesh.text = Social.localUser.userName;
			gameCenterTextMesh.Commit();

			achievements.SetActive(true);
			leaderboards.SetActive(true);
		}else{
			gameCenterTextMesh.text = gameCenterIdleText;
			gameCenterTextMesh.Commit();
			isPressedAuthenticate = false;
		}
	}

	void ReportScores(bool success){
		if(success){
			Social.LoadScores("1", ProcessLoadedScores);
		}
	}

	void ProcessLoadedAchievements(IAchievement[] achievements){
		if(achievements.Length == 0){
			Debug.Log ("No Achievements found");
		}else{
			Debug.Log ("Got " + achievements.Length + " achievements");
		}
		
		// The achievements UI opens even when no achievements loaded.
		Social.ShowAchievementsUI();
	}
	
	void ProcessLoadedScores(IScore[] scores){
		Social.ShowLeaderboardUI();
	}
}
