/*
 * A horizontally scrolling shelf browser for monsters. Start lays the shelves out side by side and
 * sets the scroll bounds and a localized soul-type caption. Each UpdateFrame, driven by an outside
 * caller, handles dragging, taps on shelf monsters and the caption fade. A drag moves the
 * container with the pointer and may switch the current shelf; on release, a target shelf is
 * chosen from the last few samples and a coroutine eases the container there. A new press stops
 * that coroutine so the drag takes over.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class SpeciesContainerScript : MonoBehaviour {
    public GameObject ShelfMidPrefab;
    public int ShelfMidCount;
    public float ShelfObjectScale;
    public List<ShelfScript> ShelfScriptList;
    public Material unlockMaterial;
    public Material lumUnlockMaterial;
    public Material lockMaterial;
    public Material lumLockMaterial;
   
	public float objectDistanceFromEdge;
	public float shelfDistanceFromTop;
	public float distanceBetweenShelfFloors;

    public float distanceBetweenShelves;
    public float MaxCarrierPos;
    public float CenterItemOperationsWaitTime;
    public float SlideTitleTime;
    public float MinSpeed;
    public float SpeedCoeff;
    
    public float maxDistanceFromBounds;
    public float swipeAcc;

    private int _previousCenter;
    private int _curCenter;
    /// <summary>
    /// Holds up to the three latest pointer samples as (world x, Time.time); both shelf choosers
    /// read the change between the oldest and the newest sample.
    /// </summary>
    private List<KeyValuePair<float, float>> _lastMovements;

    private Vector3 _currentMousePos;
    private Vector3 _prevMousePos;
    private Vector3 _currentPos;
    private Vector3 _prevPos;
    private Vector3 _carrierStartPos;
    private Vector3 _carrierEndPos;

    private Vector2 sfirstTouchPos;
    
    private float swipeVelocity;
    private float tempSwipeVelocity;
    private Vector3 swipeVector;
    private float scrollStartTime;
    private Vector3 swipeTargetPos;
    private float interval;
    
    private DirectionEnum moveDirection;
    private float _leftBound;
    private float _rightBound;
    
    private ShelfScript _curShelf;
    private ShelfScript _prevShelf;
    /// <summary>
    /// Set when the drag itself has already moved the current shelf, so the release flick does not
    /// step a second time.
    /// </summary>
    private bool _shelfChanged = false;

    // Monstie Preview object's list
    public List<ShelfObjectScript> shelfObjectScriptList;
    public GameObject activeGameObject;

    private Dictionary<SoulType, string> _soulDict;
    private SoulType _curSoulType;
    private SoulType _prevSoulType;
    public tk2dTextMesh infoText;

	void Start () {
        _soulDict = new Dictionary<SoulType, string>();
        _soulDict.Add(SoulType.Lum, "Lums");
        _soulDict.Add(SoulType.Crawler, "Crawlers");
        _soulDict.Add(SoulType.Masked, "Hollows");
        _soulDict.Add(SoulType.Winged, "Furies");

        // The caption starts on Crawlers; SetSoulsInfoText later moves this one enum value at a
        // time.
        _curSoulType = _prevSoulType = SoulType.Crawler;

        shelfObjectScriptList = new List<ShelfObjectScript>();
        _lastMovements = new List<KeyValuePair<float, float>>();
        string soulTypeString = tk2dTextMeshExtentions.GetTextWithProperLanguage(_soulDict[_curSoulType].ToUpper());
        soulTypeString = Utilities.FirstLetterToUpper(soulTypeString);
        infoText.SetAndCommitText(soulTypeString);
    
        // InitBounds reads the initPosX values that InitShelves sets, so this order is required.
        InitShelves();
        InitBounds();
        Accessor.CharacterUnlockScript.SetUnlockedToSpeciesContainer();
	}

    // Configures shelf distances and locations
    private void InitShelves() {
        Vector3 location = transform.position;

        Vector3 initLocation = transform.position;
        foreach (ShelfScript shelfScript in ShelfScriptList) {
            // Calculate and set positions of shelves 
            shelfScript.transform.position = location;
            // Each shelf is placed one spacing further left while its initPosX grows one spacing
            // to the right. With spacing 10 and the container at x 0, shelves sit at 0, -10 and
            // -20 with initPosX 0, 10 and 20. When the shelves move with the container, putting
            // the container at a shelf's initPosX brings that shelf back to x 0.
            location.x -= distanceBetweenShelves;
            shelfScript.initPosX = initLocation.x;
            initLocation.x += distanceBetweenShelves;
            shelfScript.InitShelfObjects(objectDistanceFromEdge);
        }

        _curShelf = ShelfScriptList[0];
    }

    // Init left&right bounds
    private void InitBounds() {
        // The bounds are the first and last shelves' initPosX, the container x that centers each
        // end shelf; for example 0 and 20 for three shelves spaced 10 apart.
        _rightBound = ShelfScriptList[ShelfScriptList.Count - 1].initPosX;
        _leftBound = ShelfScriptList[0].initPosX;
    }
	
	// Update is called once per frame
	public void UpdateFrame () {
        CheckInput();
        CheckMonPressed();
        SetSoulsInfoText();
	}

    #region INPUT
    private void CheckInput() {
        // not doing anything, started the first step
        if (curAction == CurActionEnum.Idle && Input.GetMouseButton(0)) { 
            StopAllCoroutines();
            StartScrolling(Input.mousePosition);
        }// started the drag
        else if (curAction == CurActionEnum.StartScrolling || curAction == CurActionEnum.ContinueScrolling) {
            if (Input.GetMouseButton(0)) {
                ContinueScrolling(Input.mousePosition);
            } else {
                FinishScrolling(Input.mousePosition);                
            }
        }       
    }
    private CurActionEnum curAction = CurActionEnum.Idle;
    #endregion

    #region MONSTIE PREVIEW
    // Check if any of the monsters in menu is pressed
    private void CheckMonPressed() {
        // Animates Monstie Object
        if (Input.GetMouseButtonDown(0)) {
            Vector3 mousePosition = Input.mousePosition;
            Vector3 worldPos     = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(mousePosition);
            Ray ray = Accessor.SceneManagerScript.MainCamera.ScreenPointToRay(mousePosition);
            RaycastHit hit;

            string animString = string.Empty;

            // Locked objects are never tested, so they cannot be animated.
            foreach (ShelfObjectScript shelfObject in shelfObjectScriptList.Where(val => !val.isLocked)) {
                // Animation switches only on a hit on an object other than the one already
                // playing. The previous object is stopped, so at most one walks at a time.
                if (shelfObject.collider.Raycast(ray, out hit, 1000f) && shelfObject.monObject != activeGameObject) {
                    switch (shelfObject.shelfObjectType) {
                        case ShelfObjectType.Darkling:
                        case ShelfObjectType.Lum:
                            animString = "walk";
                            break;
                        case ShelfObjectType.Boss:
                            animString = "boss_walk";
                            break;
                    }
                    shelfObject.monObject.animation.Play(animString);
                    shelfObject.monObject.animation.wrapMode = WrapMode.Loop;
                    if (activeGameObject != null) {
                        activeGameObject.animation.Stop();
                    }
                    activeGameObject = shelfObject.monObject;
                }
            }
        }
    }
    #endregion

    #region SCROLLING 
    private void StartScrolling(Vector3 inputPos, bool isTouch = false) {
        curAction = CurActionEnum.StartScrolling;
        _shelfChanged = false;

        _lastMovements.Clear();
        _currentMousePos = inputPos;
        _currentPos = Camera.main.ScreenToWorldPoint(_currentMousePos);
        _lastMovements.Add(new KeyValuePair<float, float>(_currentPos.x, Time.time));
 
        _carrierStartPos  = transform.position;
        // interval keeps the offset between pointer and container from the press. For example,
        // pointer at 3 and container at 10 give -7, so dragging to 5 places the container at 12.
        interval = _currentPos.x - _carrierStartPos.x;
    }

    private void ContinueScrolling(Vector3 inputPos) {
        curAction = CurActionEnum.ContinueScrolling;
        _currentMousePos = inputPos;
        _currentPos = Camera.main.ScreenToWorldPoint(_currentMousePos);
        _lastMovements.Add(new KeyValuePair<float, float>(_currentPos.x, Time.time));
        if (_lastMovements.Count > 3) {
            _lastMovements.RemoveAt(0);
        }
        Vector3 newPos = transform.position;
        newPos.x = _currentPos.x - interval;

        SpeciesOutOfBounds outOfBoundsInfo = CheckOutOfBounds(newPos);
        // The multiplier acts only inside the two clamp branches below, where the part past a
        // bound is divided by it. With bounds 0 and 20, a drag to 26 becomes 21 and a drag to -6
        // becomes -1.
        float multiplier = 1f;
        if (outOfBoundsInfo != SpeciesOutOfBounds.None) {
            multiplier = 6f;
        }
        if (newPos.x <= _leftBound) {
            newPos.x = _leftBound + (newPos.x - _leftBound) / multiplier;
        } else if (newPos.x >= _rightBound) {
            newPos.x = _rightBound + (newPos.x - _rightBound) / multiplier;
        }
        transform.position = newPos;

        UpdateCurShelf();
    }

    // Update Target shelf according to finger movement
    private void UpdateCurShelf() {
        // The sign of the recent pointer movement picks the neighbour to consider: positive means
        // the next shelf, otherwise the previous one. At either end the current shelf is kept.
        float diff = _lastMovements[_lastMovements.Count - 1].Key - _lastMovements[0].Key;
        int curIndex = ShelfScriptList.IndexOf(_curShelf);
        ShelfScript temp;
        if (diff > 0) {
            if (curIndex < ShelfScriptList.Count - 1) {
                temp = ShelfScriptList[curIndex + 1];
            } else {
                temp = _curShelf;
            }
        } else {
            if (curIndex > 0) {
                temp = ShelfScriptList[curIndex - 1];
            } else {
                temp = _curShelf;
            }
        }
        float currentDist = Mathf.Abs( Accessor.SceneManagerScript.MainCamera.transform.position.x - _curShelf.transform.position.x);
        float tempDist = Mathf.Abs( Accessor.SceneManagerScript.MainCamera.transform.position.x - temp.transform.position.x);
        // The switch happens only once the neighbour is closer to the main camera's x than the
        // current shelf is; that switch is what sets _shelfChanged for the release.
        if (tempDist < currentDist) {
            _prevShelf = _curShelf;
            _curShelf = temp;
            _shelfChanged = true;
        }
    }

    private float UpdateTargetShelf() {
        int curIndex = ShelfScriptList.IndexOf(_curShelf);
        ShelfScript temp;
        float diff = _lastMovements[_lastMovements.Count - 1].Key - _lastMovements[0].Key;
        // Velocity is world units per second over the kept samples, compressed as log10(|v| + 1)
        // times SpeedCoeff, so it is never negative. For example, 2 units in 0.1 s is 20, which
        // gives about 1.32 times SpeedCoeff.
        float timeDiff = _lastMovements[_lastMovements.Count - 1].Value - _lastMovements[0].Value;
        float velocity = diff / timeDiff;
        velocity = Mathf.Log10(Mathf.Abs(velocity) + 1) * SpeedCoeff;
        // Multiplying by the non-negative speed keeps the sign of diff, or makes it zero; zero
        // falls into the previous-shelf branch.
        diff *= velocity;
        if (diff > 0) {
            if (curIndex < ShelfScriptList.Count - 1) {
                temp = ShelfScriptList[curIndex + 1];
            } else {
                temp = _curShelf;
            }
        } else {
            if (curIndex > 0) {
                temp = ShelfScriptList[curIndex - 1];
            } else {
                temp = _curShelf;
            }
        }   
        // A flick steps a shelf only when its speed beats MinSpeed and the drag did not already
        // change shelves.
        if (Mathf.Abs(velocity) > MinSpeed && !_shelfChanged) {
            _prevShelf  = _curShelf;
            _curShelf   = temp;
        }
        
        return velocity;
    }

    private void FinishScrolling(Vector3 inputPos) {
        // Settings for targeted speed
        _currentMousePos = inputPos;
        _currentPos = Camera.main.ScreenToWorldPoint(_currentMousePos);
        _lastMovements.Add(new KeyValuePair<float, float>(_currentPos.x, Time.time));
        if (_lastMovements.Count > 3) {
            _lastMovements.RemoveAt(0);
        }
        float velocity = UpdateTargetShelf();
        float targetTime = 0;
        
        if(velocity != 0)
        targetTime = Mathf.Abs(velocity / swipeAcc);
        // The coroutine runs on this behaviour, so the StopAllCoroutines in CheckInput on the next
        // press halts it.
        StartCoroutine("SwipeCo", targetTime * 14.5f);
        curAction = CurActionEnum.Idle;
    }

    // Check if our map passed the boundaries
    private SpeciesOutOfBounds CheckOutOfBounds(Vector3 position) {
        // Left is checked first: any x above the left bound is reported as Left, and any x below
        // the right bound as Right.
        if (position.x > _leftBound) {
            return SpeciesOutOfBounds.Left;
        }
        if (position.x < _rightBound) {
            return SpeciesOutOfBounds.Right;
        }
        return SpeciesOutOfBounds.None;
    }

    private Vector3 SetTargetPosAccordingToBounds(SpeciesOutOfBounds boundEnum, Vector3 position) {
        switch (boundEnum) {
                // When it's out of Left bounds, set pos to left bound
            case SpeciesOutOfBounds.Left: {
                    position.x = _leftBound;
                    break;
                }
                // When it's out of Right bounds, set pos to Right bound
            case SpeciesOutOfBounds.Right: {
                    position.x = _rightBound;
                    break;
                }
        }
        return position;
    }

    private IEnumerator SwipeCo(float remainingTime) {
        //This is a cubic ease out equation.

        //(k - j) * ( i * i * i + 1) + j

        //i = the iterator, k = the value to end at, j = the start value, and makes sure to start at the beginning consistently. 
        //Then it uses whatever is left over to offset it so it lines up.

        //So short version:

        //ValueToEndAt = (ValueToEndAt - ValueToStartAt) * (IterationPlaceWithinOurRange ^ 3 + 1) + ValueToStartAt;
        
        float time = remainingTime;
        // Durations above 0.78 s, and zero, are both replaced by 0.78 s, so a release with no
        // speed still settles over 0.78 s.
        if (time > 0.78f || time == 0) {
            time = 0.78f;
        }
        
        float curTime = 0;

        Vector3 startPos     = transform.position;
        Vector3 targetPos = startPos;
        // The target is the current shelf's initPosX, the container x that centers that shelf.
        targetPos.x = _curShelf.initPosX;
        
        while (curTime < time) {
            // Dividing by timeScale keeps the ease at the same real-time pace when the game's time
            // scale changes.
            curTime += Time.deltaTime / Time.timeScale;
            float stepIterator  = Utilities.EaseOutCubic(0, 1, curTime, time);
            transform.position  = Vector3.Lerp(startPos, targetPos, stepIterator);
            yield return null;
        }       
        transform.position = targetPos;      
    }
    #endregion

    public void UnlockNewSpecies(string name) {
        foreach (ShelfScript shelfScript in ShelfScriptList) {
            try {
                // First throws when a shelf has no object with this name, and the empty catch
                // skips that shelf; on each shelf that has one, the first match is unlocked.
                ShelfObjectScript shelfObjectScript = shelfScript.shelfObjectScriptList.First(val => val.monName == name);
                shelfObjectScript.UnlockShelfObject();
            } catch (System.Exception) {
            }
        }
    }

    public void SetSoulsInfoText() {
        int multiplier   = (int)_curSoulType;
        // For a soul type with value n, the container x that shows its shelf is (n - 1) times the
        // spacing. Alpha falls linearly from 1 there to 0 half a spacing away. For example, with
        // spacing 10, n 2 and x 13, the distance is 3 and alpha is 1 - 3/5 = 0.4.
        float location = transform.localPosition.x - (multiplier - 1) * distanceBetweenShelves;
        location = Mathf.Abs(location);
        float ratio       = 1 - location / (distanceBetweenShelves / 2f);
        Color tempColor = infoText.color;
        tempColor.a = ratio;
        infoText.color = tempColor;

        tempColor = infoText.color2;
        tempColor.a = ratio;
        infoText.color2 = tempColor;

        // Half a spacing beyond the current center, the caption advances one enum value; half a
        // spacing below it, the caption goes back one. Each value reached must be a key in
        // _soulDict, or the lookup throws.
        if (transform.localPosition.x > ((int)_curSoulType - 1) * distanceBetweenShelves + distanceBetweenShelves / 2f) {
            _curSoulType = (SoulType)((int)_curSoulType + 1);
            string soulTypeString = tk2dTextMeshExtentions.GetTextWithProperLanguage(_soulDict[_curSoulType].ToUpper());
            soulTypeString = Utilities.FirstLetterToUpper(soulTypeString);
            infoText.SetAndCommitText(soulTypeString);
        }

        if (transform.localPosition.x < ((int)_curSoulType - 1) * distanceBetweenShelves - distanceBetweenShelves / 2f) {
            _curSoulType = (SoulType)((int)_curSoulType - 1);
            string soulTypeString = tk2dTextMeshExtentions.GetTextWithProperLanguage(_soulDict[_curSoulType].ToUpper());
            soulTypeString = Utilities.FirstLetterToUpper(soulTypeString);
            infoText.SetAndCommitText(soulTypeString); ;
        }
    }
}
