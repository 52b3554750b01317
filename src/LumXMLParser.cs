using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads the lum costumes from Resources "LumInfo": one <lum> element per costume, its title the
/// store item's title, with the attributes body, bodyshine, eyes, head, headshine, eyesglow,
/// xEye, yEye and zEye (a missing one is empty or 0). The file is read on the first lookup.
/// </summary>
public static class LumXMLParser
{
	private static List<LumXMLAttributes> _lumList;

	/// <summary>
	/// The costume with this title (case and surrounding spaces ignored); an unknown title gives
	/// the first costume, the lum every player has.
	/// </summary>
	public static LumXMLAttributes GetLum(string title)
	{
		if (_lumList == null)
		{
			LoadLums();
		}

		string key = title == null ? string.Empty : title.Trim();
		LumXMLAttributes lum = _lumList.FirstOrDefault(val => string.Equals(val.title, key, StringComparison.OrdinalIgnoreCase));
		return lum ?? _lumList[0];
	}

	private static void LoadLums()
	{
		TextAsset textAsset = Resources.Load("LumInfo") as TextAsset;
		XDocument xdoc = XDocument.Parse(textAsset.ToString());

		_lumList = new List<LumXMLAttributes>();
		foreach (XElement lum in xdoc.Descendants("lum"))
		{
			LumXMLAttributes attributes = new LumXMLAttributes();
			attributes.title = ReadString(lum, "title");
			attributes.bodySprite = ReadString(lum, "body");
			attributes.bodyShineSprite = ReadString(lum, "bodyshine");
			attributes.eyesSprite = ReadString(lum, "eyes");
			attributes.headSprite = ReadString(lum, "head");
			attributes.headShineSprite = ReadString(lum, "headshine");
			attributes.eyesGlowSprite = ReadString(lum, "eyesglow");
			attributes.xEye = ReadFloat(lum, "xEye");
			attributes.yEye = ReadFloat(lum, "yEye");
			attributes.zEye = ReadFloat(lum, "zEye");
			_lumList.Add(attributes);
		}
	}

	private static string ReadString(XElement element, string name)
	{
		XAttribute attribute = element.Attribute(name);
		return attribute == null ? string.Empty : attribute.Value.Trim();
	}

	private static float ReadFloat(XElement element, string name)
	{
		string value = ReadString(element, name);
		return value == string.Empty ? 0f : (float)Convert.ToDouble(value, CultureInfo.InvariantCulture);
	}
}
