/*
 * Saves player data through one UserScript, restarts while keeping the saved data, and checks that
 * a new UserScript reads back the same values. A StoreScript is added before the UserScript both
 * times, so both runs set up the same way. SetUserPrefs is called last, after every value has been
 * set on the first UserScript.
 */
using UnityEngine;
using Xunit;

public class UserDataTests
{
	[Fact]
	public void ThePlayersDataIsSavedAndTheNextStartReadsItBack()
	{
		Play.NewStart();
		new GameObject("StoreScript").AddComponent<StoreScript>();
		UserScript user = new GameObject("UserScript").AddComponent<UserScript>();
		user.SetTotalSparkCount(1234);
		user.SetSpecificPlayerPref(PlayerPrefType.HighScore, 5678);
		// A single IncreaseMultiplier call is expected to read back as a multiplier of 2.
		user.IncreaseMultiplier();
		user.SetExperience(90);
		// The saved "ninja" key is what puts ninja in the owned list on the next start.
		PlayerPrefs.SetInt("ninja", 1);
		user.lumTypeString = "ninja";
		user.SetUserPrefs();

		Play.NewStart(keepSavedData: true);
		new GameObject("StoreScript").AddComponent<StoreScript>();
		UserScript next = new GameObject("UserScript").AddComponent<UserScript>();
		Assert.Equal(1234, next.totalSparkCount);
		Assert.Equal(5678, next.highScore);
		Assert.Equal(2, next.multiplier);
		Assert.Equal(90, next.totalExperience);
		Assert.Equal("ninja", next.lumTypeString);
		Assert.Contains("ninja", next.ownedLumTypesList);
		Assert.Empty(Engine.Errors);
	}
}
