/*
 * Coroutine helpers that play a legacy Animation clip by real elapsed time instead of scaled game
 * time, forward through Play or backward through ReverseNonTimeScale. Each loop adds up the time
 * between frames from Time.realtimeSinceStartup and turns it into the state's normalizedTime. It
 * then samples the pose, waits for the end of the frame, and calls onComplete when given. Both
 * must run under StartCoroutine to advance.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class AnimationExtensions
{
    #region Public Methods

    public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, Action onComplete)
    {
        // Real time keeps moving while Time.timeScale is zero, so this branch animates even when
        // the game is paused. With useTimeScale true, the clip just starts through normal playback
        // and the coroutine ends.
        if (!useTimeScale)
        {
            var _currState = animation[clipName];

            var isPlaying = true;
            var _progressTime = 0.0f;
            var _timeAtLastFrame = 0.0f;
            var _timeAtCurrentFrame = 0.0f;
            var deltaTime = 0.0f;
            animation.Play(clipName);
            _timeAtLastFrame = Time.realtimeSinceStartup;
            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                // Example: a 2 s clip after 0.5 s of progress gets normalizedTime 0.25.
                _currState.normalizedTime = _progressTime/_currState.length;
                animation.Sample();

                // A looping clip restarts from zero and drops any overshoot; any other clip ends
                // the loop after the frame that reaches its length.
                if (_progressTime >= _currState.length)
                    if (_currState.wrapMode != WrapMode.Loop)
                        isPlaying = false;
                    else
                        _progressTime = 0.0f;

                yield return new WaitForEndOfFrame();
            }

            yield return null;
            if (onComplete != null)
                onComplete();
        }
        else
        {
            animation.Play(clipName);
        }
    }

    public static IEnumerator ReverseNonTimeScale(this Animation animation, AnimationClip _clip, Action onComplete)
    {
        var _currState = animation[_clip.name];

        var isPlaying = true;
        var _progressTime = 0.0f;
        var _timeAtLastFrame = 0.0f;
        var _timeAtCurrentFrame = 0.0f;
        var deltaTime = 0.0f;


        animation.clip = _clip;
        Debug.Log(animation.clip.name);

        _timeAtLastFrame = Time.realtimeSinceStartup;
        while (isPlaying)
        {
            _timeAtCurrentFrame = Time.realtimeSinceStartup;
            deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;

            _progressTime += deltaTime;
            animation.Play();
            // Counts down from the end: a 2 s clip after 0.5 s sits at normalizedTime 0.75. Play,
            // Sample and Stop each frame pose the object without leaving the clip running.
            _currState.normalizedTime = 1 - _progressTime/_currState.length;
            animation.Sample();
            animation.Stop();

            if (_progressTime >= _clip.length)
            {
                _currState.normalizedTime = 0;
                isPlaying = false;
            }

            yield return new WaitForEndOfFrame();
        }

        yield return null;
        if (onComplete != null)
            onComplete();
    }

    #endregion
}
