/*
 * Other managers call SetPlayerPref to store ints and strings, such as the current map and spark
 * count; it writes at once through PlayerPrefs.SetInt or SetString. Awake runs InitCheck only when
 * the loaded level index is 1. CheckIfCloudActive always returns false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerPrefsManager : MonoBehaviour
{
    public List<string> prefIntList;
    public List<string> prefStringList;

    void Awake()
    {
        // Application.loadedLevel is the build index of the scene that has just loaded.
        int curLevel = Application.loadedLevel;

        if (curLevel == 1)
        {
            InitCheck();
        }
        
    }

    void OnDisable()
    {
        
    }

    public void InitCheck()
    {
    }

    public void RestoreFromiCloud()
    {
    }

    public bool CheckIfCloudActive()
    {
        bool isiCloudActive = false;
        return isiCloudActive;
    }

    public void SetPlayerPref(String key, int value)
    {
        // The value is in PlayerPrefs as soon as this returns, so a following PlayerPrefs.GetInt
        // or GetString on the same key sees it.
        PlayerPrefs.SetInt(key, value);

        try
        {
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void SetPlayerPref(String key, string value)
    {
        PlayerPrefs.SetString(key, value);

        try
        {
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void LoadPrefsFromICloud()
    {
        try
        {
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void SavePrefsToICloud()
    {
        try
        {
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    private void _OnAccountChanged(object sender, EventArgs e)
    {
    }
}
