// Stand-in for 2D Toolkit's sprite animator: a clip plays its frames (sprite ids) at its fps, ticking in Update; a clip
// the animator doesn't hold is a placeholder without frames, so it completes at once.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	// The clips of the animator's library; the first is the default clip.
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	tk2dSpriteAnimationClip _clip;
	float _clipTime;
	bool _playing;

	public tk2dBaseSprite Sprite
	{
		get { return GetComponent<tk2dBaseSprite>(); }
	}

	public void Play()
	{
		Play(_clip ?? (clips.Length > 0 ? clips[0] : new tk2dSpriteAnimationClip { name = "" }));
	}

	public void Play(string name)
	{
		Play(Array.Find(clips, c => c != null && c.name == name) ?? new tk2dSpriteAnimationClip { name = name });
	}

	void Play(tk2dSpriteAnimationClip clip)
	{
		_clip = clip;
		_clipTime = 0f;
		_playing = true;
		ShowFrame();
		if (clip.frames.Length == 0)
		{
			_playing = false;
		}
	}

	public void Stop()
	{
		_playing = false;
	}

	public void SetFrame(int frame)
	{
		if (_clip != null && _clip.fps > 0f)
		{
			_clipTime = frame / _clip.fps;
			ShowFrame();
		}
	}

	void Update()
	{
		if (!_playing)
		{
			return;
		}
		_clipTime += Time.deltaTime;
		if (!_clip.loop && _clipTime * _clip.fps >= _clip.frames.Length)
		{
			_clipTime = (_clip.frames.Length - 1) / _clip.fps;
			_playing = false;
		}
		ShowFrame();
	}

	void ShowFrame()
	{
		tk2dBaseSprite sprite = Sprite;
		if (_clip.frames.Length > 0 && _clip.fps > 0f && sprite != null)
		{
			sprite.spriteId = _clip.frames[(int)(_clipTime * _clip.fps) % _clip.frames.Length];
		}
	}
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public float fps = 30f;
	public bool loop;
	// The sprite id of each frame, in the sprite's collection.
	public int[] frames = new int[0];
}
