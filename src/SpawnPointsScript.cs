/*
 * Keeps the left and right spawn points inset from the camera carrier's frustum bounds and, during
 * play, at least a minimum distance from the character. LateUpdateFrame applies the character
 * check during play, applies only the frustum inset in the tutorial, and leaves the points alone
 * in other states.
 */
using UnityEngine;

public class SpawnPointsScript : MonoBehaviour
{
	
	public GameObject CameraLeftFrustumBound;
	public GameObject CameraRightFrustumBound;
	public float minDistFromCharacter;
    public float minDistFromCameraFrustumBounds;

	void Awake()
	{
		CameraLeftFrustumBound = Accessor.CameraCarrier.transform.FindChild("_LeftBound").gameObject;
		CameraRightFrustumBound = Accessor.CameraCarrier.transform.FindChild("_RightBound").gameObject;
	}

	void Start()
	{
		RepositionSpawnPoints();
	}

	public void LateUpdateFrame()
	{
		if (Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring)
		{
			RepositionSpawnPoints();
		}
        else if (Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial)
        {
            InitSpawnPoints();
        }
	}

	public void InitNewGame()
	{
		RepositionSpawnPoints();
	}

	private void RepositionSpawnPoints()
	{

		Vector3 pos1 = Accessor.SpawnPointsLeft.transform.position;
		Vector3 pos2 = Accessor.SpawnPointsRight.transform.position;

		float camPos1 = CameraLeftFrustumBound.transform.position.x;
		float camPos2 = CameraRightFrustumBound.transform.position.x;

		float charPos = Accessor.Character.transform.position.x;

        pos1.x = camPos1 + minDistFromCameraFrustumBounds;
        pos2.x = camPos2 - minDistFromCameraFrustumBounds;

		// Character clearance wins over the frustum inset: a left bound of 10 with an inset of 1
		// gives 11, and if the character is at 8 with a clearance of 4, the point moves to 12.
		if (pos1.x - charPos < minDistFromCharacter)
		{
			pos1.x = charPos + minDistFromCharacter;
		}

		// The same rule mirrored: the right point must stay at least minDistFromCharacter below
		// the character's x.
		if (charPos - pos2.x < minDistFromCharacter)
		{
			pos2.x = charPos - minDistFromCharacter;
		}

		Accessor.SpawnPointsLeft.transform.position = pos1;
		Accessor.SpawnPointsRight.transform.position = pos2;
	}

    private void InitSpawnPoints()
    {

        Vector3 pos1 = Accessor.SpawnPointsLeft.transform.position;
        Vector3 pos2 = Accessor.SpawnPointsRight.transform.position;

        float camPos1 = CameraLeftFrustumBound.transform.position.x;
        float camPos2 = CameraRightFrustumBound.transform.position.x;

        pos1.x = camPos1 + minDistFromCameraFrustumBounds;
        pos2.x = camPos2 - minDistFromCameraFrustumBounds;

        Accessor.SpawnPointsLeft.transform.position = pos1;
        Accessor.SpawnPointsRight.transform.position = pos2;
    }

}
