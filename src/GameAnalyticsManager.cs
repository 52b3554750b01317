using UnityEngine;

/// <summary>
/// Its methods do nothing, so events sent to SubmitNewEvent are dropped.
/// </summary>
public class GameAnalyticsManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SubmitNewEvent(GameAnalyticsEventEnum eventEnum, float value)
	{
	}
}
