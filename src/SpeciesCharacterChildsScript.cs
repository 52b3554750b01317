/*
 * On Awake, caches the CharBG_Front transform nested under the MonstieBG child.
 */
using UnityEngine;

public class SpeciesCharacterChildsScript : MonoBehaviour {
	
    public Transform BGFrontTransform;
	void Awake () {
        BGFrontTransform = transform.FindChild("MonstieBG").FindChild("CharBG_Front");
	}
}
