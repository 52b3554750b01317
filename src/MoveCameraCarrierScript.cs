/*
 * Places the camera carrier over a reference layer and reports, as distPercentage, how far the
 * view's min x has moved across the layer's scrollable span. Awake snaps two bound points to the
 * screen edges inset by boundConst, sorts them into min and max, reads the layer's extent from its
 * first two children and centres the carrier. FixedUpdate refreshes the percentage and the bound x
 * values each step. InitNewGame jumps the carrier to one follow limit and marks the game as
 * running once the carrier reaches the character.
 */
using UnityEngine;
using System.Collections;

public class MoveCameraCarrierScript : MonoBehaviour
{
	
	private GameObject ReferenceLayer;
	private GameObject BoundPoint1;
	private GameObject BoundPoint2;
	private GameObject minXPoint;
	private GameObject maxXPoint;
	private CharacterScript characterScript;
	private FollowCharacterScript followCharacterScript;

	private float minX;
	private float maxX;
	private float totalDistance;
	public float distPercentage;

	public float boundConst;
	private Vector3 initialPosition;
	private Vector3 targetPos;

	private float curMinTargetPointX;
	private float curMaxTargetPointX;

	private float referenceLayerMaxX;
	private float referenceLayerMinX;

	void Awake()
	{
		ReferenceLayer = GameObject.FindGameObjectWithTag("ReferenceLayer");
		BoundPoint1 = GameObject.Find("BoundPoint1");
		BoundPoint2 = GameObject.Find("BoundPoint2");
        characterScript = GameObject.Find("Character").GetComponent<CharacterScript>();
		followCharacterScript = GetComponent<FollowCharacterScript>();

        CalculateCameraFrustumBounds();

        // The bound points must be placed first, because the min/max split compares their new x
        // values.
        if (BoundPoint1.transform.position.x > BoundPoint2.transform.position.x)
        {
            maxXPoint = BoundPoint1;
            minXPoint = BoundPoint2;
        }
        else
        {
            maxXPoint = BoundPoint2;
            minXPoint = BoundPoint1;
        }

		UpdateMinMaxXPoints();

		referenceLayerMaxX = ReferenceLayer.transform.GetChild(0).transform.position.x;
		referenceLayerMinX = ReferenceLayer.transform.GetChild(1).transform.position.x;

		// Scrollable span is the layer width minus the view width. Example: a layer from 0 to 20
		// and a view 8 wide give 12, and the start x of 0 + 4 + 6 = 10 centres the view.
		totalDistance = Mathf.Abs(referenceLayerMaxX - referenceLayerMinX) - Mathf.Abs(maxX - minX);
		initialPosition = new Vector3(referenceLayerMinX + (maxX - minX) / 2, transform.position.y, transform.position.z);
		initialPosition.x += totalDistance / 2;
		transform.position = initialPosition;

		CalcDistPercentage();

	}

	void OnGUI()
	{
	}

	void FixedUpdate()
	{
		// The percentage is computed before the bound x values are re-read, so it uses the minX
		// read in the previous step.
		CalcDistPercentage();
		UpdateMinMaxXPoints();
	}

	public void InitNewGame()
	{
		Vector3 pos = transform.position;
		// Starts from the follow limit on the side the character heads toward next.
		if (characterScript.GetNextDirection() == DirectionEnum.Right)
			pos.x = followCharacterScript.GetMaxX();
		else
			pos.x = followCharacterScript.GetMinX();

		transform.position = pos;

		StartCoroutine(WaitForInitNewGame());
	}

	public IEnumerator WaitForInitNewGame()
	{
		Vector3 pos;
		Vector3 charpos;
		float myX;
		do
		{
			// Yields before the first check, so the state changes no sooner than the next frame,
			// and only once carrier and character x are within 0.1.
			yield return null;
			pos = transform.position;
			myX = pos.x;
			charpos = characterScript.transform.position;
			
		} while (Mathf.Abs(myX - charpos.x) > 0.1f);

        Accessor.GameStateScript.CurGameState = GameStateEnum.GameDuring;
	}

	private void CalculateCameraFrustumBounds()
	{

        float minX = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0)).x + boundConst;
        float maxX = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - boundConst;

        Vector3 newViewBoundPoint = new Vector3(minX, BoundPoint1.transform.position.y, BoundPoint1.transform.position.z);
        BoundPoint1.transform.position = newViewBoundPoint;
		newViewBoundPoint.x = maxX;
		BoundPoint2.transform.position = newViewBoundPoint;
	}

	private void UpdateMinMaxXPoints()
	{
		minX = minXPoint.transform.position.x;
		maxX = maxXPoint.transform.position.x;
	}

	private void CalcDistPercentage()
	{
		// Gives 0 when the view's min x sits at the layer's min x and 1 after the whole span; a
		// span of 0 makes the float division give infinity or NaN.
		distPercentage = (minX - referenceLayerMinX) / totalDistance;
	}
}
