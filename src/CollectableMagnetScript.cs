/*
 * Pulls collectables toward a world point by calling Collected on them. UseMagnet works on a copy
 * of the in-game collectable list and considers only active objects. It collects each non-bonus
 * collectable within its type's radius of the center, or every non-bonus one while a magnet bonus
 * is active. CheckToUseMagnet runs only while a magnet bonus is active, and first converts the
 * screen position through the main camera.
 */
using UnityEngine;
using System.Linq;
public class CollectableMagnetScript : MonoBehaviour
{
	
	#region Properties
	
	#region Booleans
	
	public bool isActive;
	
	#endregion
	
	#region Integers
	
	public float sparkMagnetRadius = 100f;
	public float bonusMagnetRadius = 100f;
	
	#endregion
	
	#region others
	
	public Vector2 magnetCenter2D;
	
	#endregion
	
	#endregion
	
	#region Functions
	
	#region Default
	
	private void Awake ()
	{
	}
	
	// Use this for initialization
	private void Start ()
	{
	}
	
	// Update is called once per frame
	private void Update ()
	{
		
	}
	
	#endregion
	
	public void UseMagnet (Vector3 magnetCenter, float dampTime = 0.08f)
	{
		// A type other than Bonus or Spark keeps whatever distance the previous collectable left
		// here.
		float distance = this.sparkMagnetRadius;
		this.magnetCenter2D = new Vector2 (magnetCenter.x, magnetCenter.y);
		Vector2 collectablePos;
		collectablePos = new Vector2 ();
		// The loop runs over a ToList copy, so if Collected changes the source collection, the
		// enumeration is not broken.
		foreach (ICollectable curCollectable in Accessor.CollectableCollector.allCollectablesInGame.ToList()) {
			if (curCollectable.GetGameObject ().activeSelf) {
				collectablePos = new Vector2 (curCollectable.GetPosition ().x, curCollectable.GetPosition ().y);
				CollectableTypeEnum type = curCollectable.GetCollectableType ();
				
				switch (type) {
				case CollectableTypeEnum.Bonus:
					distance = this.bonusMagnetRadius;
					break;
				
				case CollectableTypeEnum.Spark:
					distance = this.sparkMagnetRadius;
					break;
				}
				
				if (curCollectable.GetCollectableType () != CollectableTypeEnum.Bonus) {
					// The 0.3 adds slack to the radius. With the center at (0,0) and
					// sparkMagnetRadius 100, a spark at (100.2,0) is collected, while one at
					// (100.4,0) is skipped unless a magnet bonus is active.
					if (!(Vector2.Distance (this.magnetCenter2D, collectablePos) < distance + 0.3f)) {
						if (!Accessor.BonusManagerScript.activeBonusList.Any (val => val.bonus.bonusType == BonusTypeEnum.magnet)) {
							continue;
						}
					}
					curCollectable.Collected (dampTime, 0, false);
				} 
			}
		}			
	}
	
	public void CheckToUseMagnet (Vector2 inputPos)
	{
		if (Accessor.BonusManagerScript.activeBonusList.Any (val => val.bonus.bonusType == BonusTypeEnum.magnet)) {
			Vector3 touchPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint (inputPos);
			
			UseMagnet (touchPos, 0.08f);
		}
			
	}
	
	#endregion
}
