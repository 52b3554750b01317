/*
 * Shows queued messages one at a time in the tutorial text element at the bottom of the screen,
 * fading each one in and out. ShowScreenMessage appends to the list and starts display only when
 * nothing is showing. StopShowingMessage, run by a caller or by the optional auto-stop timer,
 * fades out the current head and removes it, then either shows the next message or clears and
 * hides the element.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ScreenBottomMessageScript : MonoBehaviour
{

    public float fadeDuration;

    List<string> messageList;

    private bool _isShowingMessage;

    private UIElementTextMesh _tutorialTextMesh;

    void Awake()
    {
        messageList = new List<string>();
    }

    public void InitNewGame()
    {
        ResetMessageCache();
    }

	private float _autoStopTime;
    public void ShowScreenMessage(string message, float autoStopStime = 0)
    {
		// Shared field: a later call overwrites it, and whatever value is in place when a message
		// starts showing decides whether that message auto-stops.
		_autoStopTime = autoStopStime;
        messageList.Add(message);    
        if (!_isShowingMessage)
        {
            StartShowingMessage();
        }
    }

    private void StartShowingMessage()
    {
        _isShowingMessage = true;
        Accessor.UIElementManagerScript.ActivateSpecificElement(UIElementEnum.TutorialText);
        _tutorialTextMesh = (UIElementTextMesh)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.TutorialText);
        // The head of the list is the message on screen; it stays there until StopShowingMessage
        // removes it.
        _tutorialTextMesh.SetTexts(messageList[0].ToUpperInvariant(), true);
        StartCoroutine(FadeTutorialText(true));

		if (_autoStopTime > 0)
		{
			StartCoroutine(AutoStopShowingMessage(_autoStopTime));
		}
    }
    
    private IEnumerator FadeTutorialText(bool isFadeIn)
    {
        float startAlpha;
        float coeff;

        if (isFadeIn == true)
        {
            _tutorialTextMesh.SetColors(new Color(1f, 1f, 1f, 0f));
            startAlpha = 0f;
            coeff = -1f;
        }
        else
        {
            _tutorialTextMesh.SetColors(new Color(1f, 1f, 1f, 1f));
            startAlpha = 1f;
            coeff = 1f;
        }

        Prime31.GoKitLite.GoKitLite.instance.customAction(gameObject.transform, fadeDuration
            , (trans, newAlpha) => 
            {
                Color curColor = _tutorialTextMesh.GetColor();
                // Fade-in sets alpha equal to the tween value and fade-out sets it to 1 minus that
                // value, so as the value runs from 0 to 1 the text goes from clear to opaque, or
                // back.
                curColor.a = (startAlpha - newAlpha) * coeff;
                _tutorialTextMesh.SetColors(curColor);
            }
        , 0f, GoKitLiteEasing.Exponential.EaseIn);

        // Lets a caller that yields on this coroutine resume once the fade time has passed.
        yield return new WaitForSeconds(fadeDuration);
    }

    private void SetTextAlpha(float newAlpha)
    {
        UIElementTextMesh uITextMesh = (UIElementTextMesh)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.TutorialText);
        Color curColor = uITextMesh.GetColor();
        curColor.a = newAlpha;
        uITextMesh.SetColors(curColor);
    }

	private IEnumerator AutoStopShowingMessage(float time)
	{
		yield return new WaitForSeconds(time);
		StartCoroutine(StopShowingMessage());
	}

    public IEnumerator StopShowingMessage()
    {
        // Fades only when the text element is active.
        if (Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.TutorialText).gameObject.activeSelf)
        {
            yield return StartCoroutine(FadeTutorialText(false));
        }

        if (messageList.Count > 0)
        {
            messageList.RemoveAt(0);

            // Emptying the list also clears the showing flag, so the next ShowScreenMessage starts
            // display again.
            if (messageList.Count == 0)
            {
                ResetMessageCache();
            }
            else
            {
                StartShowingMessage();
            }
        }
    }

    public void ResetMessageCache()
    {
        messageList.Clear();

        _isShowingMessage = false;

        Accessor.UIElementManagerScript.DeactivateSpecificElement(UIElementEnum.TutorialText);
    }
}
