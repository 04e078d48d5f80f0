// Stands in for Prime31's Etcetera plugin for Android (EtceteraAndroid): saving a screenshot to the gallery
// (HideGuiButton*) and local notifications (LocalNotificationWrapper). The gallery is a folder "Gallery"
// under Application.persistentDataPath; scheduled notifications are kept in a list, each under its own key.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public class Notification
		{
			public int key;
			public DateTime fireTime;
			public string title, subtitle, tickerText, extraData;
		}

		static int lastKey;

		/// <summary>The notifications scheduled and not cancelled, for tests and the host to read.</summary>
		public static readonly List<Notification> ScheduledNotifications = new List<Notification>();

		/// <summary>Copies the image into the gallery folder; false when there is no such file.</summary>
		public static bool saveImageToGallery(string pathToPhoto, string title)
		{
			if (string.IsNullOrEmpty(pathToPhoto) || !File.Exists(pathToPhoto))
				return false;
			string dir = Path.Combine(Application.persistentDataPath, "Gallery");
			Directory.CreateDirectory(dir);
			File.Copy(pathToPhoto, Path.Combine(dir, title + "_" + Path.GetFileName(pathToPhoto)), true);
			return true;
		}

		public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText,
			string extraData, string smallIcon, string largeIcon, int requestCode)
		{
			int key = requestCode >= 0 ? requestCode : ++lastKey;
			ScheduledNotifications.RemoveAll(n => n.key == key);
			ScheduledNotifications.Add(new Notification { key = key, fireTime = DateTime.Now.AddSeconds(secondsFromNow),
				title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData });
			Debug.Log("EtceteraAndroid: notification " + key + " scheduled in " + secondsFromNow + " s: " + title + " - " + subtitle);
			return key;
		}

		public static void cancelNotification(int notificationId)
		{
			if (ScheduledNotifications.RemoveAll(n => n.key == notificationId) > 0)
				Debug.Log("EtceteraAndroid: notification " + notificationId + " cancelled");
		}
	}

	/// <summary>Stands in for EtceteraAndroidManager's event raised when the player opens a notification.</summary>
	public static class EtceteraAndroidManager
	{
		public static event Action<string> notificationReceivedEvent;

		/// <summary>Test hook: the player opened the notification carrying extraData.</summary>
		public static void TestReceiveNotification(string extraData)
		{
			if (notificationReceivedEvent != null) notificationReceivedEvent(extraData);
		}
	}
}
