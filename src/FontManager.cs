/*
 * On Awake, loads three materials and three tk2dFontData assets by name through Language.GetAsset,
 * then assigns each material to its font data. DontDestroyOnLoad keeps the manager alive across
 * scene loads. Any font data assigned in the inspector is replaced by the loaded assets.
 */
using UnityEngine;

public class FontManager : MonoBehaviour
{
    private Material type1;
    private Material type2;
    private Material type3;

    public tk2dFontData Type1;
    public tk2dFontData Type2;
    public tk2dFontData Type3;

    void Awake()
    {
        Debug.Log(Application.loadedLevelName);
        DontDestroyOnLoad(this);
        LoadTypes();
        SetMaterials();
    }

    private void LoadTypes()
    {
        type1 = (Material)Language.GetAsset("type1material");
        type2 = (Material)Language.GetAsset("type2material");
        type3 = (Material)Language.GetAsset("type3material");

        Type1 = ((GameObject)Language.GetAsset("Type1")).GetComponent<tk2dFontData>();
        Type2 = ((GameObject)Language.GetAsset("Type2")).GetComponent<tk2dFontData>();
        Type3 = ((GameObject)Language.GetAsset("Type3")).GetComponent<tk2dFontData>();
    }

    /// <summary>
    /// Must run after LoadTypes, because it writes into the font data objects that LoadTypes
    /// fetched.
    /// </summary>
    private void SetMaterials()
    {
        Type1.material = type1;
        Type2.material = type2;
        Type3.material = type3;
    }
}
