/*
 * Chooses the notification XML text to publish in a static field. It takes a fresh remote download
 * if that succeeds, then the streaming-assets copy, then the bundled Resources asset. All requests
 * start in Awake. The coroutine waits on the local and remote ones, and a downloaded copy is also
 * written to persistent storage.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class NotificationXMLLoader : MonoBehaviour 
{
    /// <summary>
    /// This stays null until LoadNotificationXML has finished.
    /// </summary>
    public static string currentNotificationAsset;

    private WWW wGlobal, wLocal, wSaved, wCurrent;

    private bool isGlobalError;

    string url = "http://www.notifications.example/NotificationMessages.xml";

    void Awake()
    {
        DontDestroyOnLoad(this);
        wLocal = new WWW("file://" + Application.streamingAssetsPath + "/NotificationMessages.xml");
        wSaved = new WWW("file://" + Application.persistentDataPath + "/NotificationMessages.xml");
        // The tick count makes each request URL unique, so a cached response is not reused.
        wGlobal = new WWW(url + "?t=" + DateTime.UtcNow.Ticks.ToString());

        StartCoroutine(LoadNotificationXML());
    }

    public IEnumerator LoadNotificationXML()
    {
        yield return wLocal;
        yield return wGlobal;

        if (string.IsNullOrEmpty(wGlobal.error))
        {
            
            currentNotificationAsset = wGlobal.text;

            // The file is rewritten when the saved copy reported an error or its text differs from
            // the download.
            if (!string.IsNullOrEmpty(wSaved.error) || !wGlobal.text.Equals(wSaved.text))
            {
                File.WriteAllBytes(Application.persistentDataPath + "/NotificationMessages.xml", wGlobal.bytes);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(wLocal.error))
            {
                currentNotificationAsset = wLocal.text;
            }
            else
            {
                // Used when both the remote and the streaming-assets loads report errors.
                var res = Resources.Load("NotificationMessages") as TextAsset;
                currentNotificationAsset = res.ToString();
            }
        }
    }
}
