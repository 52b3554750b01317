using UnityEngine;

public class PurgeTagScript : MonoBehaviour
{
	tk2dTextMesh _purgeCounter;
	void Awake ()
	{
		_purgeCounter = transform.FindChild("PurgeCounter").GetComponent<tk2dTextMesh>();
	}

	// Use this for initialization
	void Start () 
	{
	}


	public void SetPurgeCounterText()
    {
		// Shows 0 until a total kill count has been saved.
		_purgeCounter.text = PlayerPrefs.GetInt("TotalKillCount", 0).ToString();
		_purgeCounter.Commit();
	}
	// Update is called once per frame
	void Update () 
	{
	
	}
}
