/*
 * Schedules Android local notifications from week entries, each holding weekdays with a time and
 * message groups localized by system language, loaded from the notifications resource. The
 * wrapper, a singleton kept across scene loads, waits 3 s after Start. It then reads the ids it
 * saved last time from encrypted prefs, cancels those notifications, schedules a fresh set over
 * three passes and saves the new ids. Load must run before the cancel, and ScheduleNotification
 * appends to the same list that Save writes.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;
using System;

#region LOCAL NOTIFICATIONS CLASSES
[System.Serializable]
public class NotificationMessage
{
    public SystemLanguage language;
    public string text;
}

[System.Serializable]
public class NotificationMessages
{
    public List<NotificationMessage> LocalizedMsg;
}

[System.Serializable]
public class NotificationDay
{
    public DayOfWeek Day;
    public string Time;
    public List<NotificationMessages> Messages;

    public string GetMessage()
    {
        // Picks one message group at random (the upper bound is exclusive), then tries the device
        // language, then English, then a fixed text.
        int i = UnityEngine.Random.Range(0, Messages.Count);
        NotificationMessages messages = Messages[i];
        NotificationMessage message = messages.LocalizedMsg.Find(x => x.language == Application.systemLanguage);
        if(message != null)
        {
            return message.text;
        }
        
        message = messages.LocalizedMsg.Find(x => x.language == SystemLanguage.English);
        if (message != null)
        {
            return message.text;
        }
        
        return "Come back, your cars are getting dusty!";
    }

}

[System.Serializable]
public class LocalNotificationData
{
    public string Week;
    public List<NotificationDay> Days;
}

public class LocalNotifications : ScriptableObject
{
    public List<LocalNotificationData> AllLocalNotifications;
}
#endregion

public class LocalNotificationWrapper : MonoBehaviour
{
    public static LocalNotificationWrapper Instance = null;

    public List<string> scheduledNotifications;
    private string PrefsKey = "scheduledNotificationsV2";

    private LocalNotifications notifications;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        ClearBadge();

        notifications = (LocalNotifications)Resources.Load("notifications", typeof(LocalNotifications));

        Invoke("_Start", 3);
    }

    void _Start()
    {
        // Any exception, such as a malformed Week or Time, stops the remaining scheduling and
        // skips Save, so ids already scheduled in this run are not stored.
        try
        {
            Load();

            AndroidCancelAllNotifications();
            ClearBadge();

            DateTime firstDate = DateTime.Now;
            DateTime dt = DateTime.Now;

            if(notifications != null && notifications.AllLocalNotifications != null)
            {
                // After each pass the base date moves one month past the last week's base. With
                // week_1 to week_4, the first pass starts from now, +7, +14 and +21 days, and the
                // second pass starts at now + 21 days + 1 month.
                for (int j = 0; j < 3; j++)
                {
                    foreach (LocalNotificationData data in notifications.AllLocalNotifications)
                    {
                        if (data == null)
                            continue;

                        string[] split = data.Week.Split('_');
                        // Week must read like week_N; N sets an offset of (N - 1) * 7 days from
                        // firstDate.
                        int weekNumber = int.Parse(split[1].Trim());//week_1

                        // A week numbered 1 leaves dt unchanged, so it matches firstDate only if
                        // it comes before any later week in the list.
                        if (weekNumber > 1)
                        {
                            dt = firstDate.AddDays((weekNumber - 1) * 7);
                        }

                        foreach (NotificationDay day in data.Days)
                        {
                            if (day == null)
                                continue;

                            DateTime newDt = NextDayOfWeek(dt, day.Day);
                            string[] timeSplit = day.Time.Split(':');
                            // Time is read as hours:minutes, and seconds are zeroed.
                            newDt = ChangeTime(newDt, int.Parse(timeSplit[0]), int.Parse(timeSplit[1]), 0, 0);
                            string tag = day.Day.ToString() + "_" + data.Week;
                            // GetMessage is called twice, so the message and the ticker text can
                            // come from different random groups; the tag is used only in the
                            // expired-time log.
                            ScheduleNotification(tag, newDt, ConfigFile.AppName, day.GetMessage(), day.GetMessage());
                        }
                    }

                    dt = dt.AddMonths(1);
                    firstDate = dt;
                }
            }

          

            Save();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    public DateTime NextDayOfWeek(DateTime from, DayOfWeek dayOfWeek)
    {
        // Gives the offset to the next matching weekday, or 0 when the day already matches. From
        // Friday (5) to Monday (1), the target becomes 8 and 3 days are added; the time of day is
        // kept.
        int start = (int)from.DayOfWeek;
        int target = (int)dayOfWeek;
        if (target < start)
        {
            target += 7;
        }
        return from.AddDays(target - start);
    }

    public DateTime ChangeTime(DateTime dateTime, int hours, int minutes, int seconds, int milliseconds)
    {
        // Replaces only the time of day and keeps the Kind; out-of-range hours or minutes throw.
        return new DateTime(
          dateTime.Year,
          dateTime.Month,
          dateTime.Day,
          hours,
          minutes,
          seconds,
          milliseconds,
          dateTime.Kind);
    }

    protected void OnEnable()
    {
        EtceteraAndroidManager.notificationReceivedEvent += notificationReceivedEvent;
    }

    protected void OnDisable()
    {
        EtceteraAndroidManager.notificationReceivedEvent -= notificationReceivedEvent;
    }

    public void ScheduleNotification(string type, DateTime triggerTime, string title, string msg, string tickerText = "", string extraData = "")
    {
        // A time already past is dropped rather than moved to the following week.
        if (triggerTime < DateTime.Now)
        {
			Debug.Log("Time Expired " + triggerTime.ToString() + " type : " + type + " Msg : " + msg);
            return;
        }

        try
        {
            long delaySeconds = (long)triggerTime.Subtract(DateTime.Now).TotalSeconds;
            int key = EtceteraAndroid.scheduleNotification(delaySeconds, title, msg, tickerText, extraData, "pw_notification", "pw_notificationlarge", -1);
            // The plugin's id is kept as text so the next launch can cancel it.
            scheduledNotifications.Add(key.ToString());
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }


    void notificationReceivedEvent(string extraData)
    {
        Debug.Log("notificationReceivedEvent: " + extraData);
    }

    private void ClearBadge()
    {
    }

    void Load()
    {
        scheduledNotifications = new List<string>();
        string savedData = EncryptedPlayerPrefs.GetString(PrefsKey, string.Empty);
        // Missing prefs leave the list empty, and blank entries are skipped.
        if (!string.IsNullOrEmpty(savedData))
        {
            List<string> list = LitJson.JsonMapper.ToObject<List<string>>(savedData);
            if(list != null)
            {
                foreach(string str in list)
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        scheduledNotifications.Add(str);
                    }
                }
            }
            
        }
    }
    void Save()
    {
        // An empty list is still written, replacing the ids stored before.
        string json = LitJson.JsonMapper.ToJson(scheduledNotifications);
        if (!string.IsNullOrEmpty(json))
        {
            EncryptedPlayerPrefs.SetString(PrefsKey, json);
            EncryptedPlayerPrefs.Save();
        }
    }

    private void OnApplicationPause(bool paused)
    {
        ClearBadge();
    }

    private void AndroidCancelAllNotifications()
    {
        if(scheduledNotifications == null)
        {
            throw new ArgumentNullException("AndroidCancelAllNotifications scheduled notifications list is null");
        }

        if (scheduledNotifications != null)
        {
            foreach (var key in scheduledNotifications)
            {
                int keyInt = -1;
                if (int.TryParse(key, out keyInt))
                {
                    EtceteraAndroid.cancelNotification(keyInt);
                }
            }
        }
        // The old ids are discarded after cancelling, so Save later writes only this run's ids.
        scheduledNotifications = new List<string>();
    }

}
