using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the game level (3 for HD, 4 for SD) as its scene holds it: the managers, each on an object named as
/// Accessor finds it, the cameras, the map's named points and the UI of each screen, with the children and
/// inspector fields the scripts look up.
/// </summary>
public static partial class GameLevel
{
	static GameObject _root;

	public static void Build()
	{
		_root = new GameObject("GameLevel");
		_root.SetActive(false);
		BuildCore();
		BuildWorld();
		BuildPlay();
		BuildShopAndSpecies();
		BuildUI();
		_root.SetActive(true);
	}

	// An object at a path of names under the level's root ("A/B/C"), made as needed, with the components given.
	public static GameObject Obj(string path, params Type[] components)
	{
		Transform current = _root.transform;
		foreach (string part in path.Split('/'))
		{
			Transform next = current.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				next.SetParent(current, false);
			}
			current = next;
		}
		foreach (Type type in components.Where(t => current.GetComponent(t) == null))
		{
			current.gameObject.AddComponent(type);
		}
		return current.gameObject;
	}

	public static T Add<T>(string path) where T : Component
	{
		return Levels.Fill(Obj(path, typeof(T)).GetComponent<T>());
	}
}
