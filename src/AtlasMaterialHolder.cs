/*
 * Holds inspector-assigned materials, HD and SD atlas textures, tk2d collection data and an empty
 * texture, with no behaviour of its own. AtlasLoadManager reuses one texture field per atlas,
 * whereas this class keeps a separate HD and SD texture for each atlas and a separate Lum
 * collection for each quality.
 */
using UnityEngine;

public class AtlasMaterialHolder : MonoBehaviour {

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
	
	// DENEME
	public Material DenemeMaterial;
	public Material DenemeMaterialNegative;
	public Material LockedMaterial;
	public Material CloneMaterial;
	// LUM COLLECTION
	public Material LumCollMat;
	public Material LumLockMat;
	
	public Texture2D Forest12HDTex;
	
	// Forest 3_4
	public Texture2D Forest34HDTex;
	// Forest 5
	public Texture2D Forest5HDTex;
	
	public Texture2D Forest12SDTex;
	
	// Forest 3_4
	public Texture2D Forest34SDTex;
	// Forest 5
	public Texture2D Forest5SDTex;
	
	// DENEME
	public Texture2D DenemeHDTex;
	public Texture2D DenemeSDTex;
	
	//LUM COLLECTION
	public Texture2D LumCollHDTex;
	public Texture2D LumCollSDTex;
	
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
	public tk2dSpriteCollectionData LumHDCollectionData;
	public tk2dSpriteCollectionData LumSDCollectionData;
	
	// DENEME
	public tk2dSpriteCollectionData DenemeData;

	public Texture2D EmptyTexture;
	
	
}
