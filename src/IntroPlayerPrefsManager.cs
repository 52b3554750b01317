/*
 * Holds inspector-set lists of preference keys and a sequencer reference; Awake does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroPlayerPrefsManager : MonoBehaviour
{
    public List<string> prefIntList;
    public List<string> prefStringList;

    private bool _usePlayerPrefs;

    public USSequencer sequence;

    void Awake()
    {
    }
}
