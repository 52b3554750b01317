// Stand-in for uSequencer's sequence: Play runs it for its Duration in scaled time at PlaybackRate (backwards when
// negative), ticking in Update; it stops at either end. Nothing is animated.
using UnityEngine;

public class USSequencer : MonoBehaviour
{
	public float Duration = 10f;
	float _runningTime;
	float _playbackRate = 1f;
	bool _playing;

	public float PlaybackRate
	{
		get { return _playbackRate; }
		set { _playbackRate = value; }
	}

	public bool IsPlaying
	{
		get { return _playing; }
	}

	public void Play()
	{
		if (_runningTime >= Duration && _playbackRate > 0f)
		{
			_runningTime = 0f;
		}
		_playing = true;
	}

	public void Stop()
	{
		_playing = false;
		_runningTime = 0f;
	}

	void Update()
	{
		if (!_playing)
		{
			return;
		}
		_runningTime = Mathf.Clamp(_runningTime + Time.deltaTime * _playbackRate, 0f, Duration);
		if ((_playbackRate > 0f && _runningTime >= Duration) || (_playbackRate < 0f && _runningTime <= 0f))
		{
			_playing = false;
		}
	}
}
