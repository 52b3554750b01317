/*
 * Swaps the map, Lum and Darkling sprite atlases between HD and SD variants according to the saved
 * "Quality" preference. The object survives scene loads. When scene 2 or 5 loads, it pulls the
 * atlas textures and tk2d collection data from Resources, binds each collection's first texture
 * and material slot, and then starts the splash screen's game-scene coroutine. When scene 3 or 4
 * loads, it pushes the textures held in its fields onto the inspector-assigned materials, so those
 * scenes rely on an earlier load having filled the texture fields.
 */
using UnityEngine;

public class AtlasLoadManager : MonoBehaviour
{
	
	// Forest 1_2
	public Material Forest12HDMaterial;
	public Material Forest12HDWhiteMaterial;
	public Material Forest34HDMaterial;
	public Material Forest5HDMaterial;
	public Material Forest5HDTransMaterial;

	public Material Forest12SDMaterial;
	public Material Forest12SDWhiteMaterial;
	public Material Forest34SDMaterial;
	public Material Forest5SDMaterial;
	public Material Forest5SDTransMaterial;


	public Texture2D Forest12Tex;
	// Forest 3_4
	public Texture2D Forest34Tex;
	// Forest 5
	public Texture2D Forest5Tex;
	// DENEME
	public Material DenemeMaterial;
	public Material DenemeMaterialNegative;
	public Material LockedMaterial;
	public Material CloneMaterial;
	public Texture2D DenemeTex;
	// LUM COLLECTION
	public Material LumCollMat;
	public Material LumLockMat;
	public Texture2D LumCollTex;
	
	
	// Collection Datalar
	
	// Forest 5
	public tk2dSpriteCollectionData Forest5HD;
	public tk2dSpriteCollectionData Forest5SD;
	// Forest 3_4
	public tk2dSpriteCollectionData Forest34HD;
	public tk2dSpriteCollectionData Forest34SD;
	// Forest 1_2
	public tk2dSpriteCollectionData Forest12HD;
	public tk2dSpriteCollectionData Forest12SD;
	// LUM COLLECTION
	public tk2dSpriteCollectionData LumCollectionData;
	// DENEME
	public tk2dSpriteCollectionData DenemeData;
	
	public SplashScreenScript splashScreenScript;
	
	/// <summary>
	/// A value of 1 selects the HD paths and materials. Any other value selects SD, including the 0
	/// that PlayerPrefs returns when no "Quality" key exists. It is read only in Awake, so a later
	/// change to the preference is not picked up by this instance.
	/// </summary>
	private int isHighQuality;
	
	
	
	
	void Awake()
	{
		isHighQuality = PlayerPrefs.GetInt("Quality");
		
		// Keeps this manager alive across scene loads, so the textures and collection data loaded
		// in one scene are still held when OnLevelWasLoaded runs for later scenes.
		DontDestroyOnLoad(gameObject);
		

	}
	
	void Start ()
	{
	}
	
	
	/// <summary>
	/// Dispatches on build index: 2 and 5 load and bind the atlases, 3 and 4 bind textures to
	/// materials, and any other index does nothing.
	/// </summary>
	void OnLevelWasLoaded(int iLevel)
	{	
		if (iLevel == 2 || iLevel == 5)
		{
			LoadAppropriateTextures();
		}
		if (iLevel == 3 || iLevel == 4)
		{
			SetTexturesToMaterials();
		}
	}
	
