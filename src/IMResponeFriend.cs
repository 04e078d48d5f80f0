/*
 * Describes one friend entry and keeps that conversation's history on disk. Integer status values
 * drive the relationship checks, and unread counts come from InboxManager messages between
 * readTime and the newest message time. SaveNewMessages appends each message as a Base64 JSON line
 * to a file per user pair and records the newest time in PlayerPrefsWrapper. LoadOldMessages reads
 * that file once into cacheMessages, which later calls reuse. getProfileInfo is a coroutine that
 * fetches profile data into pInfo and then calls back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Collections;

[System.Serializable]
public class IMResponeFriend
{
	public string friendID;
	public string name;

	public string readTime;

	public int status;
	public bool isOnline;
	public bool isMute;
	public bool isNotification;
	
	public string badge;
	public string roomID;

	public Texture2D image;
	public Texture2D bigImage;
	public string country;
	
	public bool flagDownloaded;
	public bool imageDownloaded;
	public bool imageDownloading;

	internal bool downloadingProfile;
	internal ProfileInfo pInfo;

	private List<IMMessage> cacheMessages = new List<IMMessage>();

	/// <summary>
	/// Caches the parsed readTime; once it is set, later changes to readTime are not reflected.
	/// </summary>
	private long _time = -1;
	
	public long readTimeInLong()
	{
		if(_time == -1)
		{
			_time = System.Convert.ToInt64(readTime);
		}
		return _time;
	}

	public bool isNotificationEnabled
	{
		get
		{
			// Notifications are off when the friend is muted or when status is 7.
			return !isMute && !isBlocked;
		}
	}

	public bool isBlocked 
	{
		get
		{
			return status == 7;
		}
	}

	public string lastNewMsgTime 
	{
		get 
		{
			IMMessage lastMsg = InboxManager.instance.GetUserLastMessage(friendID);
			if(lastMsg != null)
			{
				return lastMsg.time;
			}
			// "0" is returned when InboxManager holds no message for this friend.
			return "0";
		}
	}

	public string lastWriteTime 
	{
		get 
		{
			// The key is the file name, and the value is the last saved message time, or "0" if
			// nothing has been saved.
			return PlayerPrefsWrapper.GetString(msgsFileName, "0");
		}
	}

	string msgsFileName
	{
		get
		{
			// Colons are removed from both IDs; for example, user "a:b" and friend "c:d" give
			// "PM_ab-cd.txt".
			return "PM_" + ConfigFile.UserId.Replace(":",string.Empty) + "-" + friendID.Replace(":",string.Empty) + ".txt";
		}
	}

	string msgsFilePath
	{
		get
		{
			return ConfigFile.PrivateMessagesSavePath + msgsFileName;
		}
	}

	public bool isUnknown()
	{
		return status == 0;
	}

	/// <summary>
	/// Status 2 or 5 counts as a friend, 1 as pending, 4 as received, and 0, 3 or 6 allow a new
	/// request.
	/// </summary>
	public bool isFriend()
	{
		return status == 5 || status == 2;
	}

	public bool isFriendRequestPending()
	{
		return status == 1;
	}
	
	public bool isFriendRequestReceived()
	{
		return status == 4;
	}

	public bool canSendFriendRequest()
	{
		return status == 0 || status == 3 || status == 6;
	}

	public string ToJson ()
	{
		return LitJson.JsonMapper.ToJson(this);
	}

	public int UnReadMessageCount
	{
		get
		{
			// A message counts as the user's own when its userID starts with ConfigFile.UserId;
			// all others in the window count as unread.
			List<IMMessage> msgsInDuration = InboxManager.instance.GetUserMessagesInDuration(friendID, readTime, lastNewMsgTime);
			if(msgsInDuration.Count > 0)
			{
				return msgsInDuration.FindAll(x=>!x.userID.StartsWith(ConfigFile.UserId)).Count;
			}
			else
			{
				return 0;
			}
		}
	}

	public int UnReadWarningCount
	{
		get
		{
			List<IMMessage> msgsInDuration = InboxManager.instance.GetUserMessagesInDuration(friendID, readTime, lastNewMsgTime);
			if(msgsInDuration.Count > 0)
			{
				// Uses the same window as UnReadMessageCount, limited to messages whose type is
				// "banWarning".
				return msgsInDuration.FindAll(x=>!x.userID.StartsWith(ConfigFile.UserId) && x.type == "banWarning").Count;
			}
			else
			{
				return 0;
			}
		}
	}

	public void RemoveLocalData()
	{
		// Clears the cache, resets the saved time to "0" and deletes the file, so the next load
		// finds nothing.
		cacheMessages.Clear();
		PlayerPrefsWrapper.SetString(msgsFileName, "0");
		if(File.Exists(msgsFilePath))
			File.Delete(msgsFilePath);
	}

	public void SaveNewMessages(List<IMMessage> myMsgs)
	{
		// Loading first puts the file contents into the cache before the new messages are added;
		// otherwise, once the cache is non-empty, it would hold only the new ones.
		LoadOldMessages();
		cacheMessages.AddRange(myMsgs);
		if(!File.Exists(msgsFilePath))
		{
			// A missing file is created with a single empty line before the appends.
			File.WriteAllLines(msgsFilePath, new string[]{""});
		}
		foreach(IMMessage imsg in myMsgs)
		{
			string jsonMsg = imsg.ToJson();
			string enstring = Encrypt.EncryptString(jsonMsg);
			// Each message becomes one line of Base64 JSON, which matches the line-by-line read in
			// LoadOldMessages.
			File.AppendAllText(msgsFilePath,enstring);
			File.AppendAllText(msgsFilePath, System.Environment.NewLine);
		}
		Debug.Log(string.Format("SaveNewMessages : {0} last save msg time {1}", friendID, lastNewMsgTime));
		// The stored time is InboxManager's newest message time at save time, not necessarily the
		// time of the last message in myMsgs.
		PlayerPrefsWrapper.SetString(msgsFileName,lastNewMsgTime);
	}

	public List<IMMessage> LoadOldMessages()
	{
		// A non-empty cache is returned as is, so the file is read only while the cache is empty.
		if(cacheMessages.Count > 0)
			return cacheMessages;
	
		if(File.Exists(msgsFilePath))
		{
			// A line that fails Base64 or JSON parsing is logged, and the messages read before it
			// stay in the cache.
			try
			{
				string[] lines = File.ReadAllLines(msgsFilePath);
				foreach(string line in lines)
				{
					string jsonMsg = Encrypt.DecryptString(line);
					IMMessage imsg = LitJson.JsonMapper.ToObject<IMMessage>(jsonMsg);
					if(imsg!= null)
					{
						cacheMessages.Add(imsg);
					}
				}
			} 
			catch(System.Exception ex)
			{
				Debug.LogException(ex);
			}
		}
		return cacheMessages;
	}

	internal IEnumerator getProfileInfo(System.Action<IMResponeFriend> onDone )
	{
		// Stays true until the request ends, whether it succeeds or fails.
		downloadingProfile = true;
		string requestID = friendID;
		// For the current user under one fixed bundle identifier, a fixed suffix is added to the
		// requested ID.
		if(ConfigFile.UserId == friendID && GameConfig.bundleIdentifier == "com.norvotor.driftwars")
		{
			requestID += "_#$_com.norvotor.driftwars";
		}
		WWWForm _formProfile = new WWWForm();
		_formProfile.AddField("userID", requestID);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "profile_info.jsp", _formProfile);
		// Yielding the WWW suspends the coroutine until the download completes.
		yield return www;
		if (www.error == null)
		{
			// pInfo is replaced on any successful response, even one that carries an error field.
			pInfo = LitJson.JsonMapper.ToObject<ProfileInfo>(www.text);	
			
			if(string.IsNullOrEmpty(pInfo.error))
			{
			}
			else
			{
				Debug.LogError("getProfile info error : " + pInfo.error);
			}
		}
		else
		{
			Debug.LogError("getProfile info error : " + www.error);
		}
		downloadingProfile = false;

		// onDone runs on success and failure alike; after a transport error pInfo keeps its
		// previous value.
		if(onDone != null)
			onDone(this);
	}
}
