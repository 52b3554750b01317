/*
 * Shakes its transform sideways by 0.2 units for three seconds using a GoKit position-shake tween.
 */
using UnityEngine;

public class CrystalShakeScript : MonoBehaviour
{
	public void ShakeCrystal()
	{
		Go.to(transform, 3.0f, new GoTweenConfig().shake(new Vector3(0.2f, 0.0f, 0.0f), GoShakeType.Position, 1, true));
	}
}
