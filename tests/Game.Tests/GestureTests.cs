/*
 * These tests check the sign recognizer against its XML templates. LoadTemplates starts the game
 * and reads the list filled by a new LoadGestures component. DrawnLike builds a stroke from a
 * template file by moving, scaling and jittering its points with a fixed seed, so every run gives
 * the same stroke. Recognize passes the stroke through Utilities.ProtractorProcess and
 * GestureRecognizer.ProtractorRecognize against a given set of templates.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class GestureTests
{
	static List<Gesture> LoadTemplates()
	{
		// The game is started before the loader is created.
		Play.NewStart();
		return new GameObject("LoadGestures").AddComponent<LoadGestures>().allGestureList;
	}

	// The template's points as a player would draw them: moved, scaled and a little uneven.
	static List<Vector2> DrawnLike(string template, float scale, Vector2 offset)
	{
		string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "GestureXMLs", template + ".xml");
		// Seed 7 makes the jitter the same on every run, so scores do not change between runs.
		System.Random wobble = new System.Random(7);
		return XDocument.Load(file).Descendants("point")
			.Select(p => new Vector2(float.Parse(p.Attribute("x").Value, CultureInfo.InvariantCulture), float.Parse(p.Attribute("y").Value, CultureInfo.InvariantCulture)))
			.Select(p => offset + p * scale + new Vector2((float)wobble.NextDouble() - 0.5f, (float)wobble.NextDouble() - 0.5f) * scale)
			.ToList();
	}

	static Result Recognize(List<Vector2> stroke, List<Gesture> templates)
	{
		Gesture drawn = new Gesture(stroke);
		// The first two raw points are passed along with the processed stroke.
		return GestureRecognizer.ProtractorRecognize(Utilities.ProtractorProcess(drawn), drawn.points[0], drawn.points[1], templates);
	}

	[Fact]
	public void TemplatesLoadOnePerFileWithTheTypeOfItsName()
	{
		List<Gesture> templates = LoadTemplates();
		string[] files = Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Resources", "GestureXMLs"));
		// Templates and files in GestureXMLs have to be equal in number.
		Assert.Equal(files.Length, templates.Count);
		Assert.Contains(templates, g => g.type == GestureTypeEnum.c1);
		Assert.Contains(templates, g => g.type == GestureTypeEnum.w10);
		Assert.Contains(templates, g => g.type == GestureTypeEnum.tutorial);
		// Files whose names start with "none" load as the none type; every other file loads as a
		// real sign.
		Assert.Equal(files.Count(f => !Path.GetFileName(f).StartsWith("none")), templates.Count(g => g.type != GestureTypeEnum.none));
	}

	[Fact]
	public void AStrokeDrawnLikeATemplateIsRecognisedAsItsSignAboveTheThreshold()
	{
		List<Gesture> templates = LoadTemplates();
		// The threshold is the comparer component's protractorTreshold field.
		float threshold = new GameObject("Comparer").AddComponent<GestureComparer>().protractorTreshold;
		Result result = Recognize(DrawnLike("m4", 0.03f, new Vector2(-2f, 1.5f)), templates);
		Assert.Equal(GestureTypeEnum.m4, result.Type);
		Assert.True(result.Score > threshold, "score " + result.Score);
	}

	[Fact]
	public void AStrokeLikeAnotherTemplateIsNotTakenForTheTarget()
	{
		List<Gesture> templates = LoadTemplates();
		List<Vector2> stroke = DrawnLike("w2", 0.05f, new Vector2(3f, 0f));
		// Against all templates, a stroke like w2 must not come out as c3.
		Assert.NotEqual(GestureTypeEnum.c3, Recognize(stroke, templates).Type);
		// Against c3 alone its score has to stay at or below 1.8.
		Assert.True(Recognize(stroke, templates.Where(g => g.type == GestureTypeEnum.c3).ToList()).Score <= 1.8f);
	}
}
