/*
 * Runs a Facebook share for FBAndTwitterManager and turns its outcome into a reward or a plain end
 * of the transaction. UserPressedShareWithFacebook stores the caller, the parameters, the reward
 * amount and the share type in fields, then hands itself to FBConnector, which posts either a wall
 * message or an image. The plugin callbacks below read those same fields later, so a share must
 * start here before any callback fires. Every path ends with _parent.AllTransactionsEnded(), and
 * successful paths first go through PurchaseSuccess to grant _successAmount.
 */
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopUpFacebookManager : MonoBehaviour
{
    bool userSkippedPermissions = false;
    bool _hasPublishPermissions = false;
    bool _reauthing = false;
    FBAndTwitterManager _parent;
    int _successAmount;
    bool _canUserUseFacebookComposer;
    Dictionary<string, object> _parameters;
    ShareType _shareType;
    byte[] _image;
    string _pathToImage;
    string _description;
    List<object> currentPermissions = null;

    #region Main Functions
    void Awake()
    {
        // Set once when the component is created, before any share starts or any callback parses
        // plugin results.
        Json.useSimpleJson = true;
    }

    public IEnumerator UserPressedShareWithFacebook(FBAndTwitterManager parent, Dictionary<string, object> parameterDict, ShareType shareType, int amount = 0, byte[] image = null, string pathToImage = "", string description = "")
	{
	    try
	    {
		    _parent = parent;
		    _parent.IsUserPressed = true;
		    // Copies the caller's dictionary so later changes by the caller don't reach this
		    // share; the Dictionary copy constructor throws on a null argument, and the catch
		    // below only logs that.
		    _parameters = new Dictionary<string, object>(parameterDict);
		    _successAmount = amount;
		    _shareType = shareType;
		    _image = image;
	    }
	    catch (Exception e)
	    {
	        // Logs the failure and carries on, so the dialog still opens with whatever fields were
	        // set before the exception.
	        Debug.Log(e.Message + " " + _parent + " " + _image + " " + _shareType + " " + _successAmount + " " + parameterDict);
	    }

        Debug.Log(_shareType);

	    yield return StartCoroutine(OpenShareDialog());

        _pathToImage = pathToImage;
        _description = description;
	}
	
	IEnumerator OpenShareDialog()
	{
	    // Message shares post to the wall; every other ShareType posts _image, which may be null.
	    if (_shareType == ShareType.Message)
	    {
	        yield return StartCoroutine(FBConnector.Instance.OnPostToWallPressed(this));
	    }
	    else
	    {
	        yield return StartCoroutine(FBConnector.Instance.OnPostImagePressed(_image, this));
	    }
	}

    void PurchaseSuccess()
    {
        // Stores only the day of the month; StoreKitItemsScript compares it with DateTime.Now.Day
        // to decide whether another Facebook share is offered.
        PlayerPrefs.SetInt("LastFacebookDate", DateTime.Now.Day);
        _parent.SucceedEvent(_successAmount);
        _parent.AllTransactionsEnded();
    }
    #endregion

    #region Old Facebook Callbacks - Login and DidCompleteDialog
    void sessionOpenedEvent()
    {

    }

    void loginFailedEvent(P31Error error)
    {
        LoginFailed();
    }

	public void LoginFailed()
    {
		string[] buttons = { "OK" };

        // _parent is null when login fails before any share has started, so the UI busy flag is
        // cleared directly instead.
        if (_parent != null)
        {
            _parent.AllTransactionsEnded();
        }
        else
        {
            Accessor.UIButtonManagerScript.IsActionPerforming = false;
        }
    }

    public void OnShareFailed()
    {
		string[] buttons = { "OK" };
        
        _parent.AllTransactionsEnded();
    }
    
    public void OnShareSucceeded()
    {
        PurchaseSuccess();
    }

    void dialogFailedEvent(P31Error error)
    {
        _parent.AllTransactionsEnded();
    }
    
    void facebokDialogCompleted()
    {
        Debug.Log("facebokDialogCompleted");
        _parent.AllTransactionsEnded();
    }

    void graphRequestCompletedEvent(object obj)
    {
        Debug.Log("graphRequestCompletedEvent");
        Utils.logObject(obj);
        _parent.AllTransactionsEnded();
    }

    void facebookCustomRequestFailed(P31Error error)
    {
        Debug.Log("facebookCustomRequestFailed failed: " + error);
        _parent.AllTransactionsEnded();
    }
    
    void restRequestCompletedEvent(object obj)
    {
        _parent.AllTransactionsEnded();
    }

    void restRequestFailedEvent(P31Error error)
    {
        _parent.AllTransactionsEnded();
    }

    public void facebookComposerCompletedEvent(bool didSucceed)
    {
        // The composer reports only a bool: true grants the reward, and false just ends the
        // transaction.
        if(didSucceed)
            PurchaseSuccess();
        else
            _parent.AllTransactionsEnded();
    }

    #endregion
    #region New Facebook Callback - Share Dialog
    void shareDialogFailedEvent(P31Error error)
    {
		string[] buttons = { "OK" };

        _parent.AllTransactionsEnded();
    }

    void shareDialogSucceededEvent(Dictionary<string, object> dict)
    {
        // A result with CompletionGesture counts as success unless its value is "cancel"; a result
        // without that key ends the transaction with no reward.
        if (dict.ContainsKey("CompletionGesture"))
        {
            if (!"cancel".Equals(dict["CompletionGesture"]))
            {
                PurchaseSuccess();
            }
        }
        else
        {
			string[] buttons = { "OK" };

            _parent.AllTransactionsEnded();
        }
    }
    #endregion

    #region Data Read/Write and post

    void shareCompletionHandler(string error, object result)
    {
        // A non-null error string ends the transaction with no reward; otherwise the result is
        // logged and the reward granted.
        if (error != null)
        {
			string[] buttons = { "OK" };
            Debug.LogError(error);
            _parent.AllTransactionsEnded();
            return;
        }

        Utils.logObject(result);
        PurchaseSuccess();
    }

    void completionHandler(P31Error error, object result)
    {
        if (error != null)
        {
            Debug.LogError(error);
            _parent.AllTransactionsEnded();
            return;
        }

        // Ends the transaction in both cases; unlike shareCompletionHandler, this path never
        // grants a reward.
        _parent.AllTransactionsEnded();
        Utils.logObject(result);
    }

    #endregion
}
