using UnityEngine;

/// <summary>
///     The concrete class that is derived from Bonus class
///     It is related to Energize Bonus Type: it gives the hero back life time at once, like a big
///     life spark (never above the run's starting time); the shop's "energize" upgrade makes it
///     give more.
/// </summary>
public class EnergizeBonus : Bonus
{
	void Awake()
	{
		bonusType = BonusTypeEnum.energize;
	}

	public override void SetPropertiesAcctoLvl()
	{
		// Level from PlayerPrefs key "energize"; each level adds extraTimePerLevel seconds.
		BonusLevel = PlayerPrefs.GetInt("energize");
		bonusModeTime = bonusBaseTime + BonusLevel * extraTimePerLevel;
	}

	public override void StartBonusMode()
	{
		UseBonus();
		Accessor.SoundManagerScript.PlayEnergizeSound();
	}

	public override void RestartBonusMode()
	{
		StartBonusMode();
	}

	/// <summary>
	/// Energize is instant: the time is given and the bonus finishes in the same call.
	/// </summary>
	public override void UseBonus()
	{
		PlayerScript player = Accessor.PlayerScript;
		player.remainingLifeTime = Mathf.Min(player.remainingLifeTime + bonusModeTime, player.curStartingLifeTime);
		FinishBonusMode();
	}

	public override void FinishBonusMode()
	{
		Accessor.BonusManagerScript.FinishBonusMode(this);
	}

	public override void SetShaker()
	{
	}
}
