using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The in-game info text: combo names and species unlocks (with the species' picture), one at a time. A
/// text waits in a queue while another is shown, except that a new combo replaces a combo on screen and any
/// combo still waiting. Texts are timed in real time, so the slow motion of a combo does not stretch them.
/// </summary>
public class InfoTextController : MonoBehaviour
{
	/// <summary>
	/// The text shown; left empty, the first text mesh on this object or its children.
	/// </summary>
	public tk2dTextMesh infoText;

	/// <summary>
	/// The picture shown beside a text that names a sprite; left empty, the first sprite on this object or its
	/// children.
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
	/// The text on screen, or null.
	/// </summary>
	public string CurrentText
	{
		get { return _current != null ? _current.text : null; }
	}

	/// <summary>
	/// The texts waiting.
	/// </summary>
	public int QueuedCount
	{
		get { return _queue.Count; }
	}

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

		tk2dTextMesh text = GetText();
		if (text != null)
		{
			text.renderer.enabled = false;
		}
		ShowSprite(null);
	}

	private void Show(InfoTextEntry entry)
	{
		StopShowing();
		_current = entry;

		tk2dTextMesh text = GetText();
		if (text != null)
		{
			text.text = entry.text;
			// The scale given is the text's own (a combo's grows with the combo); a mirrored text stays so.
			Vector3 scale = text.scale;
			text.scale = new Vector3(scale.x < 0f ? -entry.scale : entry.scale, entry.scale, scale.z);
			Color color = text.color;
			color.a = 1f;
			text.color = color;
			text.Commit();
			text.renderer.enabled = true;
		}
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
		yield return StartCoroutine(WaitRealTime(entry.showTime));

		tk2dTextMesh text = GetText();
		if (text != null && fadeOutTime > 0f)
		{
			float elapsed = 0f;
			float lastTime = Time.realtimeSinceStartup;
			while (elapsed < fadeOutTime)
			{
				Color color = text.color;
				color.a = 1f - elapsed / fadeOutTime;
				text.color = color;
				yield return null;
				elapsed += Time.realtimeSinceStartup - lastTime;
				lastTime = Time.realtimeSinceStartup;
			}
		}
		if (text != null)
		{
			text.renderer.enabled = false;
		}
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

	private static IEnumerator WaitRealTime(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
	}

	private void ShowSprite(string spriteName)
	{
		if (infoSprite == null)
		{
			infoSprite = GetComponentsInChildren<tk2dSprite>(true).FirstOrDefault();
		}
		if (infoSprite != null)
		{
			if (!string.IsNullOrEmpty(spriteName))
			{
				infoSprite.SetSprite(spriteName);
			}
			infoSprite.renderer.enabled = !string.IsNullOrEmpty(spriteName);
		}
	}

	private tk2dTextMesh GetText()
	{
		if (infoText == null)
		{
			infoText = GetComponentsInChildren<tk2dTextMesh>(true).FirstOrDefault();
		}
		return infoText;
	}
}
