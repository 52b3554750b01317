/*
 * On wake, destroys every other GameObject, logs the ones that remain, unloads unused assets,
 * forces garbage collection, then loads the "emptyScene2" scene.
 */
using UnityEngine;

public class EmptySceneScript : MonoBehaviour {
	
	// Use this for initialization		
	void Awake () {
		
		Object[] objectsInScene = GameObject.FindObjectsOfType(typeof(GameObject));
		foreach(Object obj in objectsInScene){
			if((GameObject) obj != gameObject){
				DestroyImmediate((GameObject) obj);
			}
		}
		
		Object[] remainingObjects = GameObject.FindSceneObjectsOfType(typeof(GameObject));
		Debug.Log(remainingObjects.Length);
		foreach(var remaining in remainingObjects)
		{
			Debug.Log(remaining.name);
		}
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Application.LoadLevel("emptyScene2");
	}
}
