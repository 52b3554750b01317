using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A generic Bonus class, it is inhereted by all bonus types
/// defines core functions that every bonus must have.
/// </summary>
public abstract class Bonus : MonoBehaviour
{
    public BonusTypeEnum bonusType;
    public float
    bonusBaseTime;

    public float bonusModeTime;
    public float extraTimePerLevel;
    private int _bonusLevel;

    public abstract void FinishBonusMode();
    public abstract void StartBonusMode();

    /// <summary>
    /// Pick Bonus again if it is the same type with the existing used bonus
    /// </summary>
    public abstract void RestartBonusMode();

    //Starts the action of the corresponding bonus
    public abstract void UseBonus();
    public abstract void SetShaker();
    public abstract void SetPropertiesAcctoLvl();

    public int BonusLevel
    {
        get
        {
            return _bonusLevel;
        }
        set
        {
            _bonusLevel = value;
        }
    }

    /// <summary>
    /// Finishes bonus mode but first stops every action the bonus does and does the actions at the end
    /// such as resetting shaker to original state etc.
    /// </summary>
    public virtual void FinishBonusModeInstantly()
    {
        // Only this bonus's coroutines are stopped; the shaker's are stopped separately below.
        StopAllCoroutines(); // stop until end, then set shaker and finish bonus

        FinishBonusMode();

        // Shaker coroutines are stopped before starting its return so an ongoing shake does not
        // fight the reset.
        Accessor.ShakerScript.StopAllCoroutines();
        // The return coroutine runs on this bonus, so stopping this bonus's coroutines later also
        // halts the reset.
        StartCoroutine(Accessor.ShakerScript.ReturnOriginalCoroutine());
    }

    public void GameOver()
    {
        FinishBonusModeInstantly();
    }
}
