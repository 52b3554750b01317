using UnityEngine;

/// <summary>
/// Base of the scripts that hand a share or a purchase to Facebook, Twitter or the store and get a
/// reward back (StoreKitItemsScript, ScreenShotScript). The share managers set IsUserPressed when
/// the player starts one, call SucceedEvent with the reward when it succeeds, and
/// AllTransactionsEnded when it is over either way.
/// </summary>
public class FBAndTwitterManager : MonoBehaviour
{
	/// <summary>
	/// True while a share or purchase the player started is under way.
	/// </summary>
	public bool IsUserPressed;

	/// <summary>
	/// Grants what a succeeded share or purchase earns; each subclass gives its own reward.
	/// </summary>
	public virtual void SucceedEvent(object obj)
	{
		Debug.Log(GetType().Name + ": share or purchase succeeded (" + obj + ")");
	}

	/// <summary>
	/// Ends the share or purchase: the flag is cleared and the buttons take input again.
	/// </summary>
	public void AllTransactionsEnded()
	{
		IsUserPressed = false;

		if (Accessor.UIButtonManagerScript != null)
		{
			Accessor.UIButtonManagerScript.IsActionPerforming = false;
		}
	}
}
