/*
 * Sizes, fills and animates a tk2d speech bubble. Awake loads death quotes from an XML resource
 * and six localized tutorial lines. SetBubbleColorSizeText picks the text by source, measures it
 * at full scale to get the bubble's final size, then leaves sprite and text collapsed and hidden.
 * ScaleBubbleAndText must run afterwards: it shows both renderers and grows them from the
 * collapsed size to the measured one, using the sizes stored by the first call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;

public class BubbleSpriteAndTextScript : MonoBehaviour
{
	public string CurBubbleText { get { return BubbleText.text; } }

	public Vector2 TextPadding;
	public float BubbleScaleTime;

	public tk2dSlicedSprite BubbleSprite;
	public tk2dTextMesh BubbleText;
	private XDocument _doc;
	private List<DeathQuote> _deathQuotes;
	private List<string> _tutorialQuotes;

	public Vector2 MinBubbleDimensions = new Vector2(600, 120);

	private Vector2 _lastDimension;
	private Vector2 _startDimension;
	private Vector3 _lastTextScale;
	public Bounds BubbleLastBounds;

	private void Awake()
	{
		BubbleSprite = GetComponent<tk2dSlicedSprite>();
		BubbleText = transform.FindChild("Text").GetComponent<tk2dTextMesh>();
		_deathQuotes = new List<DeathQuote>();
		_tutorialQuotes = new List<string>();
		var textAsset = Resources.Load("DeathQuotes") as TextAsset;
		_doc = XDocument.Parse(textAsset.ToString());

		LoadDeathQuotesFromXml();
		LoadTutorialQuotesFromXml();

		// The scene's text scale is kept as the full size that every bubble is measured at and
		// grown to.
		_lastTextScale = BubbleText.scale;
	}

	private void LoadDeathQuotesFromXml()
	{
		var deathQuotesAmount = _doc.Descendants("deathquotes").Descendants("deathquote");

		foreach (var item in deathQuotesAmount)
		{
			// Each deathquote element needs an id attribute that fits a 16-bit integer; its inner
			// text becomes the quote.
			_deathQuotes.Add(new DeathQuote(Convert.ToInt16(item.Attribute("id").Value), item.Value));
		}
	}

	private void LoadTutorialQuotesFromXml()
	{
		// Keys TUTORIAL_1 to TUTORIAL_6 land at indices 0 to 5, so quote id 0 means TUTORIAL_1.
		for (int i = 1; i < 7; i++)
		{
			_tutorialQuotes.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("TUTORIAL_" + i));
			Debug.Log(_tutorialQuotes[i - 1]);
		}
	}

	public void SetBubbleTailColor(tk2dSprite sprite, Color color)
	{
		sprite.color = color;
	}

	public void SetBubbleColorSizeText(ISpeaker speaker,Color bubbleColor, Color textColor, BubbleSource source, string text = null, int quoteId = -1)
	{
		BubbleSprite.color = bubbleColor;
		BubbleText.color = textColor;

		switch (source)
		{
			case BubbleSource.Death:
				BubbleText.text = RandomDeathQuote(speaker);
				break;
			case BubbleSource.Tutorial:
				BubbleText.text = GetTutorialQuote(quoteId);
				break;
			case BubbleSource.Pause:
				BubbleText.text = GetPauseText();
				break;
			case BubbleSource.PrevText:
				BubbleText.text = text;
				break;
		}

		// Full text scale is restored before measuring, because the previous call left the text at
		// zero scale.
		BubbleText.scale = _lastTextScale;
		BubbleText.Commit();

		var texelSizes = BubbleSprite.GetCurrentSpriteDef().texelSize;

		// World-space text size plus padding on both sides, divided by the texel size, gives
		// sprite units; e.g. 3 units of text with 0.5 padding over a 0.01 texel gives 400, which
		// the minimum below raises to 600.
		var setDimensionX = ((BubbleText.renderer.bounds.max.x - BubbleText.renderer.bounds.min.x) + TextPadding.x * 2) / texelSizes.x;
		var setDimensionY = ((BubbleText.renderer.bounds.max.y - BubbleText.renderer.bounds.min.y) + TextPadding.y * 2) / texelSizes.y;

		_lastDimension.x = setDimensionX;
		_lastDimension.y = setDimensionY;

		if (_lastDimension.x < MinBubbleDimensions.x)
			_lastDimension.x = MinBubbleDimensions.x;
		if (_lastDimension.y < MinBubbleDimensions.y)
			_lastDimension.y = MinBubbleDimensions.y;

		BubbleSprite.dimensions = _lastDimension;
		// The full-size bounds are captured before the sprite is collapsed, so callers can place
		// things around the finished bubble.
		BubbleLastBounds = BubbleSprite.renderer.bounds;

		// The collapsed size is twice the sum of opposite borders in sprite units, and it is where
		// ScaleBubbleAndText starts.
		BubbleSprite.dimensions = _startDimension = new Vector2((BubbleSprite.borderLeft + BubbleSprite.borderRight) * 2 / texelSizes.x, (BubbleSprite.borderBottom + BubbleSprite.borderTop) * 2 / texelSizes.y);
		BubbleText.scale = Vector3.zero;
		BubbleText.Commit();
		BubbleSprite.renderer.enabled = false;
		BubbleText.renderer.enabled = false;
	}

	private string GetPauseText()
	{
		return "take a deep breath!";
	}

	private string RandomDeathQuote(ISpeaker speaker)
	{
		Debug.Log("speaker: " + speaker);
		int randomQuoteIndex = Utilities.NextInt(0, speaker.GetDeathQuoteIdList().Count);
		// A random entry of the speaker's id list is matched against the loaded quotes; First
		// throws if no quote has that id.
		return _deathQuotes.First(val => val.id == speaker.GetDeathQuoteIdList()[randomQuoteIndex]).deathQuote;
	}

	public string GetTutorialQuote(int quoteId)
	{
		// The literal XML line-break entity in the localized string becomes a real newline.
		return _tutorialQuotes[quoteId].Replace("&#10;", "\n");
	}

	public void ActivateBubbleSpriteAndText()
	{
		gameObject.SetActive(true);
		BubbleText.gameObject.SetActive(true);
	}

	public void DeactivateBubbleSpriteAndText()
	{
		gameObject.SetActive(false);
		BubbleText.gameObject.SetActive(false);
	}

	public IEnumerator ScaleBubbleAndText()
	{
		var timer = 0f;
		BubbleSprite.renderer.enabled = true;
		BubbleText.renderer.enabled = true;
		while (timer < BubbleScaleTime)
		{
			// The ease-out cubic maps elapsed time onto 0..1, so growth is quick at first and
			// slows near the end.
			var step = Utilities.EaseOutCubic(0f, 1f, timer, BubbleScaleTime);

			BubbleText.scale = Vector3.Lerp(Vector3.zero, _lastTextScale, step);
			BubbleText.Commit();

			BubbleSprite.dimensions = Vector2.Lerp(_startDimension, _lastDimension, step);

			// Dividing by timeScale makes the growth last BubbleScaleTime real seconds even when
			// Time.timeScale is lowered.
			timer += Time.deltaTime / Time.timeScale;
			yield return null;
		}
	}
}
