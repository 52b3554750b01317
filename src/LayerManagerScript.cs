/*
 * Drives the layered background of the game scene. On Awake it finds the layer objects under the
 * Accessor layer prefabs, loads the HD or SD sprite collections according to the Quality
 * preference, and caches sprite IDs for the forest, cave and mountain maps. It also gathers the
 * tagged tint layers and sorts them. At run time UpdateFrame compares the player's remaining life
 * time with the last value it saw, then darkens or restores the tint of those layers and the
 * camera background through UpdateLayerTintColors. ChangeLayers swaps between the survival and
 * bonus looks, and SetNewMapLayers swaps the map sprites. Separate coroutines fade a white overlay
 * and flicker Layer5 for thunder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LayerManagerScript : MonoBehaviour
{

    /// <summary>
    /// Bounds in 0–255 units for the Layer5 tint in ThunderCo; the curve value is scaled between
    /// them and the result is then divided by 255.
    /// </summary>
    public float thunderMinvalue;
    public float thunderMaxValue;
    public AnimationCurve thunderCurve;
    public AnimationCurve thunderStableCurve1;
    public AnimationCurve thunderStableCurve2;
    /// <summary>
    /// Filled in Awake from the two stable curves; ThunderCo picks one of them at random for every
    /// flash after the first.
    /// </summary>
    public AnimationCurve[] thunderStable = new AnimationCurve[2];
    /// <summary>
    /// Seconds the white overlay takes to fade out, and also how long it stays enabled, in
    /// FadeWhiteLayer.
    /// </summary>
    public float FadeTime;

    /// <summary>
    /// Only the HD or the SD set of these collections is kept: SetCollections nulls the other three
    /// so Resources.UnloadUnusedAssets can free them.
    /// </summary>
    public tk2dSpriteCollectionData Forest5HD;
    public tk2dSpriteCollectionData Forest5SD;

    public tk2dSpriteCollectionData Forest34HD;
    public tk2dSpriteCollectionData Forest34SD;

    public tk2dSpriteCollectionData Forest12HD;
    public tk2dSpriteCollectionData Forest12SD;

    #region Layers / Materials
    //Layers
    public GameObject Layer1;
    public GameObject Layer2;
    public GameObject Layer3;
    public GameObject Layer4;
    public GameObject Layer5;

    //Layer Childs For Change Different Map
    public GameObject Layer1_1;
    public GameObject Layer1_2;
    public GameObject Layer2_1;
    public GameObject Layer2_2;
    public GameObject Layer3_1;
    public GameObject Layer3_2;

    //Layer Sprite References
    public tk2dSprite Layer1_1Sprite;
    public tk2dSprite Layer1_2Sprite;
    public tk2dSprite Layer2_1Sprite;
    public tk2dSprite Layer2_2Sprite;
    public tk2dSprite Layer3_1Sprite;
    public tk2dSprite Layer3_2Sprite;
    public tk2dSprite Layer4Sprite;
    public tk2dSprite Layer5Sprite;

    //White Bonus Layers
    public tk2dSprite Layer4_WhiteSprite;
    public tk2dSprite Layer5_WhiteSprite;
    public tk2dSprite Layer5_White2Sprite;
    public GameObject Layer4_White;
    public GameObject Layer5_White;
    public GameObject Layer5_White2;

    //Original Shader Material of Layer2 and Layer5
    private Shader _originalShader;

    //Bonus Shader
    private Shader _bonusShader;

    //Layer5 Shader
    private Shader _layer5Shader;


    //Ground Bottom Sprite
    private tk2dSlicedSprite GroundBottomSprite;
    /// <summary>
    /// Sprite IDs of the dark and white ground textures, looked up in SetMapSpriteIDLists;
    /// ChangeLayers switches between them for the survival and bonus stages.
    /// </summary>
    private int groundBlackSpriteID;
    private int groundWhiteSpriteID;

    public Material Layer5_White_Material;
    public Material Layer5_White_MaterialSD;
    public Material Layer5_Transparent_Material;
    public Material Layer5_Transparent_MaterialSD;
    /// <summary>
    /// Awake copies the HD or SD variant into Layer5_Transparent_Material, which SetNewMapLayers
    /// gives to Layer4 on the mountain map.
    /// </summary>
    public Material Layer5_Transparent_MaterialHD;


    #endregion

    #region Color Tint

    /// <summary>
    /// Set in the inspector in 0–255 units and divided by 255 once in Awake, so at run time each
    /// value is the 0–1 floor of a colour channel.
    /// </summary>
    public float layer3MinTint;
    public float layer4MinTint;
    public float layer5MinTint;
    public float cameraMinTint;

    /// <summary>
    /// A list of sprite/z pairs, not a dictionary, sorted in SetLayersWithZValues; the list index
    /// picks the tint: index 0 gets the layer3 value, 1 the layer4 value and 2 the layer5 value.
    /// </summary>
    private List<KeyValuePair<tk2dSprite, float>> layerWithZValueDict;

    /// <summary>
    /// Only ever white in this class; ChangeLayers writes it back to Layer5_White when returning to
    /// survival.
    /// </summary>
    private Color _previousTintColor = Color.white;

    /// <summary>
    /// Remaining life time, in the same units as PlayerScript.remainingLifeTime, below which
    /// darkening begins.
    /// </summary>
    private float _tintStartTime = 0f;

    public AnimationCurve FrontCurve;
    public AnimationCurve MidCurve;
    public AnimationCurve BackCurve;
    public AnimationCurve CamCurve;

    /// <summary>
    /// Red channel of the camera background read in Awake; it is the brightest value the camera
    /// tint can reach.
    /// </summary>
    private float _cameraMaxBackColor;
    /// <summary>
    /// Last life time seen by UpdateLayers: a drop darkens the layers, and a rise starts the
    /// recovery coroutine.
    /// </summary>
    private float _prevLifeTime = 0;

    /// <summary>
    /// Amount the tint percentage falls per frame in LifeSparkCollectedTintlayerColors.
    /// </summary>
    public float TintStep;

    #endregion

    #region new Map Vars
    /// <summary>
    /// Each list holds eight sprite IDs in the slot order that SetNewMapLayers reads.
    /// </summary>
    List<int> _forestMapSpriteIDList = null;
    List<int> _caveMapSpriteIDList = null;
    List<int> _mountainMapSpriteIDList = null;
    #endregion

    #region Awake and Find Functions
    void Awake()
    {
        //Tint Start Time
        _tintStartTime = Accessor.SurvivalStageSettingsScript.TintStartTime;

        //Init Vars
        FindObjects();
        // Order matters: sprite references must exist before SetCollections assigns collections,
        // and the ID lists are read from those collections afterwards.
        SetCollections();
        SetMapSpriteIDLists();

        // Looked up by name; the same shader objects are reused later when ChangeLayers swaps
        // Layer2's shader.
        _layer5Shader = Shader.Find("IxraRix/BlendVertexColorTintCGWOAlpha");
        _originalShader = Shader.Find("IxraRix/BlendVertexColorTintCG");
        _bonusShader = Shader.Find("IxraRix/PremulAlphaOnly");

        //Set Ground Material
        Layer5.renderer.sharedMaterial.shader = _layer5Shader;
        Layer2_1.renderer.sharedMaterial.shader = _originalShader;
        Layer2_2.renderer.sharedMaterial.shader = _originalShader;

        // Example: an inspector value of 51 becomes 0.2. Awake is the only place this runs, so the
        // fields must not be divided again anywhere else.
        layer3MinTint = layer3MinTint / 255;
        layer4MinTint = layer4MinTint / 255;
        layer5MinTint = layer5MinTint / 255;
        cameraMinTint = cameraMinTint / 255;

        SetLayersWithZValues();
        // Must be read before any tint update writes the camera background.
        _cameraMaxBackColor = Accessor.GameSceneMainCamera.camera.backgroundColor.r;

        // Quality 1 selects the HD materials; any other value, including a missing key, which
        // reads as 0, selects SD.
        if (PlayerPrefs.GetInt("Quality") == 1)
        {
            Layer4_White.renderer.material = Layer5_White_Material;
            Layer5_White.renderer.material = Layer5_White_Material;
            Layer5_Transparent_Material = Layer5_Transparent_MaterialHD;
        }
        else
        {
            Layer4_White.renderer.material = Layer5_White_MaterialSD;
            Layer5_White.renderer.material = Layer5_White_MaterialSD;
            Layer5_Transparent_Material = Layer5_Transparent_MaterialSD;
        }


        thunderStable[0] = thunderStableCurve1;
        thunderStable[1] = thunderStableCurve2;
    }
    /// <summary>
    /// Find all map layer references
    /// </summary>
    void FindObjects()
    {
        //Find White Layers
        Layer5_White = Accessor.LayerPrefab_5.transform.FindChild("Layer5_White").gameObject;
        Layer5_WhiteSprite = Layer5_White.GetComponent<tk2dSprite>();
        Layer5_White2 = Accessor.LayerPrefab_5.transform.FindChild("Layer5_White2").gameObject;
        Layer5_White2Sprite = Layer5_White2.GetComponent<tk2dSprite>();
        Layer4_White = Accessor.LayerPrefab_4.transform.FindChild("Layer4_White").gameObject;
        Layer4_WhiteSprite = Layer4_White.GetComponent<tk2dSprite>();

        //Find Layer1
        Layer1 = Accessor.LayerPrefab_1.transform.FindChild("Layer1").gameObject;
        // Child indices must match the prefab hierarchy: GetChild(0) and GetChild(1) are taken as
        // the two slices of each of layers 1–3.
        Layer1_1 = Layer1.transform.GetChild(0).gameObject;
        Layer1_1Sprite = Layer1_1.GetComponent<tk2dSprite>();
        Layer1_2 = Layer1.transform.GetChild(1).gameObject;
        Layer1_2Sprite = Layer1_2.GetComponent<tk2dSprite>();

        //Find Layer2
        Layer2 = Accessor.LayerPrefab_2.transform.FindChild("Layer2").gameObject;
        Layer2_1 = Layer2.transform.GetChild(0).gameObject;
        Layer2_1Sprite = Layer2_1.GetComponent<tk2dSprite>();
        Layer2_2 = Layer2.transform.GetChild(1).gameObject;
        Layer2_2Sprite = Layer2_2.GetComponent<tk2dSprite>();

        //Find Layer3
        Layer3 = Accessor.LayerPrefab_3.transform.FindChild("Layer3").gameObject;
        Layer3_1 = Layer3.transform.GetChild(0).gameObject;
        Layer3_1Sprite = Layer3_1.GetComponent<tk2dSprite>();
        Layer3_2 = Layer3.transform.GetChild(1).gameObject;
        Layer3_2Sprite = Layer3_2.GetComponent<tk2dSprite>();

        //Find Layer4
        Layer4 = Accessor.LayerPrefab_4.transform.FindChild("Layer4").gameObject;
        Layer4Sprite = Layer4.GetComponent<tk2dSprite>();
        //Find Layer5
        Layer5 = Accessor.LayerPrefab_5.transform.FindChild("Layer5").gameObject;
        Layer5Sprite = Layer5.GetComponent<tk2dSprite>();

        //Find Ground
        GroundBottomSprite = Accessor.Layers.transform.FindChild("Ground").FindChild("GroundBottom").GetComponent<tk2dSlicedSprite>();
    }

    /// <summary>
    /// Sets the Collections of the layers (HD/SD)
    /// </summary>
    void SetCollections()
    {
        if (PlayerPrefs.GetInt("Quality") == 1)
        {
            // Dropping the references for the unused quality lets the unload at the end of this
            // method free those collections.
            Forest5SD = Forest34SD = Forest12SD = null;

            Layer1_1Sprite.SetSprite(Forest12HD, "1_slice1");
            Layer1_2Sprite.SetSprite(Forest12HD, "1_slice2");
            Layer2_1Sprite.SetSprite(Forest12HD, "2_slice1");
            Layer2_2Sprite.SetSprite(Forest12HD, "2_slice2");
            Layer3_1Sprite.SetSprite(Forest34HD, "F3_slice1");
            Layer3_2Sprite.SetSprite(Forest34HD, "F3_slice2");
            Layer4Sprite.SetSprite(Forest34HD, "F4");
            Layer4_WhiteSprite.SetSprite(Forest12HD, "BonusBG_Front");
            Layer5Sprite.SetSprite(Forest5HD, "F5");
            Layer5_WhiteSprite.SetSprite(Forest12HD, "BonusBG_Back");
            Layer5_White2Sprite.SetSprite(Forest12HD, "BonusBG_Back2");
            GroundBottomSprite.SetSprite(Forest12HD, "GroundTexture");
        }
        else
        {
            Forest5HD = Forest34HD = Forest12HD = null;

            Layer1_1Sprite.SetSprite(Forest12SD, "1_slice1");
            Layer1_2Sprite.SetSprite(Forest12SD, "1_slice2");
            Layer2_1Sprite.SetSprite(Forest12SD, "2_slice1");
            Layer2_2Sprite.SetSprite(Forest12SD, "2_slice2");
            Layer3_1Sprite.SetSprite(Forest34SD, "F3_slice1");
            Layer3_2Sprite.SetSprite(Forest34SD, "F3_slice2");
            Layer4Sprite.SetSprite(Forest34SD, "F4");
            Layer4_WhiteSprite.SetSprite(Forest12SD, "BonusBG_Front");
            Layer5Sprite.SetSprite(Forest5SD, "F5");
            Layer5_WhiteSprite.SetSprite(Forest12SD, "BonusBG_Back");
            Layer5_White2Sprite.SetSprite(Forest12SD, "BonusBG_Back2");
            GroundBottomSprite.SetSprite(Forest12SD, "GroundTexture");

            // Only the SD branch halves the sliced ground's dimensions.
            GroundBottomSprite.dimensions /= 2;

        }

        // Runs after the null assignments so that this component holds no references to the
        // dropped collections.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Sets The Map Sprite ID Lists.
    /// After the instantiate of layer collection data sprite can change in runtime 
    /// so the sprite Id's are different from list index. That's why 'SetMapSpriteIDLists'
    /// function MUST called after SetCollections.
    /// </summary>
    void SetMapSpriteIDLists()
    {
        _forestMapSpriteIDList = new List<int>();
        // Layer1_1Sprite's collection is used for the layer-2 names too, since both layers were
        // given the same collection; the layer 3 and 4 names resolve in Layer3_1Sprite's
        // collection.
        _forestMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("1_slice1"));
        _forestMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("1_slice2"));
        _forestMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("2_slice1"));
        _forestMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("2_slice2"));
        _forestMapSpriteIDList.Add(Layer3_1Sprite.GetSpriteIdByName("F3_slice1"));
        _forestMapSpriteIDList.Add(Layer3_1Sprite.GetSpriteIdByName("F3_slice2"));
        _forestMapSpriteIDList.Add(Layer3_1Sprite.GetSpriteIdByName("F4"));
        _forestMapSpriteIDList.Add(Layer5Sprite.GetSpriteIdByName("F5"));

        _caveMapSpriteIDList = new List<int>();
        _caveMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("c_0slice1"));
        _caveMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("c_0slice2"));
        _caveMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("c_1slice1"));
        _caveMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("c_1slice2"));
        _caveMapSpriteIDList.Add(Layer3_1Sprite.GetSpriteIdByName("C3slice1"));
        _caveMapSpriteIDList.Add(Layer3_1Sprite.GetSpriteIdByName("C3slice2"));
        _caveMapSpriteIDList.Add(Layer3_1Sprite.GetSpriteIdByName("C4"));
        _caveMapSpriteIDList.Add(Layer5Sprite.GetSpriteIdByName("C5"));

        _mountainMapSpriteIDList = new List<int>();
        _mountainMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("M01_slice1"));
        _mountainMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("M01_slice2"));
        _mountainMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("M02_slice1"));
        _mountainMapSpriteIDList.Add(Layer1_1Sprite.GetSpriteIdByName("M02_slice2"));
        _mountainMapSpriteIDList.Add(Layer3_1Sprite.GetSpriteIdByName("M03_slice1"));
        _mountainMapSpriteIDList.Add(Layer3_1Sprite.GetSpriteIdByName("M03_slice2"));
        // The mountain list takes both of its last two IDs from Layer5's collection, which is why
        // SetNewMapLayers moves Layer4 to that collection for this map.
        _mountainMapSpriteIDList.Add(Layer5Sprite.GetSpriteIdByName("M04"));
        _mountainMapSpriteIDList.Add(Layer5Sprite.GetSpriteIdByName("M05"));


        groundBlackSpriteID = GroundBottomSprite.GetSpriteIdByName("GroundTexture");
        // The ground starts on the dark texture.
        GroundBottomSprite.spriteId = groundBlackSpriteID;
        groundWhiteSpriteID = GroundBottomSprite.GetSpriteIdByName("GroundTexture_White");
    }

    void SetLayersWithZValues()
    {
        // Only objects tagged MapLayerSprite take part in tinting, and each must carry a
        // tk2dSprite.
        GameObject[] layerArray = GameObject.FindGameObjectsWithTag("MapLayerSprite");

        layerWithZValueDict = new List<KeyValuePair<tk2dSprite, float>>();
        foreach (GameObject go in layerArray)
        {
            layerWithZValueDict.Add(new KeyValuePair<tk2dSprite, float>(go.GetComponent<tk2dSprite>(), go.transform.position.z));
        }

        SpriteZValueComparer comparer = new SpriteZValueComparer();
        // The order the comparer yields decides which tint each sprite receives in InitColors and
        // UpdateLayerTintColors.
        layerWithZValueDict.Sort(comparer);

    }

    #endregion

    #region Color Manager Functions

    public void SetTintColor(GameObject gObj, Color color)
    {
        // Writes _Tint on the shared material, so all objects using that material change together.
        gObj.renderer.sharedMaterial.SetColor("_Tint", color);
    }

    public Color GetTintColor(GameObject gObj)
    {
        return gObj.renderer.sharedMaterial.GetColor("_Tint");
    }

    public void InitColors()
    {
        // Layers get their tints by list index, and the camera always gets index 3.
        float[] tintsArr = new float[4] { layer3MinTint, layer4MinTint, layer5MinTint, cameraMinTint };
        Color tempColor = new Color();
        tempColor.a = 1f;

        for (int i = 0; i < layerWithZValueDict.Count; i++)
        {
            tempColor.r = tempColor.g = tempColor.b = tintsArr[i];
            SetTintColor(layerWithZValueDict[i].Key.gameObject, tempColor);
        }

        tempColor.r = tempColor.g = tempColor.b = tintsArr[3];
        Accessor.SceneManagerScript.MainCamera.backgroundColor = tempColor;

    }

    public IEnumerator TintLayersInTime(float tintTime, bool isInit = true)
    {
        
        float curTime = 0;

        // With isInit true the percentage runs from just under 1 down to 0 over tintTime; with
        // false it runs up to 1. Example: tintTime 2 and a frame at curTime 0.5 give 0.25, which
        // becomes 0.75 when isInit is true.
        while (curTime < tintTime)
        {
            curTime += Time.deltaTime;
            float timepercentage = curTime / tintTime;
            float percentage;

            if (isInit)
                percentage = 1 - timepercentage;
            else
                percentage = timepercentage;


            UpdateLayerTintColors(percentage);
            yield return null;
        }
        // Seeds the comparison in UpdateLayers with the stage's starting life time.
        _prevLifeTime = Accessor.SurvivalStageSettingsScript.PlayerLifeTime;
    }

    public void UpdateFrame()
    {
        UpdateLayers();
    }

    void UpdateLayers()
    {
        // Tints only while life is falling and below the start threshold. Example: _tintStartTime
        // 10 and 4 seconds remaining give 1 - 0.4 = 0.6.
        if (Accessor.PlayerScript.remainingLifeTime < _prevLifeTime)
        {
            if (Accessor.PlayerScript.remainingLifeTime < _tintStartTime)
            {

                float percentage = 1 - Accessor.PlayerScript.remainingLifeTime / _tintStartTime;

                UpdateLayerTintColors(percentage);
            }
        }
        else if (Accessor.PlayerScript.remainingLifeTime > _prevLifeTime)
        {
            // Restarted by name so a second rise replaces the running recovery rather than
            // stacking; StopCoroutine with a string only stops coroutines that were started with a
            // string.
            StopCoroutine("LifeSparkCollectedTintlayerColors");
            StartCoroutine("LifeSparkCollectedTintlayerColors");
        }

        // Updated after StartCoroutine, whose body runs at once up to its first yield, so the
        // coroutine reads the previous life time as its starting point.
        _prevLifeTime = Accessor.PlayerScript.remainingLifeTime;
    }

    IEnumerator LifeSparkCollectedTintlayerColors()
    {
        // Example: _tintStartTime 10, previous life 4 and current life 12 give a start of 0.6 and
        // a finish of -0.2, clamped to 0; with TintStep 0.05 the loop tints 12 frames on the way
        // down. If the previous life was already above the threshold, the start is negative and
        // nothing is drawn.
        float startPercentage = 1 - _prevLifeTime / _tintStartTime;
        float finishPercentage = 1 - Accessor.PlayerScript.remainingLifeTime / _tintStartTime;

        if (finishPercentage < 0)
        {
            finishPercentage = 0;
        }

        float tempPercentage = startPercentage;
       
        while (tempPercentage > finishPercentage)
        {
            UpdateLayerTintColors(tempPercentage);
            tempPercentage -= TintStep;
            yield return null;
        }
    }

    public void ResetTintColors()
    {
        UpdateLayerTintColors(0);
    }

    //Percetage expected between 0-1
    private void UpdateLayerTintColors(float percentage)
    {
        float[] tempFloatArray = new float[4];
        Color tempColor = new Color();
        tempColor.a = 1f;


        // Each layer value is its min tint plus the curve's share of the range left up to 1; the
        // camera instead tops out at _cameraMaxBackColor. Example: layer3MinTint 0.2 and
        // FrontCurve giving 0.5 yield 0.2 + 0.8 × 0.5 = 0.6.
        tempFloatArray[0] = ((1 - layer3MinTint) * FrontCurve.Evaluate(percentage)) + layer3MinTint;
        tempFloatArray[1] = ((1 - layer4MinTint) * MidCurve.Evaluate(percentage)) + layer4MinTint;
        tempFloatArray[2] = ((1 - layer5MinTint) * BackCurve.Evaluate(percentage)) + layer5MinTint;
        tempFloatArray[3] = ((_cameraMaxBackColor - cameraMinTint) * CamCurve.Evaluate(percentage)) + cameraMinTint;

        // Layers are matched to the first entries by index, as in InitColors.
        for (int i = 0; i < layerWithZValueDict.Count; i++)
        {
            tempColor.r = tempColor.g = tempColor.b = tempFloatArray[i];
            SetTintColor(layerWithZValueDict[i].Key.gameObject, tempColor);
        }

        //Set background Color
        tempColor.r = tempColor.g = tempColor.b = tempFloatArray[3];
        Accessor.SceneManagerScript.MainCamera.backgroundColor = tempColor;
    }
    #endregion

    #region Survival / Bonus Layer Manager Functions
    /// <summary>
    /// Turns on or Off bonus or survival sprites. WhiteLayersSharedMaterial and Ground sprite change
    /// </summary>
    /// <param name="stageType"></param>
    public void ChangeLayers(StageTypeEnum stageType)
    {
        //Change Layer Shader and GroundSprite
        if (stageType == StageTypeEnum.SurvivalStage)
        {
            // Survival restores the dark ground, hides the white bonus layers, reactivates layers
            // 1 and 3–5 and gives Layer2 its normal shader back.
            GroundBottomSprite.spriteId = groundBlackSpriteID;

            SetTintColor(Layer5_White, _previousTintColor);
            Layer5_White2.renderer.enabled = false;
            Layer5_White.renderer.enabled = false;
            Layer4_White.renderer.enabled = false;

            Layer1.SetActive(true);
            Layer2_1.renderer.sharedMaterial.shader = _originalShader;
            Layer2_2.renderer.sharedMaterial.shader = _originalShader;
            Layer3.SetActive(true);
            Layer4.SetActive(true);
            Layer5.SetActive(true);
        }
        else if (stageType == StageTypeEnum.BonusStage)
        {
            GroundBottomSprite.spriteId = groundWhiteSpriteID;

            Layer5_White2.renderer.enabled = true;
            Layer5_White.renderer.enabled = true;
            Layer4_White.renderer.enabled = true;

            Layer1.SetActive(false);
            // Layer2 stays active in the bonus stage; only its shared shader changes.
            Layer2_1.renderer.sharedMaterial.shader = _bonusShader;
            Layer2_2.renderer.sharedMaterial.shader = _bonusShader;
            Layer3.SetActive(false);
            Layer4.SetActive(false);
            Layer5.SetActive(false);

            // Entering the bonus stage also clears the dynamic objects and starts the camera
            // shake.
            Accessor.DynamicObjectManagerScript.DeactivateActiveDynamicObjects();

            SetShaker();

        }

    }

    public void SetNewMapLayers()
    {
        List<int> mapSpriteList = new List<int>();
        
        // curMap must be one of the three handled maps; otherwise the list stays empty and the
        // indexing below throws.
        switch (Accessor.MapManagerScript.curMap)
        {
            case MapEnum.Forest:
                mapSpriteList = _forestMapSpriteIDList;
                break;
            case MapEnum.Cave:
                mapSpriteList = _caveMapSpriteIDList;
                break;
            case MapEnum.Mountain:
                mapSpriteList = _mountainMapSpriteIDList;
                break;
        }


        // Slots 0–5 are the two slices of layers 1–3 in order, slot 6 is layer 4 and slot 7 is
        // layer 5.
        Layer1_1Sprite.spriteId = mapSpriteList[0];
        Layer1_2Sprite.spriteId = mapSpriteList[1];
        Layer2_1Sprite.spriteId = mapSpriteList[2];
        Layer2_2Sprite.spriteId = mapSpriteList[3];
        Layer3_1Sprite.spriteId = mapSpriteList[4];
        Layer3_2Sprite.spriteId = mapSpriteList[5];
        // The collection is set together with the sprite because the layer-4 ID lives in a
        // different collection per map: Layer5's for the mountain and Layer3's otherwise.
        if (Accessor.MapManagerScript.curMap == MapEnum.Mountain)
        {
            Layer4Sprite.SetSprite(Layer5Sprite.Collection, mapSpriteList[6]);
            Layer4Sprite.renderer.material = Layer5_Transparent_Material;
        }
        else
        {
            Layer4Sprite.SetSprite(Layer3_1Sprite.Collection, mapSpriteList[6]);
        }

        Layer4Sprite.spriteId = mapSpriteList[6];
        Layer5Sprite.spriteId = mapSpriteList[7];
    }

    public void FinishGameScene()
    {
        // Returns the layers to the survival look when the scene ends.
        ChangeLayers(StageTypeEnum.SurvivalStage);
    }

    #endregion

    #region Fade White Layer

    public void FadeWhiteLayer()
    {
        Accessor.WhiteFadeLayer.renderer.enabled = true;
        Color tempColor = Accessor.WhiteFadeLayer.renderer.sharedMaterial.color;
        // Alpha is forced to 1 so the overlay starts fully opaque before the fade.
        tempColor.a = 1;
        Accessor.WhiteFadeLayer.renderer.sharedMaterial.color = tempColor;

        // Disables the renderer after FadeTime, the same length that is handed to
        // Utilities.FadeMaterialColor.
        StartCoroutine("WaitForFadeFinish", FadeTime);

        Utilities.FadeMaterialColor(Accessor.WhiteFadeLayer, FadeTime, 0);
    }

    private IEnumerator WaitForFadeFinish(float second)
    {
        yield return new WaitForSeconds(second);

        Accessor.WhiteFadeLayer.renderer.enabled = false;
    }

    #endregion

    #region Shaker

    public void SetShaker()
    {
        //Set Shaker Variables
        Accessor.ShakerScript.InitShakerVars(new Vector3(0, 0, 0), new Vector3(1, 1, 0), 0.03f, 0.0f, 0.09f, 2);
        Accessor.ShakerScript.isShakeActive = true;

        // Interrupts the shaker's running coroutines and returns it to its original state only
        // when its Priority is 2 or lower.
        if (Accessor.ShakerScript.Priority <= 2)
        {
            Accessor.ShakerScript.StopAllCoroutines();
            Accessor.ShakerScript.StartCoroutine(Accessor.ShakerScript.ReturnOriginalCoroutine());
        }

        // The shake amount decreases over the bonus wave time plus 2 seconds.
        Accessor.ShakerScript.StartControlAmount(Accessor.BonusWaveScript.waveTime + 2, ShakerScript.Change.Decrease);

    }
    #endregion

    #region Thunder Effect

    public void StartThunder()
    {
        // Started by name so that StopThunder and the self-restart at the end of ThunderCo both go
        // through that name.
        StartCoroutine("ThunderCo", true); 
    }
    

    public void StopThunder()
    {
        // Stops whichever ThunderCo round is running, since each round starts the next one under
        // the same name.
        StopCoroutine("ThunderCo");
    }

    IEnumerator ThunderCo(bool isFirst)
    {
        // Each round lasts 8 seconds of fixed time. The curve plays over the first 3 seconds; for
        // the remaining 5 the normalized timer runs past 1, up to about 2.67, so the curve's
        // behaviour outside its range sets the tint.
        float thunderTime = 3;
        float thunderWaiting = 5;

        float timer = 0;
        Color tempColor = new Color(0, 0, 0, 1);


        AnimationCurve curCurve;

        if (isFirst)
        {
            curCurve = thunderCurve;
        }
        else
        {
           curCurve = thunderStable[Utilities.R.Next(2)];
        }


        while (timer < thunderTime + thunderWaiting)
        {

            float normalizedTimer = timer / thunderTime;
            float value = curCurve.Evaluate(normalizedTimer);
            // Example: thunderMinvalue 50, thunderMaxValue 200 and a curve value of 0.5 give 125,
            // and 125/255 ≈ 0.49.
            float colorValue = thunderMinvalue + (value * (thunderMaxValue - thunderMinvalue));
            colorValue = colorValue / 255;

            tempColor.r = colorValue;
            tempColor.g = colorValue;
            tempColor.b = colorValue;

            // Writes Layer5's shared material directly, so every renderer using that material is
            // affected.
            Layer5Sprite.renderer.sharedMaterial.SetColor("_Tint", tempColor);


            // Advances by fixedDeltaTime because each step waits for a fixed update.
            timer += Time.fixedDeltaTime;

            yield return new WaitForFixedUpdate();
        }

        // Chains a new round that uses a random stable curve; thunderCurve is used only for the
        // first round.
        StartCoroutine("ThunderCo", false);

    }

    #endregion

}
