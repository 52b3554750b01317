// Stand-in for the rest of the engine API the game touches: TextMesh, GUI calls that draw nothing (a slider keeps its value), QualitySettings and RenderSettings as state, TouchScreenKeyboard, attributes.
using System;

namespace UnityEngine
{
	public partial class TextMesh : Component
	{
		public string text = "";
	}

	public static partial class GUI
	{
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
		}
	}

	public static partial class GUILayout
	{
		public static string TextArea(string text)
		{
			return text;
		}

		public static void Space(float pixels)
		{
		}
	}

	public static partial class QualitySettings
	{
		static readonly string[] _names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int _level = 2;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			_level = Mathf.Clamp(index, 0, _names.Length - 1);
		}

		public static int GetQualityLevel()
		{
			return _level;
		}
	}

	public static partial class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	// No keyboard is ever shown.
	public sealed partial class TouchScreenKeyboard
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
			RequiredType = requiredComponent;
		}

		public Type RequiredType { get; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
