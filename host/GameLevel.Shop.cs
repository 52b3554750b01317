using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class GameLevel
{
	// Away from the map: the shop's list carrier at y 0 (its scrolling measures from there), the encyclopedia's container at its scene's x 0.
	const float ShopX = -1000f, SpeciesX = -2000f;

	// The shop and the species encyclopedia, with their screens' UI; the templates the scripts copy are left active under the inactive "ShopPrefabs".
	static void BuildShopAndSpecies()
	{
		Obj("ShopPrefabs").SetActive(false);
		BuildShopList();
		BuildStorePopUp();
		BuildSpecies();
		// The screens' buttons seen by the UI camera, sliding in: the shop's down the left column between the star counter and the back button.
		Obj("ShopUI", typeof(ShopUIScript)).transform.position = new Vector3(0f, 100f, 0f);
		string[] tabs = { "GetMoreButton", "PowerUpsButton", "UpgradesButton", "CustomizationButton", "CompanionButton", "ColorButton" };
		string[] labels = { "more stars", "power ups", "upgrades", "costumes", "companions", "colours" };
		for (int i = 0; i < tabs.Length; i++)
		{
			ShopButton("ShopUI/" + tabs[i], labels[i], -5.6f, 3.3f - 1.15f * i, 1.9f, i == 0 ? 0.8f : 1f, new Vector3(-3f, 0f, 0f));
		}
		Obj("SpeciesUI", typeof(SpeciesUIScript)).transform.position = new Vector3(0f, 100f, 0f);
		ShopButton("SpeciesUI/ShareSpeciesOnFB", "", 4.6f, -4.1f, 1.1f, 1.1f, new Vector3(0f, -2f, 0f));
		ShopButton("SpeciesUI/ShareSpeciesOnTwitter", "", 5.9f, -4.1f, 1.1f, 1.1f, new Vector3(0f, -2f, 0f));
	}

	// The object at a path, at a local place (the objects on its way at their parents' origin).
	static GameObject ShopAt(string path, float x, float y, float z, params System.Type[] components)
	{
		for (int i = path.IndexOf('/'); i > 0; i = path.IndexOf('/', i + 1))
		{
			if (_root.transform.Find(path.Substring(0, i)) == null)
			{
				Obj(path.Substring(0, i)).transform.localPosition = Vector3.zero;
			}
		}
		GameObject go = Obj(path, components);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	// A tk2d sprite at a local place, showing the sprite named at the mesh size given.
	static tk2dSprite ShopSprite(string path, string sprite, float x, float y, float z, float w = 1f, float h = 1f)
	{
		tk2dSprite s = ShopAt(path, x, y, z, typeof(tk2dSprite)).GetComponent<tk2dSprite>();
		s.SetSprite(sprite);
		s.scale = new Vector3(w, h, 1f);
		return s;
	}

	static tk2dTextMesh ShopText(string path, string text, float x, float y, float z, float size)
	{
		tk2dTextMesh t = ShopAt(path, x, y, z, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
		t.text = text;
		t.scale = new Vector3(size, size, 1f);
		t.Commit();
		return t;
	}

	static BoxCollider ShopBox(string path, float w, float h)
	{
		BoxCollider box = Obj(path, typeof(BoxCollider)).GetComponent<BoxCollider>();
		box.size = new Vector3(w, h, 0.2f);
		return box;
	}

	// A UI button named after its element, hidden until its screen shows it: its art, a label and a collider.
	static void ShopButton(string path, string label, float x, float y, float w, float h, Vector3 offset)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		ShopSprite(path, name, x, y, 0f, w, h);
		ShopBox(path, w, h);
		ShopText(path + "/label", label, 0f, 0f, -0.1f, 0.25f);
		UIButton button = Obj(path, typeof(UIButton)).GetComponent<UIButton>();
		button.destinationOffset = offset;
		button.gameObject.SetActive(false);
	}

	static void ShopClips(string path, params string[] clips)
	{
		Animation anim = Obj(path, typeof(Animation)).GetComponent<Animation>();
		foreach (string clip in clips)
		{
			anim.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
		}
		anim.wrapMode = WrapMode.Loop;
	}

	static void BuildShopList()
	{
		// The shop camera: the list's top edge, half a row above the first row, meets the top of its view.
		Camera cam = Obj("ShopSceneMainCamera").GetComponent<Camera>();
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(ShopX, -0.94f, -10f);
		StoreScript store = Obj("StoreScript").GetComponent<StoreScript>();
		StoreMovementScript movement = Obj("StoreMovementScript").GetComponent<StoreMovementScript>();
		store.transform.position = movement.transform.position = new Vector3(ShopX, 0f, 0f);
		// The stars shown in the shop: the shared star counter's text.
		Object.DestroyImmediate(store.starCountText.gameObject);
		store.starCountText = Obj("SharedUI/StarCounter", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
		// The section tabs' column on the left of the view, where a press doesn't drag the list.
		movement.tabConrainter.transform.parent = cam.transform;
		movement.tabConrainter.transform.localPosition = new Vector3(-5.6f, 0f, 10f);
		ShopBox("ShopSceneMainCamera/tabConrainter", 2.2f, 10f);

		// The row template at the first row's place: icon bubble and level pips, name and description with shadows, pay button, pickup count.
		GameObject row = store.storeItemPrefab;
		row.transform.parent = movement.transform;
		row.transform.localPosition = new Vector3(1f, 3.46f, 0f);
		row.AddComponent<StoreItem>().titleDescriptionInterval = 0.4f;
		row.SetActive(false);
		const string r = "StoreMovementScript/storeItemPrefab/";
		ShopSprite(r + "icon_cover", "upgrade_bubble", -3.4f, 0f, -0.1f, 0.9f, 0.9f);
		ShopSprite(r + "icon_cover/icon", "pack_lum_icon", 0f, 0f, -0.1f, 0.6f, 0.6f);
		for (int i = 1; i <= 3; i++)
		{
			ShopSprite(r + "icon_cover/lvl" + i, "upgrade_level", 0.25f * i - 0.5f, -0.55f, -0.1f, 0.2f, 0.2f);
		}
		ShopAt(r + "itemDetails", -0.6f, 0f, 0f);
		foreach (string part in new[] { "desc", "name" })
		{
			float size = part == "name" ? 0.3f : 0.18f;
			ShopText(r + "itemDetails/" + part, "", 0f, part == "name" ? 0.2f : -0.2f, 0f, size);
			ShopText(r + "itemDetails/" + part + "/shadow", "", 0.02f, -0.02f, 0.01f, size).color = Color.black;
		}
		ShopAt(r + "ButtonPay", 4.6f, 0f, -0.1f);
		ShopAt(r + "ButtonPay/button", 0f, 0f, 0f, typeof(tk2dSlicedSprite)).GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(170f, 70f);
		ShopBox(r + "ButtonPay/button", 1.7f, 0.7f);
		ShopText(r + "ButtonPay/button/price", "", -0.2f, 0f, -0.1f, 0.25f);
		ShopSprite(r + "ButtonPay/button/star", "star", 0.5f, 0f, -0.1f, 0.35f, 0.35f);
		ShopText(r + "ButtonPay/button/Select", "select", 0f, 0f, -0.1f, 0.25f);
		ShopSprite(r + "itemlevel", "item_count", -3f, -0.35f, -0.2f, 0.35f, 0.35f);
		ShopText(r + "itemlevel/count", "", 0f, 0f, -0.1f, 0.2f);

		// The previews a row copies to its icon's place: the lum in a costume, the companions, a colour, the skip icon.
		foreach (GameObject template in new[] { store.LumPrefab, store.CompanionPrefab, store.ColorPrefab, store.SkipObjectivePrefab })
		{
			template.transform.parent = Obj("ShopPrefabs").transform;
			template.transform.localPosition = new Vector3(-3.4f, -0.2f, -0.2f);
		}
		const string p = "ShopPrefabs/";
		foreach (string part in new[] { "body", "head" })
		{
			string carrier = p + "LumPrefab/mon_lum_" + part + "_carrier/mon_lum_" + part;
			ShopSprite(carrier, "l_" + part + "_lum", 0f, part == "body" ? 0.25f : 0.6f, -0.1f, 0.6f, 0.5f);
			ShopSprite(carrier + "_shine", "l_" + part + "shine_lum", 0f, part == "body" ? 0.25f : 0.6f, -0.12f, 0.6f, 0.5f);
		}
		ShopSprite(p + "LumPrefab/mon_lum_eyes_carrier/mon_lum_eyes", "l_eyes_lum", 0f, 0.6f, -0.2f, 0.4f, 0.2f);
		ShopClips(p + "LumPrefab", "walk");
		foreach (string name in new[] { "LumPrefab", "CompanionPrefab", "ColorPrefab" })
		{
			ShopSprite(p + name + "/SelectedTag", "selected_tag", 0.5f, 0.8f, -0.3f, 0.5f, 0.3f);
		}
		foreach (string name in new[] { "faerie", "reaper", "starhunter" })
		{
			ShopSprite(p + "CompanionPrefab/" + name, "c_" + name, 0f, 0.4f, -0.1f, 0.8f, 0.8f);
		}
		ShopSprite(p + "ColorPrefab/icon_cover", "color_bubble", 0f, 0.2f, -0.1f, 0.9f, 0.9f);
		ShopSprite(p + "ColorPrefab/icon_cover/lum", "color_lum", 0f, 0f, -0.1f, 0.6f, 0.6f);
		ShopSprite(p + "ColorPrefab/icon_cover/shine", "color_shine", 0f, 0f, -0.2f, 0.6f, 0.6f);
		ShopSprite(p + "SkipObjectivePrefab/icon_cover", "skip_bubble", 0f, 0.2f, -0.1f, 0.9f, 0.9f);
		ShopSprite(p + "SkipObjectivePrefab/icon_cover/icon", "skip_icon", 0f, 0f, -0.1f, 0.6f, 0.6f);
	}

	static void BuildStorePopUp()
	{
		// "Get more stars" over the shop's view: the packs' script before the pop-up's that reads them, a back plane, a row per pack in StoreKitItems' order.
		GameObject popUp = Obj("StorePopUpScript");
		Object.DestroyImmediate(popUp.GetComponent<StorePopUpScript>());
		Obj("StorePopUpScript", typeof(StoreKitItemsScript), typeof(StorePopUpScript));
		ShopSprite("StorePopUpScript", "popup_border", 0f, 0f, 0f, 9.4f, 8.4f);
		ShopBox("StorePopUpScript", 9.4f, 8.4f);
		popUp.transform.position = new Vector3(ShopX, -0.94f, -2f);
		ShopAt("StorePopUpScript/BackPlane", 0f, 0f, 0.1f, typeof(tk2dSlicedSprite)).GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(900f, 800f);
		string[] free = { "video", "facebook", "twitter" };
		for (int k = 1; k <= 7; k++)
		{
			string path = "StorePopUpScript/Separator" + k;
			ShopSprite(path, "separator", 0f, 2.85f - 0.95f * (k - 1), -0.1f, 8f, 0.85f).tag = k <= 4 ? "PriceSeparator" : "SocialSeparator";
			ShopBox(path, 8f, 0.85f);
			ShopSprite(path + "/star", "star", -3.4f, 0f, -0.1f, 0.5f, 0.5f);
			ShopText(path + "/star/amount", "", 1f, 0f, 0f, 0.3f);
			ShopText(path + "/star/" + (k <= 4 ? "price" : "share"), k <= 4 ? "" : "free", 5.6f, 0f, 0f, 0.3f);
			if (k > 4)
			{
				ShopSprite(path + "/star/logo", "logo_" + free[k - 5], 6.8f, 0f, 0f, 0.5f, 0.5f);
			}
		}
	}

	static void BuildSpecies()
	{
		// The encyclopedia: its camera, the family's title, the container of the shelves side by side (Crawlers, Hollows, Furies, Lums).
		GameObject scene = Obj("SpeciesScenePrefab");
		scene.transform.position = new Vector3(SpeciesX, 0f, 0f);
		Camera cam = Obj("SpeciesSceneMainCamera").GetComponent<Camera>();
		cam.tag = "MainCamera";
		cam.transform.parent = scene.transform;
		cam.transform.localPosition = new Vector3(0f, 0f, -10f);
		SpeciesContainerScript container = Obj("SpeciesContainerScript").GetComponent<SpeciesContainerScript>();
		container.transform.parent = scene.transform;
		container.transform.localPosition = Vector3.zero;
		container.infoText.transform.parent = scene.transform;
		ShopText("SpeciesScenePrefab/infoText", "", 0f, 4.1f, -1f, 0.5f);
		container.ShelfObjectScale = 0.5f;
		container.objectDistanceFromEdge = 0.4f;
		container.distanceBetweenShelves = 16f;
		container.MinSpeed = 0.5f;
		container.SpeedCoeff = 0.6f;
		container.swipeAcc = 0.15f;
		container.maxDistanceFromBounds = 1f;
		container.ShelfScriptList = new List<ShelfScript>();
		Object.DestroyImmediate(container.activeGameObject);

		// The shelf sign template: the monster stands on it, its name tag below, its collider around the monster.
		const string p = "ShopPrefabs/";
		Obj(p + "ShelfObject", typeof(ShelfObjectScript));
		ShopBox(p + "ShelfObject", 2.4f, 2.6f).center = new Vector3(0f, 1.3f, 0f);
		ShopSprite(p + "ShelfObject/ObjectNameTag", "name_tag", 0f, -0.3f, -0.1f, 1.6f, 0.35f);
		ShopText(p + "ShelfObject/ObjectNameTag/name", "", 0f, 0f, -0.1f, 0.2f);
		ShopAt(p + "ShelfObject/ColliderParent", 0f, 0f, 0f);

		// Each shelf: its floors holding its species in order, boss last (a display model each), or the costumes.
		string[] shelves = { "CrawlerShelf", "MaskedShelf", "WingedShelf", "LumShelf" };
		string[] families = { "c", "m", "w" };
		int[] counts = { 14, 12, 12 };
		for (int s = 0; s < shelves.Length; s++)
		{
			string path = "SpeciesScenePrefab/SpeciesContainerScript/" + shelves[s];
			bool isLum = s == 3;
			ShelfScript shelf = (ShelfScript)ShopAt(path, -16f * s, 0f, 0f, isLum ? typeof(LumShelfScript) : typeof(MonShelfScript)).GetComponent(typeof(ShelfScript));
			shelf.ShelfObjectPrefab = Obj(p + "ShelfObject");
			shelf.yDistanceFromGround = 0.3f;
			List<string> models = isLum ? new List<string>() : Enumerable.Range(1, counts[s]).Select(i => "mon_" + families[s] + i).Concat(new[] { "_mon_" + families[s] + "boss" }).ToList();
			shelf.MonPrefabList = isLum ? new List<GameObject> { Obj(p + "LumPrefab") } : models.Select(m => Obj(p + "Species/" + m)).ToList();
			if (!isLum)
			{
				shelf.family = (EnemyFamilyEnum)(s + 1);
			}
			foreach (string model in models)
			{
				ShopClips(p + "Species/" + model, model.StartsWith("_") ? "boss_walk" : "walk");
				ShopSprite(p + "Species/" + model + "/" + model + "_body_carrier/" + model + "_body", model.TrimStart('_') + "_body", 0f, 0.9f, 0f, 1.6f, 1.6f);
			}
			int floors = isLum ? 2 : 3, objects = isLum ? 4 : models.Count;
			for (int f = 0; f < floors; f++)
			{
				shelf._objectPerShelfFloorList[f] = objects / floors + (f < objects % floors ? 1 : 0);
				string floor = path + "/Floor" + (f + 1);
				ShopAt(floor, 0f, 2f - 2.6f * f, 0f, isLum ? typeof(LumShelfFloorScript) : typeof(MonShelfFloorScript));
				ShopSprite(floor + "/ShelfMid", "shelf_mid", 0f, -0.25f, 0.1f, 12f, 0.25f);
			}
			container.ShelfScriptList.Add(shelf);
		}
	}
}
