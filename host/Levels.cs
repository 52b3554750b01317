using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each level's objects as the level's scene holds them, in the fewest lines: an object per script the
/// path uses, named as the code looks it up, with the inspector fields the path reads set. Fields of engine and
/// plug-in types left empty get an object of their own, as the scene's art would give them.
/// </summary>
public static class Levels
{
	public static readonly string[] Names = { "PreLoad", "CutScene", "Main", "GameHD", "GameSD", "MainWide" };

	public static void Install()
	{
		Engine.LevelNames = Names;
		Engine.LevelBuilder = Build;
	}

	public static void Build(int level)
	{
		switch (level)
		{
			case 0:
				BuildLogo();
				break;
			case 1:
				BuildCutScene();
				break;
			case 2:
			case 5:
				BuildLoading();
				break;
			case 3:
			case 4:
				GameLevel.Build();
				break;
		}
	}

	static void BuildLogo()
	{
		GameObject root = Inactive("PreLoadGame");
		root.AddComponent<QualitySettingsScript>();
		PreLoadGame preLoad = root.AddComponent<PreLoadGame>();
		preLoad.Glow = Child(root, "Glow");
		preLoad.Glow.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));
		Fill(preLoad);
		root.SetActive(true);
	}

	static void BuildCutScene()
	{
		GameObject root = Inactive("CutScene");
		CutSceneFader fader = Child(root, "Fader").AddComponent<CutSceneFader>();
		fader.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		fader.renderer.enabled = false;
		fader.loadManager = Fill(Child(root, "LoadManager").AddComponent<CutSceneLoadManager>());
		AutoPlaySequence player = root.AddComponent<AutoPlaySequence>();
		player.CsFader = fader;
		player.BossParticles = Child(root, "BossParticles").AddComponent<BossPlayParticles>();
		Child(player.BossParticles.gameObject, "Sparks").AddComponent<ParticleSystem>();
		Fill(player);
		player.sequence.Duration = 20f;
		player.TapToSkipTMesh.renderer.enabled = false;
		root.SetActive(true);
	}

	static void BuildLoading()
	{
		GameObject root = Inactive("Loading");
		AtlasLoadManager atlases = Fill(root.AddComponent<AtlasLoadManager>());
		atlases.splashScreenScript = Fill(Child(root, "SplashScreen").AddComponent<SplashScreenScript>());
		root.SetActive(true);
	}

	static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// Gives each empty public list an empty list, as Unity does, and each empty public field of an engine or plug-in
	// type an object: a child holding the component, or a new material.
	public static T Fill<T>(T script) where T : Component
	{
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			if (field.GetValue(script) == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				field.SetValue(script, Activator.CreateInstance(type));
			}
			if (field.GetValue(script) != null || type.Assembly != typeof(Engine).Assembly)
			{
				continue;
			}
			if (type == typeof(Material))
			{
				field.SetValue(script, new Material(Shader.Find("Unlit/Transparent Colored")) { name = field.Name });
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject holder = Child(script.gameObject, field.Name);
				field.SetValue(script, typeof(Transform) == type ? holder.transform : holder.AddComponent(type));
			}
			else if (type == typeof(GameObject))
			{
				field.SetValue(script, Child(script.gameObject, field.Name));
			}
		}
		return script;
	}
}
