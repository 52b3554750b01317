/*
 * Picks HD or SD art for the cut scene at Awake from the Quality preference. It loads the atlas
 * textures and tk2d sprite collection data from Resources, puts the textures on the shared
 * materials, and points each scene sprite at a frame in those collections. UnloadAllFromMemory
 * clears the material textures and collection fields; CutSceneFader calls it just before changing
 * level.
 */
using UnityEngine;

public class CutSceneLoadManager : MonoBehaviour {
  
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

    public tk2dSprite Oneleft;
    public tk2dSprite Onemid;
    public tk2dSprite Oneright;
    public tk2dSprite Twoleft;
    public tk2dSprite Twomid;
    public tk2dSprite Tworight;
    public tk2dSprite Threeleft;
    public tk2dSprite Threemid;
    public tk2dSprite Threeright;
    public tk2dSprite Threeleftground;
    public tk2dSprite Threerightground;
    public tk2dSprite cloud1;
    public tk2dSprite cloud2;
    public tk2dSprite cloud3;
    public tk2dSprite cloud4;
    public tk2dSprite cloud5;
    public tk2dSprite cloud6;
    public tk2dSprite cloud7;
    public tk2dSprite cloud8;
    public tk2dSprite planet1;
    public tk2dSprite planet2;
    public tk2dSprite planet3;

    public tk2dSprite plant1;
    public tk2dSprite plant2;
    public tk2dSprite plant3;
    public tk2dSprite plant4;
    public tk2dSprite plant5;
    public tk2dSprite plant6;
    
    public Texture2D Atlas1HD;
    public Texture2D Atlas1SD;
    public Texture2D Atlas3HD;
    public Texture2D Atlas3SD;
    public Texture2D GroundFrontSD;

    private int isHighQuality;

    #region Awake
    private void Awake()
    {
        // Only a stored 1 selects HD. A 0, a missing key or any other value falls through to SD.
        if (PlayerPrefs.GetInt("Quality") == 1)
        {
            LoadHDAtlases();
        }
        else
        {
            LoadSDAtlases();
        }
    }
    
