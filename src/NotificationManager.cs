/*
 * Loads per-language notification texts from XML and schedules an Android local notification.
 * Awake keeps the object across scene loads and parses the XML. It uses NotificationXMLLoader's
 * text if that is already set, and the bundled Resources asset otherwise. It then schedules
 * notification number 1. Each notification element becomes a NotificationMessage whose child
 * element names are read as language keys.
 */
using UnityEngine;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using Prime31;


public class NotificationManager : MonoBehaviour {
    
    #region Subclasses
    /// <summary>
    /// Holds one notification's text per language. Add throws if the same language appears twice in
    /// one notification.
    /// </summary>
    public class NotificationMessage
    {
        public Dictionary<LanguageCode, string> NotificationInLanguage;

        public NotificationMessage()
        {
            NotificationInLanguage = new Dictionary<LanguageCode, string>();
        }

        public void AddNotificationMessage(string key, string value)
        {
            NotificationInLanguage.Add(LocalizationSettings.GetLanguageEnum(key), value);
        }
    }
    #endregion
    
    #region CALLED
    void Awake()
    {
        DontDestroyOnLoad(this);

        LoadNotificationsFromXML();

        _numbers = new List<int>();
        // The loop runs once and schedules only number 1. Numbers are 1-based, and _messages is
        // indexed by number minus one.
        for (int i = 0; i < 1; i++)
        {
            ScheduleNewNotifications(i + 1);
        }
    }


    #endregion

    #region PRIVATE USE
    private void ScheduleNewNotifications(int notificationNumber)
    {
        // This throws if the XML held no notification elements.
        Dictionary<LanguageCode, string> texts = _messages[notificationNumber - 1].NotificationInLanguage;
        string text;
        // A language the notification lacks falls back to English, the game's default language.
        if (!texts.TryGetValue(Language.CurrentLanguage(), out text))
        {
            // If the English text is also missing, the indexer throws KeyNotFoundException.
            text = texts[LanguageCode.EN];
        }
        // The reminder comes a day after the start.
        EtceteraAndroid.scheduleNotification(24 * 60 * 60, text, string.Empty, text, notificationNumber.ToString());
        // Records the number that was also passed as the notification's id string.
        _numbers.Add(notificationNumber);
    }

    private void LoadNotificationsFromXML()
    {
        XDocument doc;
        // The static field stays null until the loader's coroutine finishes, so an earlier Awake
        // falls back to the Resources copy.
        if (NotificationXMLLoader.currentNotificationAsset != null)
        {
            doc = XDocument.Parse(NotificationXMLLoader.currentNotificationAsset);
        }
        else
        {
            var res = Resources.Load("NotificationMessages") as TextAsset;
            doc = XDocument.Parse(res.ToString());
        }


        _totalNotificationCount = doc.Descendants("notification").Count();

        _messages = new NotificationMessage[_totalNotificationCount];

        for (int i = 0; i < _totalNotificationCount; i++)
        {
            XElement notification = doc.Descendants("notification").ElementAt(i);

            _messages[i] = new NotificationMessage();
            // Descendants() returns every nested element, not only direct children. Each element's
            // local name goes to GetLanguageEnum, and its text value becomes that language's
            // message.
            for (int j = 0; j < notification.Descendants().Count(); j++)
            {
                XElement innerElement = notification.Descendants().ElementAt(j);

                string key = innerElement.Name.LocalName;
                string message = innerElement.Value;

                _messages[i].AddNotificationMessage(key, message);
            }
        }
    } 
    #endregion

    private NotificationMessage[] _messages;

    private int _totalNotificationCount;

    private List<int> _numbers;
}
