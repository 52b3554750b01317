using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game info text: combo names and species unlocks (with the species' picture), one at a time. A
/// text waits in a queue while another is shown, except that a new combo replaces a combo on screen and any
/// combo still waiting. Texts are timed in real time, so the slow motion of a combo does not stretch them.
/// </summary>
public class InfoTextController : MonoBehaviour
{
	/// <summary>
	/// The text shown.
	/// </summary>
	public tk2dTextMesh infoText;

	/// <summary>
	/// The picture shown beside a text that names a sprite.
	/// </summary>
	public tk2dSprite infoSprite;

	/// <summary>
	/// Seconds a text stays when its caller gives none.
	/// </summary>
	public float defaultShowTime = 2f;

	/// <summary>
	/// Seconds a text takes to fade away.
	/// </summary>
	public float fadeOutTime = 0.3f;

	private class InfoTextEntry
	{
		public InfoWaitType type;
		public string text;
		public string spriteName;
		public float scale;
		public float showTime;
	}

	private readonly List<InfoTextEntry> _queue = new List<InfoTextEntry>();
	private InfoTextEntry _current;
	private Coroutine _showRoutine;

	/// <summary>
	/// Shows the text, scaled, for showTime seconds (the default when 0 or less), or queues it behind the
	/// one shown. A sprite name, such as the species unlocked, sets the picture beside the text; empty, none
	/// is shown.
	/// </summary>
	public void CheckQueueAndSet(InfoWaitType type, string text, float scale, float showTime, string spriteName)
	{
		InfoTextEntry entry = new InfoTextEntry
		{
			type = type,
			text = text,
			spriteName = spriteName,
			scale = scale > 0f ? scale : 1f,
			showTime = showTime > 0f ? showTime : defaultShowTime
		};

		if (type == InfoWaitType.Combo)
		{
			_queue.RemoveAll(e => e.type == InfoWaitType.Combo);
			if (_current != null && _current.type == InfoWaitType.Combo)
			{
				Show(entry);
				return;
			}
		}

		if (_current == null)
		{
			Show(entry);
		}
		else
		{
			_queue.Add(entry);
		}
	}

	/// <summary>
	/// Hides the text shown and forgets the queue.
	/// </summary>
	public void Clear()
	{
		_queue.Clear();
		StopShowing();
		_current = null;

		infoText.renderer.enabled = false;
		ShowSprite(null);
	}

	private void Show(InfoTextEntry entry)
	{
		StopShowing();
		_current = entry;

		infoText.text = entry.text;
		// The scale given is the text's own (a combo's grows with the combo); a mirrored text stays so.
		Vector3 scale = infoText.scale;
		infoText.scale = new Vector3(scale.x < 0f ? -entry.scale : entry.scale, entry.scale, scale.z);
		Color color = infoText.color;
		color.a = 1f;
		infoText.color = color;
		infoText.Commit();
		infoText.renderer.enabled = true;
		ShowSprite(entry.spriteName);

		if (gameObject.activeInHierarchy)
		{
			_showRoutine = StartCoroutine(ShowRoutine(entry));
		}
		else
		{
			// Nothing can time the text on an inactive object: it is taken as shown.
			_current = null;
			_queue.Clear();
		}
	}

	private void StopShowing()
	{
		if (_showRoutine != null)
		{
			StopCoroutine(_showRoutine);
			_showRoutine = null;
		}
	}

	private IEnumerator ShowRoutine(InfoTextEntry entry)
	{
		yield return StartCoroutine(Utilities.WaitRealTime(entry.showTime));

		if (fadeOutTime > 0f)
		{
			// Stops once another text or a Clear has taken the screen.
			yield return Utilities.TweenRealTime(fadeOutTime, () => _current == entry, t =>
			{
				Color color = infoText.color;
				color.a = 1f - t;
				infoText.color = color;
			});
		}
		infoText.renderer.enabled = false;
		ShowSprite(null);

		_showRoutine = null;
		_current = null;
		if (_queue.Count > 0)
		{
			InfoTextEntry next = _queue[0];
			_queue.RemoveAt(0);
			Show(next);
		}
	}

	private void ShowSprite(string spriteName)
	{
		if (!string.IsNullOrEmpty(spriteName))
		{
			infoSprite.SetSprite(spriteName);
		}
		infoSprite.renderer.enabled = !string.IsNullOrEmpty(spriteName);
	}
}