    /// <summary>
    /// Loads two textures and two collections. There is no separate ground-front atlas on this
    /// path, so plant1's ground art comes from Atlas1HDData.
    /// </summary>
    private void LoadHDAtlases()
    {
        // Resources.Load returns null for a path it cannot find, and the cast keeps that null, so
        // the material would end up with no texture.
        Atlas1HD = (Texture2D)Resources.Load("TextureAtlasses/CutScene/1/HD/atlas0", typeof(Texture2D));
        Atlas3HD = (Texture2D)Resources.Load("TextureAtlasses/CutScene/3/HD/atlas0", typeof(Texture2D));

        Atlas1HDData = (tk2dSpriteCollectionData)Resources.Load("TextureAtlasses/CutScene/1/HD/Data/Atlas1", typeof(tk2dSpriteCollectionData));
        Atlas3HDData = (tk2dSpriteCollectionData)Resources.Load("TextureAtlasses/CutScene/3/HD/Data/Atlas3", typeof(tk2dSpriteCollectionData));
        #region Assign fields
        // These are Material assets, so the texture assignment reaches every renderer that draws
        // with them.
        Atlas1HDMaterial.mainTexture = Atlas1HD;
        Atlas3HDMaterial.mainTexture = Atlas3HD;

        // Frames are split across the two collections. The left/right pieces and grounds come from
        // Atlas3; the mid pieces, 3-right, clouds, planets and plants come from Atlas1. Moving a
        // frame to another atlas means changing its SetSprite here.
        Oneleft.SetSprite(Atlas3HDData, "1-left");
        Oneright.SetSprite(Atlas3HDData, "1-right");
        Twoleft.SetSprite(Atlas3HDData, "2-left");
        Tworight.SetSprite(Atlas3HDData, "2-right");
        Threeleft.SetSprite(Atlas3HDData, "3-left");
        Threeleftground.SetSprite(Atlas3HDData, "3-leftground");
        Threerightground.SetSprite(Atlas3HDData, "3-rightground");
        Onemid.SetSprite(Atlas1HDData, "1-mid");
        Twomid.SetSprite(Atlas1HDData, "2-mid");
        Threemid.SetSprite(Atlas1HDData, "3-mid");
        Threeright.SetSprite(Atlas1HDData, "3-right");

        // Several sprites reuse a frame: cloud1 and cloud2 both show cloud1, cloud4 and cloud6
        // show cloud2, and cloud7 and cloud8 show cloud5.
        cloud1.SetSprite(Atlas1HDData, "cloud1");
        cloud2.SetSprite(Atlas1HDData, "cloud1");
        cloud3.SetSprite(Atlas1HDData, "cloud3");
        cloud4.SetSprite(Atlas1HDData, "cloud2");
        cloud5.SetSprite(Atlas1HDData, "cloud4");
        cloud6.SetSprite(Atlas1HDData, "cloud2");
        cloud7.SetSprite(Atlas1HDData, "cloud5");
        cloud8.SetSprite(Atlas1HDData, "cloud5");

        planet1.SetSprite(Atlas1HDData, "planet1");
        planet2.SetSprite(Atlas1HDData, "planet2");
        planet3.SetSprite(Atlas1HDData, "planets3");

        plant1.SetSprite(Atlas1HDData, "ground_front");
        plant2.SetSprite(Atlas1HDData, "plants1");
        plant3.SetSprite(Atlas1HDData, "plants2");
        plant4.SetSprite(Atlas1HDData, "plants3");
        plant5.SetSprite(Atlas1HDData, "plants4");
        plant6.SetSprite(Atlas1HDData, "plants5");
        #endregion
    }
    /// <summary>
    /// Same layout as HD, with frame names suffixed sd. It adds a third GroundFront texture and
    /// collection that supply only plant1's frame.
    /// </summary>
    private void LoadSDAtlases()
    {
        Atlas1SD = (Texture2D)Resources.Load("TextureAtlasses/CutScene/1/SD/atlas0", typeof(Texture2D));
        Atlas3SD = (Texture2D)Resources.Load("TextureAtlasses/CutScene/3/SD/atlas0", typeof(Texture2D));
        GroundFrontSD = (Texture2D)Resources.Load("TextureAtlasses/CutScene/GF/atlas0", typeof(Texture2D));
		
        Atlas1SDData = (tk2dSpriteCollectionData)Resources.Load("TextureAtlasses/CutScene/1/SD/Data/Atlas1SD", typeof(tk2dSpriteCollectionData));
        Atlas3SDData = (tk2dSpriteCollectionData)Resources.Load("TextureAtlasses/CutScene/3/SD/Data/Atlas3SD", typeof(tk2dSpriteCollectionData));
        GroundFrontData = (tk2dSpriteCollectionData)Resources.Load("TextureAtlasses/CutScene/GF/Data/GroundFront", typeof(tk2dSpriteCollectionData));
		
		#region Assign fields
        // GroundFrontMaterial receives a texture only on this SD path.
        Atlas1SDMaterial.mainTexture = Atlas1SD;
        Atlas3SDMaterial.mainTexture = Atlas3SD;
        GroundFrontMaterial.mainTexture = GroundFrontSD;

        Oneleft.SetSprite(Atlas3SDData, "1-leftsd");
        Oneright.SetSprite(Atlas3SDData, "1-rightsd");
        Twoleft.SetSprite(Atlas3SDData, "2-leftsd");
        Tworight.SetSprite(Atlas3SDData, "2-rightsd");
        Threeleft.SetSprite(Atlas3SDData, "3-leftsd");
        Threeleftground.SetSprite(Atlas3SDData, "3-leftgroundsd");
        Threerightground.SetSprite(Atlas3SDData, "3-rightgroundsd");
        Onemid.SetSprite(Atlas1SDData, "1-midsd");
        Twomid.SetSprite(Atlas1SDData, "2-midsd");
        Threemid.SetSprite(Atlas1SDData, "3-midsd");
        Threeright.SetSprite(Atlas1SDData, "3-rightsd");

        cloud1.SetSprite(Atlas1SDData, "cloud1sd");
        cloud2.SetSprite(Atlas1SDData, "cloud1sd");
        cloud3.SetSprite(Atlas1SDData, "cloud3sd");
        cloud4.SetSprite(Atlas1SDData, "cloud2sd");
        cloud5.SetSprite(Atlas1SDData, "cloud4sd");
        cloud6.SetSprite(Atlas1SDData, "cloud2sd");
        cloud7.SetSprite(Atlas1SDData, "cloud5sd");
        cloud8.SetSprite(Atlas1SDData, "cloud5sd");

        planet1.SetSprite(Atlas1SDData, "planet1sd");
        planet2.SetSprite(Atlas1SDData, "planet2sd");
        planet3.SetSprite(Atlas1SDData, "planets3sd");

        plant1.SetSprite(GroundFrontData, "ground_frontsd");
        plant2.SetSprite(Atlas1SDData, "plants1sd");
        plant3.SetSprite(Atlas1SDData, "plants2sd");
        plant4.SetSprite(Atlas1SDData, "plants3sd");
        plant5.SetSprite(Atlas1SDData, "plants4sd");
        plant6.SetSprite(Atlas1SDData, "plants5sd");
		#endregion
    }
    #endregion


    /// <summary>
    /// Clears all five material textures and all five collection fields, whichever quality was
    /// loaded. The Texture2D fields and the sprites' own references are left as they are.
    /// </summary>
    public void UnloadAllFromMemory()
    {
         // The chained assignment runs right to left, and every material ends with a null
         // mainTexture.
         GroundFrontMaterial.mainTexture = Atlas3SDMaterial.mainTexture = Atlas1SDMaterial.mainTexture = Atlas3HDMaterial.mainTexture = Atlas1HDMaterial.mainTexture = null;

        Atlas1HDData = Atlas1SDData = Atlas3HDData = Atlas3SDData = GroundFrontData = null;
    }
}