	/// <summary>
	/// Each branch loads five textures and five collection data assets, then writes a texture and a
	/// material into slot 0 of each collection. Only the HD or the SD set of forest collection
	/// fields is refreshed; the other set keeps whatever it already held. If a Resources.Load finds
	/// nothing, the as cast yields null and the slot assignment throws before the game scene
	/// coroutine is started.
	/// </summary>
	void LoadAppropriateTextures()
	{
		// Menude burdan Texture'lari ayiriyoruz.
		if(isHighQuality == 1)
		{
			Forest12Tex = Resources.Load ("TextureAtlasses/Maps/1_2/HD/atlas0", typeof(Texture2D)) as Texture2D;
			Forest34Tex = Resources.Load ("TextureAtlasses/Maps/3_4/HD/atlas0", typeof(Texture2D)) as Texture2D;
			Forest5Tex = Resources.Load ("TextureAtlasses/Maps/5/HD/atlas0", typeof(Texture2D)) as Texture2D;
			
			DenemeTex = Resources.Load ("TextureAtlasses/Darklings/HD/denemeTexture", typeof(Texture2D)) as Texture2D;
			
			LumCollTex = Resources.Load ("TextureAtlasses/Lum/HD/atlas0", typeof(Texture2D)) as Texture2D;
			
			Forest12HD = Resources.Load("TextureAtlasses/Maps/1_2/HD/Data/Forest12", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			// Forest34 Collection Data
			Forest34HD = Resources.Load("TextureAtlasses/Maps/3_4/HD/Data/Forest34", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			// Forest5 Collection Data
			Forest5HD = Resources.Load("TextureAtlasses/Maps/5/HD/Data/Forest5", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			
			Forest12HD.textures[0] = Forest12Tex;
			Forest12HD.materials[0] = Forest12HDMaterial;
			
			Forest34HD.textures[0] = Forest34Tex;
			Forest34HD.materials[0] = Forest34HDMaterial;
			
			Forest5HD.textures[0] = Forest5Tex;
			Forest5HD.materials[0] = Forest5HDMaterial;
			
			LumCollectionData = Resources.Load("TextureAtlasses/Lum/Data/LumCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			
			DenemeData = Resources.Load("TextureAtlasses/Darklings/Data/HD/Deneme", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			
			LumCollectionData.textures[0] = LumCollTex;
			LumCollectionData.materials[0] = LumCollMat;
			DenemeData.textures[0] = DenemeTex;
			DenemeData.materials[0] = DenemeMaterial;
			
		}
		else
		{
			Forest12Tex = Resources.Load ("TextureAtlasses/Maps/1_2/SD/atlas0", typeof(Texture2D)) as Texture2D;
			Forest34Tex = Resources.Load ("TextureAtlasses/Maps/3_4/SD/atlas0", typeof(Texture2D)) as Texture2D;
			Forest5Tex = Resources.Load ("TextureAtlasses/Maps/5/SD/atlas0", typeof(Texture2D)) as Texture2D;
			
			DenemeTex = Resources.Load ("TextureAtlasses/Darklings/SD/denemeTextureMM", typeof(Texture2D)) as Texture2D;
			LumCollTex = Resources.Load ("TextureAtlasses/Lum/SD/atlas0_sd", typeof(Texture2D)) as Texture2D;

			// Forest12 Collection Data
			Forest12SD = Resources.Load("TextureAtlasses/Maps/1_2/SD/Data/Forest12SD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			// Forest34 Collection Data
			Forest34SD = Resources.Load("TextureAtlasses/Maps/3_4/SD/Data/Forest34SD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			// Forest5 Collection Data
			Forest5SD = Resources.Load("TextureAtlasses/Maps/5/SD/Data/Forest5SD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			
			LumCollectionData = Resources.Load("TextureAtlasses/Lum/Data SD/LumCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			
			DenemeData = Resources.Load("TextureAtlasses/Darklings/Data/SD/Deneme", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			
			Forest12SD.textures[0] = Forest12Tex;
			Forest12SD.materials[0] = Forest12SDMaterial;
			
			Forest34SD.textures[0] = Forest34Tex;
			Forest34SD.materials[0] = Forest34SDMaterial;
			
			Forest5SD.textures[0] = Forest5Tex;
			Forest5SD.materials[0] = Forest5SDMaterial;
			
			// The Lum and Deneme collections get LumCollMat and DenemeMaterial in both branches;
			// only the texture differs between HD and SD.
			LumCollectionData.textures[0] = LumCollTex;
			LumCollectionData.materials[0] = LumCollMat;
			
			DenemeData.textures[0] = DenemeTex;
			DenemeData.materials[0] = DenemeMaterial;
			
		}
		// The enumerator from splashScreenScript runs on this object, which scene loads do not
		// destroy, and it starts only after every collection has been bound.
		StartCoroutine(splashScreenScript.LoadGameScene());
		
	}
	
	
	/// <summary>
	/// Materials are reference types, so setting mainTexture here changes the Material objects
	/// themselves, and everything using them sees the new atlas. Both branches bind the Deneme and
	/// Lum materials the same way; only the forest materials differ.
	/// </summary>
	void SetTexturesToMaterials ()
	{
		Texture tempTexture;
		if(isHighQuality == 1)
		{
			Forest12HDMaterial.mainTexture = Forest12Tex;
			Forest12HDWhiteMaterial.mainTexture = Forest12Tex;
			Forest34HDMaterial.mainTexture = Forest34Tex;
			Forest5HDMaterial.mainTexture = Forest5Tex;
			Forest5HDTransMaterial.mainTexture = Forest5Tex;
			
			// tempMat is another reference to DenemeMaterial, so setting its mainTexture changes
			// DenemeMaterial itself. Four materials end up sharing DenemeTex, and the same alias
			// pattern below gives both LumCollMat and LumLockMat the texture LumCollTex.
			Material tempMat = DenemeMaterial;
			tempTexture = DenemeTex;
			CloneMaterial.mainTexture = tempTexture;
			LockedMaterial.mainTexture = tempTexture; 
			DenemeMaterialNegative.mainTexture = tempTexture;
			tempMat.mainTexture = tempTexture; 
			
			tempMat = LumCollMat;
			tempTexture = LumCollTex;
			LumLockMat.mainTexture = tempTexture;
			tempMat.mainTexture = tempTexture;
		}
		else
		{
			Forest12SDMaterial.mainTexture = Forest12Tex;
			Forest12SDWhiteMaterial.mainTexture = Forest12Tex;
			Forest34SDMaterial.mainTexture = Forest34Tex;
			Forest5SDMaterial.mainTexture = Forest5Tex;
			Forest5SDTransMaterial.mainTexture = Forest5Tex;
			
			Material tempMat = DenemeMaterial;
			tempTexture = DenemeTex;
			CloneMaterial.mainTexture = tempTexture;
			LockedMaterial.mainTexture = tempTexture; 
			DenemeMaterialNegative.mainTexture = tempTexture;
			tempMat.mainTexture = tempTexture; 
			
			tempMat = LumCollMat;
			tempTexture = LumCollTex;
			LumLockMat.mainTexture = tempTexture;
			tempMat.mainTexture = tempTexture;
		}
	}
	
	
}
