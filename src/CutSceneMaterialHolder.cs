/*
 * Holds inspector references to the five cut-scene materials, their tk2d sprite collections and
 * textures, mirroring CutSceneLoadManager's fields; it has no behaviour of its own.
 */
using UnityEngine;

public class CutSceneMaterialHolder : MonoBehaviour {
    public Material Atlas1HDMaterial;
    public Material Atlas1SDMaterial;
    public Material Atlas3HDMaterial;
    public Material Atlas3SDMaterial;
    public Material GroundFrontMaterial;

    public tk2dSpriteCollectionData Atlas1HDData;
    public tk2dSpriteCollectionData Atlas1SDData;
    public tk2dSpriteCollectionData Atlas3HDData;
    public tk2dSpriteCollectionData Atlas3SDData;
    public tk2dSpriteCollectionData GroundFrontData;

    public Texture2D Atlas1HD;
    public Texture2D Atlas1SD;
    public Texture2D Atlas3HD;
    public Texture2D Atlas3SD;
    public Texture2D GroundFrontSD;
}
