/*
 * Recolors the game with one of four color sets, chosen by name. Each set holds a main color, a
 * second color for the jump line and two particle textures. SelectNewColor copies one set into the
 * selected fields, and SetColors pushes those into a particle system, the jump line, a list of
 * sprites and two lists of materials. Awake applies the user's stored color, and UnlockNewColor
 * records a new color in player prefs before selecting it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorManagerScript : MonoBehaviour {
    /// <summary>
    /// Sprites whose RGB is replaced by the selected color while each keeps its own alpha.
    /// </summary>
    public List<tk2dSprite> spriteList;
    public List<Material> particleCastLineTexMaterials;
    public List<Material> particleCastTexMaterials;

    public ParticleSystem alchemistParticleSystem;

    public Color blueColor;
    public Color blueColorAlchemist;
    public Texture blueParticleCastLine;
    public Texture blueParticleCast;

    public Color redColor;
    public Color redColorAlchemist;
    public Texture redParticleCastLine;
    public Texture redParticleCast;

    public Color greenColor;
    public Color greenColorAlchemist;
    public Texture greenParticleCastLine;
    public Texture greenParticleCast;

    public Color purpleColor;
    public Color purpleColorAlchemist;
    public Texture purpleParticleCastLine;
    public Texture purpleParticleCast;

    public Color defaultColor;
    public Color defaultColorAlchemist;
    public Texture defaultParticleCastLine;
    public Texture defaultParticleCast;


    /// <summary>
    /// The current selection; SetColors reads only these four fields.
    /// </summary>
    public Color selectedColor;
    public Color selectedColorAlchemist;
    public Texture selectedParticleCastLine;
    public Texture selectedParticleCast;


    void Awake() {
        SelectNewColor(Accessor.UserScript.colorString);
    }
    private void InitColors()
    {
        defaultColor = blueColor;
        defaultColorAlchemist = blueColorAlchemist;
        defaultParticleCastLine = blueParticleCastLine;
        defaultParticleCast = blueParticleCast;
    }

    public void SelectNewColor(string colorString)
    {
        // A name other than the four cases leaves the previous selection in place, and SetColors
        // still runs, so it simply reapplies that selection.
        switch (colorString)
        {
            case "blueColor":
                {
                    selectedColor = blueColor;
                    selectedColorAlchemist = blueColorAlchemist ;
                    selectedParticleCastLine = blueParticleCastLine;
                    selectedParticleCast = blueParticleCast;
                    break;
                }
            case "redColor":
                {
                    selectedColor = redColor;
                    selectedColorAlchemist = redColorAlchemist;
                    selectedParticleCastLine = redParticleCastLine;
                    selectedParticleCast = redParticleCast;
                    break;
                }
            case "greenColor":
                {
                    selectedColor = greenColor;
                    selectedColorAlchemist = greenColorAlchemist;
                    selectedParticleCastLine = greenParticleCastLine;
                    selectedParticleCast = greenParticleCast;
                    break;
                }
            case "purpleColor":
                {
                    selectedColor = purpleColor;
                    selectedColorAlchemist = purpleColorAlchemist  ;
                    selectedParticleCastLine = purpleParticleCastLine;
                    selectedParticleCast = purpleParticleCast;
                    break;
                }
            default :
                {
                    break;
                }
        }
        SetColors();
    }

    /// <summary>
    /// Only RGB changes on each target, because alpha is copied from the target first. For example,
    /// selecting (0, 0, 1, 1) on a sprite with alpha 0.5 gives (0, 0, 1, 0.5).
    /// </summary>
    public void SetColors() {
        Color temp = selectedColor;
        temp.a = alchemistParticleSystem.startColor.a;
        alchemistParticleSystem.startColor = temp;

        temp = selectedColorAlchemist;
        // The jump line gets the set's second (alchemist) color, not the main one.
        temp.a = Accessor.JumpLineScript.DefaultStartColor.a;
        Accessor.JumpLineScript.DefaultStartColor = temp;

        foreach (tk2dSprite sprite in spriteList) {
            temp = selectedColor;
            temp.a = sprite.color.a;
            sprite.color = temp;
        }

        // The materials are changed in place, so every renderer sharing one of them picks up the
        // new texture.
        foreach (Material tex in particleCastLineTexMaterials) {
            tex.mainTexture = selectedParticleCastLine;
        }
        foreach (Material tex in particleCastTexMaterials) {
            tex.mainTexture = selectedParticleCast;
        }

    }

    public void UnlockNewColor(string colorName) {
        // The pref is written with value 1 only when the key is absent; the color is selected
        // either way.
        if (!PlayerPrefs.HasKey(colorName))
            Accessor.PlayerPrefsManagerScript.SetPlayerPref(colorName, 1);

        SelectNewColor(colorName);

    }

}
