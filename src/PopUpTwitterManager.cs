/*
 * Posts a status through TwitterAndroid on behalf of FBAndTwitterManager and grants the caller's
 * reward once the post call is made. UserPressedTwitterButton stores the share details in fields
 * and either posts at once or opens the login dialog. The TwitterManager events subscribed in
 * OnEnable then resume the flow, with loginSucceeded calling PostToTwitter on the stored fields.
 * Failure events end the transaction without a reward.
 */
using Prime31;
using System;
using UnityEngine;

public class PopUpTwitterManager : MonoBehaviour
{
    bool userSkippedPermissions = false;
    bool hasPublishPermissions = false;

    FBAndTwitterManager _parent;
    int _successAmount;
    bool _canUseTweetSheet;
    ShareType _shareType;
    string _message;
    string _pathToImage;
    bool _isLoggedIn;

    void Awake()
    {
        // Initialises the plugin once per component, before UserPressedTwitterButton can check the
        // login state.
        TwitterAndroid.init("TWITTER_CONSUMER_KEY", "TWITTER_CONSUMER_SECRET", "twitterplugin");
    }

    public void UserPressedTwitterButton(FBAndTwitterManager parent, ShareType shareType, string message, int amount, string pathToImage = "")
    {
        _parent = parent;
        _successAmount = amount;
        _pathToImage = pathToImage;
        _shareType = shareType;
        _message = message;

        // When not logged in, nothing is posted here; posting waits for loginSucceeded, which uses
        // the fields just stored.
        if (!TwitterAndroid.isLoggedIn())
        {
            TwitterAndroid.showLoginDialog(false);
        }
        else
        {
            PostToTwitter();
        }

    }

    void PostToTwitter()
    {
        if (_shareType == ShareType.Message)
        {
            TwitterAndroid.postStatusUpdate(_message);
        }
        else
        {
            // Non-message shares attach the current screenshot bytes only when there are any; an
            // empty array falls back to a text-only post.
            if (Accessor.UIManagerScript.gameUIScript.screenShotScript.pictureByteArray.Length > 0)
            {
                TwitterAndroid.postStatusUpdate(_message, Accessor.UIManagerScript.gameUIScript.screenShotScript.pictureByteArray);
            }
            else
            {
                TwitterAndroid.postStatusUpdate(_message);
            }
        }
        // The reward is granted right after the post call, without waiting for
        // requestDidFinishEvent or requestDidFailEvent.
        PurchaseSuccess();
    }

    void PurchaseSuccess()
    {
        PlayerPrefs.SetInt("LastTwitterDate", DateTime.Now.Day);
        _parent.SucceedEvent(_successAmount);
        _parent.AllTransactionsEnded();
    }

    void OnEnable()
    {
        TwitterManager.loginSucceededEvent += loginSucceeded;
        TwitterManager.loginFailedEvent += loginFailed;
        TwitterManager.requestDidFinishEvent += requestDidFinishEvent;
        TwitterManager.requestDidFailEvent += requestDidFailEvent;
        TwitterManager.tweetSheetCompletedEvent += tweetSheetCompletedEvent;
    }


    /// <summary>
    /// Removes exactly the handlers added in OnEnable, so a disabled object receives no plugin
    /// events.
    /// </summary>
    void OnDisable()
    {
        TwitterManager.loginSucceededEvent -= loginSucceeded;
        TwitterManager.loginFailedEvent -= loginFailed;
        TwitterManager.requestDidFinishEvent -= requestDidFinishEvent;
        TwitterManager.requestDidFailEvent -= requestDidFailEvent;
        TwitterManager.tweetSheetCompletedEvent -= tweetSheetCompletedEvent;
    }

    void loginSucceeded(string username)
    {
        _isLoggedIn = true;
        PostToTwitter();
    }


    void loginFailed(string error)
    {
		string[] buttons = { "OK" };
        _parent.AllTransactionsEnded();
    }

    void requestDidFailEvent(string error)
    {
        _parent.AllTransactionsEnded();
    }

    void requestDidFinishEvent(object result)
    {
        if (result != null)
        {
            Utils.logObject(result);
        }
        _parent.AllTransactionsEnded();
    }

    void tweetSheetCompletedEvent(bool didSucceed)
    {
        if (didSucceed)
        {
            PurchaseSuccess();
        }
        _parent.AllTransactionsEnded();
    }
}
