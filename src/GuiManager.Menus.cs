// File name differs from the class: GUIManager.cs (the in-race HUD) already takes this name on
// case-insensitive file systems, where the compiler also treats "GuiManager.cs" as the same file.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu and popup stack (not GUIManager, the in-race HUD).
/// Screens named by prefab go through the Manager's "MainMenuView" command pool, so Escape undoes
/// them: SetGui(name) replaces the last screen, PushGui(name) adds one on top. Objects given
/// directly (message boxes, info pages) are kept on this class's own stack: SetGui(object)
/// replaces its top, PushGui(object) adds on top, Pop closes the top. The dependsOn name of SetGui
/// is the screen kept under the new one.
/// Message boxes are made from the "MessageBox" prefab: its message_button_element children (or
/// ok_cancel_message_element children) are the message and the two buttons, and an optional UIInput
/// takes text. A button press forwards the caller's command(s) to the sender object (with the typed
/// text for input boxes); message_button_element then closes the box. The one waiting popup is made
/// from the "ProgressMessage" prefab and closed with DestroyLastProgress.
/// </summary>
public class GuiManager : MonoBehaviour
{
	public const string Pool = "MainMenuView";
	public const string MessagePrefab = "MessageBox";
	public const string ProgressPrefab = "ProgressMessage";

	class Entry
	{
		public GameObject go;
		public string parent;
	}

	static List<Entry> guiStack = new List<Entry>();
	static List<Message> messages = new List<Message>();
	static GameObject progress;

	/// <summary>
	/// On a message box: keeps who to tell and what, and forwards the button presses.
	/// </summary>
	public class Message : MonoBehaviour
	{
		public GameObject target;
		public string[] okCommands = new string[0];
		public string[] cancelCommands = new string[0];
		public Action<string> onOk;
		public Action<string, int> onOkWithNumber;
		public bool sendText;
		public UIInput input;
		public UIInput numberInput;
		public bool closing;
		public bool closesItself;
		public int createdFrame;

		public string Text
		{
			get { return input != null ? input.text : string.Empty; }
		}

		void OnButton1()
		{
			closing = true;
			if (onOk != null)
				onOk(Text);
			if (onOkWithNumber != null)
			{
				int n;
				if (numberInput == null || !int.TryParse(numberInput.text, out n))
					n = 1;
				onOkWithNumber(Text, n);
			}
			send(okCommands);
			if (closesItself)
				GuiManager.DestroyOkMessage();
		}

		void OnButton2()
		{
			closing = true;
			send(cancelCommands);
			if (closesItself)
				GuiManager.DestroyOkMessage();
		}

		/// <summary>
		/// Return in the text box acts as the first button.
		/// </summary>
		void OnSubmit(string text)
		{
			OnButton1();
			GuiManager.DestroyOkMessage();
		}

		void send(string[] commands)
		{
			if (target == null)
				return;
			foreach (string c in commands)
			{
				if (string.IsNullOrEmpty(c))
					continue;
				if (sendText)
					target.SendMessage(c, Text, SendMessageOptions.DontRequireReceiver);
				else
					target.SendMessage(c, SendMessageOptions.DontRequireReceiver);
			}
		}

		void OnDestroy()
		{
			messages.Remove(this);
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			OnEscape();
	}

	#region stack

	static Transform uiRoot
	{
		get
		{
			GameObject root = GameObject.Find("UI Root");
			return root != null ? root.transform : null;
		}
	}

	static void placeUnder(GameObject go, Transform parent)
	{
		if (go == null || parent == null || go.transform.parent != null)
			return;
		Vector3 scale = go.transform.localScale;
		Vector3 pos = go.transform.localPosition;
		go.transform.parent = parent;
		go.transform.localScale = scale;
		go.transform.localPosition = pos;
	}

	static GameObject instantiate(string prefabName, Transform parent)
	{
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("GuiManager : can not find prefab " + prefabName + " in resources folder");
			return null;
		}
		GameObject go = (GameObject)Instantiate(prefab);
		go.name = prefabName;
		placeUnder(go, parent != null ? parent : uiRoot);
		return go;
	}

