// Stand-in for Prime31's small shared helpers: P31Error, the Json switch and Utils.logObject, which prints an object (dictionaries and lists in full) to the log.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
	}

	public static class Json
	{
		public static bool useSimpleJson;
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(P31.ObjectText.Of(obj));
		}
	}
}

namespace P31
{
	internal static class ObjectText
	{
		internal static string Of(object obj)
		{
			StringBuilder text = new StringBuilder();
			Write(text, obj, "");
			return text.ToString();
		}

		static void Write(StringBuilder text, object obj, string indent)
		{
			if (obj is IDictionary dict)
			{
				text.Append("{\n");
				foreach (DictionaryEntry entry in dict)
				{
					text.Append(indent).Append('\t').Append(entry.Key).Append(": ");
					Write(text, entry.Value, indent + "\t");
					text.Append('\n');
				}
				text.Append(indent).Append('}');
			}
			else if (obj is IList list)
			{
				text.Append("[\n");
				foreach (object item in list)
				{
					text.Append(indent).Append('\t');
					Write(text, item, indent + "\t");
					text.Append('\n');
				}
				text.Append(indent).Append(']');
			}
			else
			{
				text.Append(obj == null ? "null" : obj.ToString());
			}
		}
	}
}
