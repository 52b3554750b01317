/*
 * Fades its tk2dSprite's color toward the color given to SetColorTo, lerping by five times
 * deltaTime each frame until the colors match.
 */
using UnityEngine;

public class SpeciesTiltBackgroundScript : MonoBehaviour {
    private Color currColor;
    private Color toColor;
	void Start () {
	
	}
	
	void Update () {
        
        if (toColor != currColor) {
            currColor = Color.Lerp(currColor, toColor, Time.deltaTime*5);
            GetComponent<tk2dSprite>().color = currColor;
        }
	}

    public void SetColorTo(Color to) {
        // Seeding from the sprite's current color makes the fade start from what is on screen.
        currColor = transform.GetComponent<tk2dSprite>().color;
        toColor = to;
    }
}