	static Entry top
	{
		get
		{
			guiStack.RemoveAll(e => e.go == null);
			return guiStack.Count > 0 ? guiStack[guiStack.Count - 1] : null;
		}
	}

	/// <summary>
	/// Opens the screen prefab named gui in place of the last screen (the screen named dependsOn is
	/// kept under it) and returns it.
	/// </summary>
	public static GameObject SetGui(string gui, string dependsOn = "")
	{
		GameObject go = CreatePrefabCommand.Do(new string[] { gui }, AddToPoolProperty.AddType.ReplaceLast, Pool, dependsOn ?? string.Empty);
		placeUnder(go, uiRoot);
		return go;
	}

	/// <summary>
	/// Shows go in place of the top object of the stack, unless that one is named dependsOn, which
	/// then stays under it.
	/// </summary>
	public static GameObject SetGui(GameObject go, string dependsOn)
	{
		if (go == null)
			return null;
		Entry t = top;
		if (t != null && t.go != go && t.go.name != dependsOn)
		{
			guiStack.Remove(t);
			Destroy(t.go);
		}
		guiStack.RemoveAll(e => e.go == go);
		guiStack.Add(new Entry() { go = go, parent = dependsOn });
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// Opens the screen prefab named gui on top of the current ones (the screen named parent is
	/// kept under it), as its own root.
	/// </summary>
	public static GameObject PushGui(string gui, string parent)
	{
		return CreatePrefabCommand.Do(new string[] { gui }, AddToPoolProperty.AddType.AddStack, Pool, parent ?? string.Empty);
	}

	/// <summary>
	/// Adds go on top of the stack, placed under the object named parent when there is one.
	/// </summary>
	public static GameObject PushGui(GameObject go, string parent)
	{
		if (go == null)
			return null;
		placeUnder(go, findParent(parent));
		guiStack.RemoveAll(e => e.go == go);
		guiStack.Add(new Entry() { go = go, parent = parent });
		go.SetActive(true);
		return go;
	}

	static Transform findParent(string parent)
	{
		if (string.IsNullOrEmpty(parent))
			return null;
		GameObject p = GameObject.Find(parent);
		return p != null ? p.transform : null;
	}

	/// <summary>
	/// Closes the top object of the stack.
	/// </summary>
	public static void Pop()
	{
		Entry t = top;
		if (t == null)
			return;
		guiStack.Remove(t);
		Destroy(t.go);
	}

	/// <summary>
	/// Closes every popup and every screen of the pool, and gives the garage its own GUI back.
	/// </summary>
	public static void ClearGui()
	{
		foreach (Entry e in guiStack.ToArray())
		{
			if (e.go != null)
				Destroy(e.go);
		}
		guiStack.Clear();
		DestroyOkMessage();
		Manager.Instance.ClearPool(Pool, false);
		restoreGarage();
	}

	/// <summary>
	/// Back: closes the top popup, else undoes the last screen command; when nothing is left open
	/// the garage gets its GUI back.
	/// </summary>
	public static void OnEscape()
	{
		if (messages.Count > 0)
		{
			DestroyOkMessage();
			return;
		}
		if (top != null)
		{
			Pop();
			return;
		}
		Manager.Instance.UndoLast();
		if (top == null && Manager.Instance.StackCount == 0)
			restoreGarage();
	}

	static void restoreGarage()
	{
		CameraRotate r = CameraRotate.instance;
		if (r != null)
		{
			r.EnableGUI();
			r.DisableRotating = 0;
		}
	}

	#endregion

	#region progress

	/// <summary>
	/// The waiting popup, text and no buttons: there is one, and a new text replaces the text of
	/// the one open.
	/// </summary>
	public static GameObject ShowProgress(string text)
	{
		if (progress == null)
			progress = instantiate(ProgressPrefab, null);
		if (progress != null)
			setLabel(progress, text);
		return progress;
	}

	public static GameObject ShowPleaseWait(GameObject sender)
	{
		return ShowProgress("Please wait...");
	}

	/// <summary>
	/// Shown while connecting; it closes by itself after timeout seconds.
	/// </summary>
	public static GameObject ShowConnecting(float timeout)
	{
		GameObject go = ShowProgress("Connecting...");
		if (go != null)
			Destroy(go, timeout);
		return go;
	}

	public static GameObject ShowConnectingToServer(GameObject sender)
	{
		return ShowProgress("Connecting to server...");
	}

	public static GameObject ShowFetchingData(GameObject sender)
	{
		return ShowProgress("Fetching data...");
	}

	public static GameObject ShowPreparingToPurchase(GameObject sender)
	{
		return ShowProgress("Preparing to purchase...");
	}

	/// <summary>
	/// Called every second while waiting, so each popup closes by itself shortly after.
	/// </summary>
	public static GameObject ShowWaitingOtherPlayers()
	{
		GameObject go = ShowProgress("Waiting for other players...");
		if (go != null)
			Destroy(go, 1.5f);
		return go;
	}

	/// <summary>
	/// Closes the waiting popup.
	/// </summary>
	public static void DestroyLastProgress()
	{
		if (progress != null)
			Destroy(progress);
		progress = null;
	}

	#endregion

	#region message boxes

	static void setLabel(GameObject go, string text)
	{
		UILabel label = go.GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = text;
	}

	static void setElementText(GameObject element, string text)
	{
		message_button_element e = element.GetComponent<message_button_element>();
		if (e != null)
			e.Text = text;
		if (element.GetComponentInChildren<UILabelDynamic>() == null)
			setLabel(element, text);
	}

	/// <summary>
	/// Closes the box whose button was pressed, or when none was, every box opened before this
	/// frame (a box that a button's callback has just opened stays).
	/// </summary>
	public static void DestroyOkMessage()
	{
		messages.RemoveAll(m => m == null);
		List<Message> closing = messages.FindAll(m => m.closing);
		if (closing.Count == 0)
			closing = messages.FindAll(m => m.createdFrame != Time.frameCount);
		foreach (Message m in closing)
		{
			messages.Remove(m);
			guiStack.RemoveAll(e => e.go == m.gameObject);
			Destroy(m.gameObject);
		}
	}

	/// <summary>
	/// Builds a box: text, a first button (okCaption) sending okCommands to target, and a second
	/// button (cancelCaption, none when null) sending cancelCommands. With input set a text box is
	/// shown, prefilled with inputText, and the commands carry the typed text.
	/// </summary>
	static Message showMessage(GameObject target, string text, string okCaption, string[] okCommands,
		string cancelCaption, string[] cancelCommands, bool input, string inputText)
	{
		GameObject go = instantiate(MessagePrefab, null);
		if (go == null)
			return null;
		Message m = go.AddComponent<Message>();
		m.target = target;
		m.okCommands = okCommands ?? new string[0];
		m.cancelCommands = cancelCommands ?? new string[0];
		m.sendText = input;
		m.createdFrame = Time.frameCount;
		// Boxes built from ok_cancel_message_element close themselves after a button; those built
		// from message_button_element are closed by the element.
		m.closesItself = go.GetComponentsInChildren<message_button_element>(true).Length == 0;

		foreach (message_button_element e in go.GetComponentsInChildren<message_button_element>(true))
		{
			e.sender = go;
			switch (e.type)
			{
			case message_button_element.ElementType.Message:
				setElementText(e.gameObject, text);
				break;
			case message_button_element.ElementType.Button1:
				e.command = "OnButton1";
				setElementText(e.gameObject, okCaption);
				break;
			case message_button_element.ElementType.Button2:
				e.command = "OnButton2";
				e.gameObject.SetActive(cancelCaption != null);
				if (cancelCaption != null)
					setElementText(e.gameObject, cancelCaption);
				break;
			case message_button_element.ElementType.InputField:
				e.gameObject.SetActive(input);
				break;
			}
		}
		foreach (ok_cancel_message_element e in go.GetComponentsInChildren<ok_cancel_message_element>(true))
		{
			e.Sender = go;
			if (e.type == ok_cancel_message_element.ElementType.Message)
				setLabel(e.gameObject, text);
			else if (e.type == ok_cancel_message_element.ElementType.OkButton)
			{
				e.txt = "OnButton1";
				setLabel(e.gameObject, okCaption);
			}
			else
			{
				e.txt = "OnButton2";
				e.gameObject.SetActive(cancelCaption != null);
				if (cancelCaption != null)
					setLabel(e.gameObject, cancelCaption);
			}
		}

		UIInput[] inputs = go.GetComponentsInChildren<UIInput>(true);
		for (int i = 0; i < inputs.Length; i++)
			inputs[i].gameObject.SetActive(input && i == 0);
		if (input && inputs.Length > 0)
		{
			m.input = inputs[0];
			m.input.text = inputText ?? string.Empty;
			m.input.eventReceiver = go;
			m.input.functionName = "OnSubmit";
			if (inputs.Length > 1)
				m.numberInput = inputs[1];
		}
		messages.Add(m);
		return m;
	}

	static GameObject showOk(GameObject target, string text, params string[] okCommands)
	{
		Message m = showMessage(target, text, "OK", okCommands, null, null, false, null);
		return m != null ? m.gameObject : null;
	}

	static GameObject showYesNo(GameObject target, string text, string[] yesCommands, params string[] noCommands)
	{
		Message m = showMessage(target, text, "Yes", yesCommands, "No", noCommands, false, null);
		return m != null ? m.gameObject : null;
	}

	static GameObject showInput(GameObject target, string text, string inputText, string okCommand, string cancelCommand)
	{
		Message m = showMessage(target, text, "OK", new string[] { okCommand }, "Cancel", new string[] { cancelCommand }, true, inputText);
		return m != null ? m.gameObject : null;
	}

	public static GameObject ShowCustomMessage(string text)
	{
		return showOk(null, text);
	}

	// Confirmations: the first button sends the named callback(s) to the sender; a callback a
	// sender lacks is skipped, so one box serves each of its callers.

	public static GameObject ShowAddFriendMessage(GameObject sender, string message)
	{
		return showYesNo(sender, message, new string[] { "_DoAddFriendOK", "OnAddFriendAccepted" }, "OnAddFriendRejected");
	}

	public static GameObject ShowInviteMessage(GameObject sender, string name)
	{
		return showYesNo(sender, "Invite " + name + "?", new string[] { "_DoInviteOK", "OnInviteGroupAccepted" }, "OnInviteGroupRejected");
	}

	public static GameObject ShowDeleteFriendMessage(GameObject sender, string name)
	{
		return showYesNo(sender, "Remove " + name + " from your friends?", new string[] { "_DoDeleteFriendOk" });
	}

	public static GameObject ShowBlockFriendMessage(GameObject sender, string name)
	{
		return showYesNo(sender, "Block " + name + "?", new string[] { "_DoBlockFriendOK" });
	}

	public static GameObject ShowReportMessage(GameObject sender)
	{
		return showYesNo(sender, "Report this player?", new string[] { "_DoReportOK" });
	}

	public static GameObject ShowMuteMessage(GameObject sender, string name)
	{
		return showYesNo(sender, "Mute " + name + "?", new string[] { "_DoMuteOK" });
	}

	public static GameObject ShowJoinMessage(GameObject sender, string name)
	{
		return showYesNo(sender, "Join " + name + "'s game?", new string[] { "_DoJoinOK" });
	}

	public static GameObject ShowReportImageConfirmation(GameObject sender)
	{
		return showYesNo(sender, "Report this club image?", new string[] { "OnReportImageOk" });
	}

	public static GameObject ShowReportNameConfirmation(GameObject sender)
	{
		return showYesNo(sender, "Report this club name?", new string[] { "OnReportNameOk" });
	}

	public static GameObject ShowLeaveClubConfirmation(GameObject sender)
	{
		return showYesNo(sender, "Leave the club?", new string[] { "_DoLeaveOK" });
	}

	public static GameObject ShowReportClubConfirmation(GameObject sender)
	{
		return showYesNo(sender, "Report this club?", new string[] { "_DoReportOK" });
	}

	public static GameObject ShowKickPlayerFromClubConfirmation(GameObject sender, string who)
	{
		return showYesNo(sender, "Remove " + who + " from the club?", new string[] { "DoKick" });
	}

	public static GameObject ShowItemClaimConfirmation(GameObject sender, string item)
	{
		return showYesNo(sender, "Claim " + item + "?", new string[] { "OnYes" }, "OnNo");
	}

	public static GameObject ShowBundleBuyConfirmation(GameObject sender, string owned)
	{
		return showYesNo(sender, "You already own " + owned + " cars of this bundle. Buy it anyway?", new string[] { "_OnBuy" });
	}

	public static GameObject ShowYouMustSignIn(GameObject sender)
	{
		return showYesNo(sender, "You must sign in to continue. Sign in now?", new string[] { "SignIn" });
	}

	public static GameObject ShowSignOutConfirmation(GameObject sender)
	{
		return showYesNo(sender, "Sign out?", new string[] { "DoSignOut" });
	}

	// Text input: the typed text goes with the callbacks.

	public static GameObject ShowEnterEmailMessage(GameObject sender, string seed)
	{
		return showInput(sender, "Enter your email", seed, "OnOK", "OnCancel");
	}

	public static GameObject ShowCaptchaMessage(GameObject sender, string captcha)
	{
		return showInput(sender, "Type the code: " + captcha, string.Empty, "OnOK", "OnCancel");
	}

	public static GameObject ShowPrivateMessage(GameObject sender, string text, string to)
	{
		return showInput(sender, "Message to " + to, text, "OnOK", "OnCancel");
	}

	public static GameObject ShowEnterNameMessage(GameObject sender, string seed)
	{
		return showInput(sender, "Enter your name", seed, "OnOK", "OnCancel");
	}

	public static GameObject ShowEnterPasswordMessage(GameObject sender)
	{
		return showInput(sender, "Enter the room password", string.Empty, "OnPasswordSubmit", "OnPasswordCancel");
	}

	/// <summary>
	/// Asks the reason and, in a second text box when the box has one, the days of the ban.
	/// </summary>
	public static GameObject ShowAdminBanMessage(Action<string, int> onDone)
	{
		Message m = showMessage(null, "Ban reason (and days)", "Ban", null, "Cancel", null, true, string.Empty);
		if (m == null)
			return null;
		m.onOkWithNumber = onDone;
		if (m.numberInput != null)
		{
			m.numberInput.gameObject.SetActive(true);
			m.numberInput.text = "1";
		}
		return m.gameObject;
	}

	public static GameObject ShowSendWarningMessage(Action<string> onDone)
	{
		Message m = showMessage(null, "Warning message", "Send", null, "Cancel", null, true, string.Empty);
		if (m == null)
			return null;
		m.onOk = onDone;
		return m.gameObject;
	}

	// Notices with one OK button.

	public static GameObject ShowPurchaseSuccessful(GameObject sender, string command)
	{
		return showOk(sender, "Purchase successful!", command);
	}

	public static GameObject ShowAntiOfflineHackPurchaseMsg(GameObject sender)
	{
		return showOk(sender, "Purchase Successful! Please wait for verification");
	}

	public static GameObject ShowPurchaseFailedError(GameObject sender, string error)
	{
		return showOk(sender, "Purchase failed: " + error);
	}

	public static GameObject ShowConsumedPurchaseFailed(GameObject sender, string error)
	{
		return showOk(sender, "Purchase could not be completed: " + error);
	}

	public static GameObject ShowCongratulationsYouOwn(GameObject sender, string carName)
	{
		return showOk(sender, "Congratulations! You own the " + carName);
	}

	public static GameObject ShowCongratulationsYouUnlocked(string carName)
	{
		return showOk(null, "Congratulations! You unlocked the " + carName);
	}

	public static GameObject ShowServerNotRespondingTryLater(GameObject sender)
	{
		return showOk(sender, "The server is not responding. Please try again later.");
	}

	public static GameObject ShowConnectThenTryAgain(GameObject sender)
	{
		return showOk(sender, "No internet connection. Please connect and try again.");
	}

	public static GameObject ShowProfileIsReloaded(GameObject sender)
	{
		return showOk(sender, "Another account signed in: its profile is loaded.");
	}

	public static GameObject ShowClaimFailed(GameObject sender)
	{
		return showOk(sender, "The reward could not be claimed. Please try again later.");
	}

	public static GameObject ShowNoRatingSelected(GameObject sender)
	{
		return showOk(sender, "Please choose a rating.");
	}

	public static GameObject ShowEnterTextToProceed(GameObject sender)
	{
		return showOk(sender, "Please write your review first.");
	}

	public static GameObject ShowUserIsBlockedMessage(GameObject sender, string name)
	{
		return showOk(sender, name + " is blocked.");
	}

	public static GameObject ShowGoogleInAppDebugLabel(GameObject sender, string text)
	{
		return showOk(sender, text);
	}

	public static GameObject ShowBanMessage(GameObject sender, string message, long timeLeft, int banType)
	{
		TimeSpan left = TimeSpan.FromSeconds(timeLeft);
		return showOk(sender, "You are banned from messages: " + message + "\nTime left: " + (int)left.TotalDays + "d " + left.Hours + "h " + left.Minutes + "m");
	}

	public static GameObject ShowDontSkipVideoAd()
	{
		return showOk(null, "Watch the whole video to get the reward.");
	}

	public static GameObject ShowNoAdAvailable()
	{
		return showOk(null, "No video is available right now. Please try again later.");
	}

	public static GameObject CannotFindRoom()
	{
		return showOk(null, "The room can not be found.");
	}

	public static GameObject ShowYouDontHaveSoccerArena()
	{
		return showOk(null, "You need the Soccer Arena to join this room.");
	}

	public static GameObject ShowDriftClubIsNotAvailableInOffline()
	{
		return showOk(null, "The drift club is not available offline.");
	}

	public static GameObject ShowDriftOnlineIsNotAvailableForOffline(string error)
	{
		return showOk(null, "Online drift is not available offline.");
	}

	public static GameObject ShowDriftOnlineIsNotAvailableForBadToken(string error)
	{
		return showOk(null, "Online drift is not available: " + error);
	}

	public static GameObject ShowYouAreNotInClubMessage()
	{
		return showOk(null, "You are not in a club.");
	}

	public static GameObject ShowHowToUseInvite()
	{
		return showOk(null, "Press a player's name in the chat to invite them.");
	}

	public static GameObject ShowHowToUseMute()
	{
		return showOk(null, "Press a player's name in the chat to mute them.");
	}

	public static GameObject ShowWrongPasswordMessage()
	{
		return showOk(null, "Wrong password.");
	}

	public static GameObject ShowGameIsOldVersion()
	{
		return showOk(null, "This room runs an older version of the game.");
	}

	public static GameObject ShowUpdateToJoin()
	{
		return showOk(null, "Update the game to join this room.");
	}

	public static GameObject ShowRoomIsFull()
	{
		return showOk(null, "The room is full.");
	}

	public static GameObject ShowLessThanTwoMinutesLeft()
	{
		return showOk(null, "Less than two minutes are left in this race.");
	}

	public static GameObject ShowGiftBan()
	{
		return showOk(null, "You are banned from sending gifts.");
	}

	public static GameObject ShowReviewBan()
	{
		return showOk(null, "You are banned from writing reviews.");
	}

	public static GameObject ShowSpeedHackDetected()
	{
		return showOk(null, "Speed hack detected.");
	}

	public static GameObject ShowNoMemberSelected()
	{
		return showOk(null, "No member is selected.");
	}

	public static GameObject ShowFailedToJoinRoom()
	{
		return showOk(null, "Failed to join the room.");
	}

	#endregion
}
