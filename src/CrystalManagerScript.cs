/*
 * Stages the crystals of the Mountain boss fight. ActivateCrystals spreads the child CrystalScript
 * objects evenly across the camera width, gives each one a sprite by its slot, and starts its rise
 * together with ground particles. The crystals report back through the add and remove methods,
 * which keep three lists in step: crystals available to the character, active crystals, and a copy
 * of the active ones that GetAvailableCrystalForBoss uses up as boss targets. On game over this
 * component's coroutines stop and every crystal breaks, one frame apart; revive runs the
 * activation again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrystalManagerScript : MonoBehaviour
{
    public float distanceFromBounds;
    public float crystalCoolDownDuration;
    public float crystalKeepInsideDuration;
    public float crystalRiseTime;
    /// <summary>
    /// Every CrystalScript under this object, collected once in Awake; its order fixes each
    /// crystal's slot, position and sprite.
    /// </summary>
    public List<CrystalScript> crystalScriptList;
    public List<CrystalScript> availableCrystalList;
    public List<CrystalScript> activeCrystalList;
    /// <summary>
    /// Copy of activeCrystalList that GetAvailableCrystalForBoss uses up;
    /// ResetAvailableCrystalForBossList refills it.
    /// </summary>
    public List<CrystalScript> activeCrystalsForBossList;
    
    private WingedBossStageManager _wingedBossStageManager;
    public WingedBossScript wingedBossScript;

    /// <summary>
    /// Sprite ids for crystal1, crystal2 and crystal3, at indices 0, 1 and 2.
    /// </summary>
    private List<int> _spriteIdList;

    private void Awake()
    {
        crystalScriptList = transform.GetComponentsInChildren<CrystalScript>().ToList();
        availableCrystalList = new List<CrystalScript>();
        activeCrystalList = new List<CrystalScript>();
        activeCrystalsForBossList = new List<CrystalScript>();
        _spriteIdList = new List<int>();
        // The lists must exist before Deactivate, which clears availableCrystalList. Disabling the
        // object here also delays Start until the object is first enabled.
        Deactivate();
        InitSpriteIdList();
    }

	void Start() {
        _wingedBossStageManager = (WingedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Mountain);
        wingedBossScript = (WingedBossScript)Accessor.BossStageMainManagerScript.GetBossScript(MapEnum.Mountain);
	}

    private void InitSpriteIdList()
    {
        // The ids are looked up on the first crystal's sprite, so at least one child crystal is
        // required.
        _spriteIdList.Add(crystalScriptList[0].crystalSprite.GetSpriteIdByName("crystal1"));
        _spriteIdList.Add(crystalScriptList[0].crystalSprite.GetSpriteIdByName("crystal2"));
        _spriteIdList.Add(crystalScriptList[0].crystalSprite.GetSpriteIdByName("crystal3"));
    }

    public void Deactivate()
    {
        availableCrystalList.Clear();
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.G))
        {
            crystalScriptList[0].Broken(false);
        }
        if(Input.GetKeyDown(KeyCode.H))
        {
            availableCrystalList[0].Broken(false);
        }
    }

    public IEnumerator ActivateCrystals()
    {
        gameObject.SetActive(true);
        DeactivateCrystals();
        // Spacing is the camera width minus both margins, divided by the number of gaps between
        // crystals: width 20, margin 2 and five crystals give (20 - 4) / 4 = 4.
        float distanceBetweenCrystals = (Accessor.CalculateCameraFrustumScript.cameraWidth - (distanceFromBounds * 2)) / (crystalScriptList.Count - 1);
        int i = 0;
        foreach (CrystalScript crystal in crystalScriptList)
        {
            // With five crystals the sprites mirror around the middle: slots 0 and 4 get crystal1,
            // slots 1 and 3 get crystal3, and slot 2 gets crystal2. Any slot past 4 also gets
            // crystal2.
            if (i == 0 || i == 4)
            {
                crystal.crystalSprite.spriteId = _spriteIdList[0];
            }
            else if (i == 1 || i == 3)
            {
                crystal.crystalSprite.spriteId = _spriteIdList[2];
            }
            else
            {
                crystal.crystalSprite.spriteId = _spriteIdList[1];
            }

            float randomDelay = Utilities.NextFloat(0f, 0.5f);
            Vector3 crystalSpawnPos = GetSpawnPos(i, distanceBetweenCrystals);

            // The ground particles use the crystal's x and z but a fixed height of -4, while the
            // crystal itself starts at -7.
            Accessor.ParticleManagerScript.Activate_CrystalsFromGround(new Vector3(crystalSpawnPos.x, -4, crystalSpawnPos.z), i);

            StartCoroutine(crystal.Activate(crystalSpawnPos, randomDelay));

            i++;
            // Only one crystal starts per frame, so the crystals begin staggered on top of their
            // random delays.
            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(WaitAndStopCrystalParticles());

        yield return null;
    }

    private IEnumerator WaitAndStopCrystalParticles()
    {
        // The particles stop 1.5 seconds before crystalRiseTime runs out, counted from the moment
        // the last crystal was launched.
        yield return new WaitForSeconds(this.crystalRiseTime - 1.5f);

        Accessor.ParticleManagerScript.Stop_CrystalsFromGround();
    }

    public void CharacterLeftCrystal(CrystalScript leftCrystal)
    {
        StartCoroutine(leftCrystal.CharacterLeft());
    }

    public void AddToAvailableList(CrystalScript crystal)
    {
        availableCrystalList.Add(crystal);
    }

    public void RemoveFromAvailableList(CrystalScript crystal)
    {
        availableCrystalList.Remove(crystal);
    }

    public void AddToActiveList(CrystalScript crystal)
    {
        activeCrystalList.Add(crystal);
        activeCrystalsForBossList.Add(crystal);
    }

    public void RemoveFromActiveList(CrystalScript crystal)
    {
        activeCrystalList.Remove(crystal);
        activeCrystalsForBossList.Remove(crystal);
    }

    private void DeactivateCrystals()
    {
        foreach (CrystalScript crystalScript in crystalScriptList)
        {
            crystalScript.Deactivate();
        }
    }

    private Vector3 GetSpawnPos(int index, float distanceBetweenCrystals)
    {
        Vector3 spawnPos = Vector3.zero;

        // x is the left bound minus the margin minus index times spacing: with the bound at -10,
        // margin 2 and spacing 4, slot 0 gets -12 and slot 2 gets -20. y is fixed at -7 and z
        // stays 0.
        spawnPos.x = Accessor.CalculateCameraFrustumScript.LeftBound.transform.position.x - distanceFromBounds - (index * distanceBetweenCrystals);
        spawnPos.y = -7;
        return spawnPos;
    }

    public void CharacterThrown()
    {
        _wingedBossStageManager.CharacterThrownFromCrystal();
    }

    public void FinishBossStage()
    {
        // Loops over a copy, so crystals can leave activeCrystalList during the loop without
        // breaking the enumeration.
        foreach (CrystalScript crystal in activeCrystalList.ToList())
        {
            crystal.FinishBossStage();
        }
    }

    public void GameOver()
    {
        // Stops any activation or particle coroutine still running on this component before the
        // crystals break.
        StopAllCoroutines();
        StartCoroutine(BreakActiveCrystals(true));
    }

    public IEnumerator Revive()
    {
        yield return StartCoroutine(ActivateCrystals());
    }

    public IEnumerator BreakActiveCrystals(bool isGameOver = false)
    {
        // Breaks every crystal, not only the active ones, one per frame.
        foreach (CrystalScript crystal in crystalScriptList)
        {
            crystal.Broken(isGameOver);
            yield return new WaitForEndOfFrame();
        }
    }

	//Called by crystal light
	public void CrystalLightHitBoss() {

        // Hits from a crystal light are ignored once the character has died in this stage.
        if(_wingedBossStageManager.isCharacterDied)
        {
            return;
        }

		wingedBossScript.HitByCharacter();
	}

    private void SetShaker(bool isContinuous = false)
	{
		// A continuous shake lasts 3 seconds and any other lasts 0.7; the shake amount decreases
		// over that time.
		float duration;
        if (isContinuous)
        {
            duration = 3f;
        }
        else
        {
            duration = 0.7f;
        }
        
		Accessor.ShakerScript.isShakeActive = true;
		Accessor.ShakerScript.InitShakerVars(Vector3.zero, new Vector3(0.7f, 0.7f, 0), 0.03f, 0, 0.07f, 1);
		Accessor.ShakerScript.StartControlAmount(duration, ShakerScript.Change.Decrease);
	}

    public Vector3 GetAvailableCrystalForBoss()
    {
        // Each returned crystal is removed from the copy, so repeated calls spread over different
        // active crystals until the next reset. When the copy is empty, the character's position
        // is returned instead.
        if(activeCrystalsForBossList.Count > 0)
        {
            int currentIndex = Utilities.NextInt(0, activeCrystalsForBossList.Count);
            Vector3 crystalPosition = activeCrystalsForBossList[currentIndex].transform.position;
            activeCrystalsForBossList.RemoveAt(currentIndex);

            return crystalPosition;
        }

        return _wingedBossStageManager.characterBossScript.transform.position;
    }

    public void ResetAvailableCrystalForBossList()
    {
        activeCrystalsForBossList.Clear();
        // Refills from the current active crystals, so crystals added or removed since the last
        // reset are taken into account.
        activeCrystalsForBossList.AddRange(activeCrystalList);
    }
}
