using UnityEngine;

/// <summary>
/// A simple struct for holding information needed to
/// manipulate an EnemyPart.
/// </summary>
public struct EnemyPart {
	public tk2dSprite spriteScript;
	public GameObject partObject;
	public Material originalMaterial;
	/// <summary>
	/// Marks a sign part that is shown later than the other parts.
	/// </summary>
	public bool isSign; //the sign will be revealed at a later time

	/// <summary>
	/// originalMaterial defaults to null and isSign to false when omitted.
	/// </summary>
	public EnemyPart(tk2dSprite spriteScript, GameObject partObject, Material originalMaterial = null, bool isSign = false) {
		this.spriteScript = spriteScript;
		this.partObject = partObject;
		this.originalMaterial = originalMaterial;
		this.isSign = isSign;
	}
}
