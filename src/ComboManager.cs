/*
 * Tracks the combo count and what each level of it triggers. ContinueCombo raises the count, slows
 * time and queues a named text at the thresholds in comboSpecs, and triggers area explosions at
 * the top three. It also sets the window the character has before the combo lapses.
 * InitComboNumber ends the combo, reports a named tier to objectives and undoes the slowdown.
 * SetComboMachine must run before the first combo, since the windows come from comboTimerArray
 * plus a bonus per upgrade level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ComboManager : MonoBehaviour 
{
	public int comboSub = 2;
	public float comboFadeOutTimer = 10f;
	public float minComboExplosionRadius;
	public float comboExplosionRadiusCoef;
	private float curComboExplosionRadius;
	public int comboCount;
	private bool _hasCoroutineStarted;
	private float _minBonusTextScale;
	private tk2dTextMesh bonusText;
	public Dictionary<int, string> comboSpecs;
	public float MaxBonusTextScale = 1;
	public float RandAngleZLimit;

	#region combo machine level
	private int _comboMachineLevel;
	private bool _comboSlow;
	public float[] comboTimerArray;
	public float[] _curComboTimerArray;
	private float _remGetOutOfTime;
	#endregion-

	#region certain life spark
	public int comboForCertainLifeSpark;
	#endregion

	private void Awake()
	{
		// Keys must stay consecutive and in this order, because other methods read the lowest key
		// and the last three keys by position.
		comboSpecs = new Dictionary<int, string>();
		comboSpecs.Add(4, "ultra");
		comboSpecs.Add(5, "mega");
		comboSpecs.Add(6, "bingo");
		comboSpecs.Add(7, "flush");
		comboSpecs.Add(8, "imba");
		comboSpecs.Add(9, "godlike");
	}

	private void Start()
	{
		_minBonusTextScale = ((UIElementTextMesh)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.bonusUI)).TextMeshes[0].scale.y;
	}

	private void Update()
	{

	}

	public void InitNewGame()
	{
		SetComboMachine();
		comboCount = 0;
		_comboSlow = false;
	}

	private void SetComboMachine()
	{
		_comboMachineLevel = PlayerPrefs.GetInt("combo_machine");
		_curComboTimerArray = new float[comboTimerArray.Length];
		for (int i = 0; i < comboTimerArray.Length; i++)
		{
			// Each upgrade level adds 0.3 s to every window; at level 2, a 1.5 s window becomes
			// 2.1 s.
			_curComboTimerArray[i] = comboTimerArray[i] + _comboMachineLevel * 0.3f;
		}
	}

	public void StartComboFromOutSide()
	{
		comboCount = 1;
		SetGetOutTime();
	}

	public void ContinueCombo()
	{
		comboCount++;
		if (comboSpecs.ContainsKey(comboCount))
		{
			SetTimeAndComboText();
		}

		ComboExplosion();
		SetGetOutTime();
	}

	private void SetGetOutTime()
	{
		// A combo past the array length gets a 0.1 s window.
		if (comboCount <= _curComboTimerArray.Length)
		{
			// comboCount is 1-based, so a count of 1 reads index 0.
			_remGetOutOfTime = _curComboTimerArray[comboCount - 1];
		}
		else
		{
			_remGetOutOfTime = 0.1f;
		}
		Accessor.CharacterScript.SetRemGetOutOfTime(_remGetOutOfTime);
	}

	public int GetComboCoef()
	{
		var coef = 1;

		// Below the lowest named threshold the multiplier is 1; at or above it, the multiplier is
		// count minus comboSub, e.g. 6 − 2 = 4 with the defaults.
		if (comboCount >= comboSpecs.ElementAt(0).Key)
		{
			coef = comboCount - comboSub;
		}

		return coef;
	}

	public void InitComboNumber()
	{
		if (comboSpecs.ContainsKey(comboCount))
		{
			SendMessageToObjectiveManager(comboSpecs[comboCount]);
			// Each named tier reached multiplied timeScale by 0.9, and dividing by 0.9 raised to
			// the number of tiers passed undoes that. A combo ending at 5 passed tiers 4 and 5
			// (0.81), and 0.81 / 0.9² gives back 1.
			Time.timeScale /= Mathf.Pow(0.9f, comboCount - comboSpecs.ElementAt(0).Key + 1);
		}
		else if (_comboSlow)
		{
			// A combo that ran past the last named tier has no key here, so time is reset to 1
			// directly.
			Time.timeScale = 1;
		}
		_comboSlow = false;
		comboCount = 0;
	}

	private void SetTimeAndComboText(int comboDef = 4)
	{
		int comboNum = comboCount;
		if (!comboSpecs.ContainsKey(comboNum))
		{
			comboNum = comboDef;
		}

		// The scale climbs linearly from the minimum by a sixth of the range per tier: with keys 4
		// to 9, tier 4 gets the minimum and tier 9 five sixths of the way up.
		float textScale = (comboNum - comboSpecs.ElementAt(0).Key) * ((MaxBonusTextScale - _minBonusTextScale) / comboSpecs.Count) + _minBonusTextScale;
		Time.timeScale *= 0.9f;
		_comboSlow = true;

		string comboText = tk2dTextMeshExtentions.GetTextWithProperLanguage(comboSpecs[comboNum].ToUpper());
		comboText = comboText.ToLower();
		Accessor.UIManagerScript.gameUIScript.InfoTextController.CheckQueueAndSet(InfoWaitType.Combo, comboText, textScale, 5f, string.Empty);
	}

	private void ComboExplosion()
	{
		// The last three keys (7, 8 and 9 as filled in Awake) set radii 2, 4 and -1; counts above
		// the last key reuse the radius last set.
		if (comboCount >= comboSpecs.ElementAt(comboSpecs.Count - 3).Key)
		{
			if (comboCount == comboSpecs.ElementAt(comboSpecs.Count - 3).Key)
			{
				curComboExplosionRadius = 2;
			}
			else if (comboCount == comboSpecs.ElementAt(comboSpecs.Count - 2).Key)
			{
				curComboExplosionRadius = 4;
			}
			else if (comboCount == comboSpecs.ElementAt(comboSpecs.Count - 1).Key)
			{
				curComboExplosionRadius = -1;
			}
			Accessor.ExplosionManagerScript.ExplodeEnemiesInArea(curComboExplosionRadius);
		}
	}

	private void SendMessageToObjectiveManager(object obj)
	{
		Accessor.ObjectiveManagerScript.CheckObjectives(ObjectiveCategoryEnum.Make_X_Combos, obj);
	}
}
