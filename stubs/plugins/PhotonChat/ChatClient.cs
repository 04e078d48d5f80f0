// Stands in for Photon Chat (namespace ExitGames.Client.Photon.Chat) as ChatManager and ChatRoom call it. All the
// ChatClients of the process share one in-process chat server. Connect succeeds; Subscribe joins channels and
// brings their recent history; PublishMessage reaches every connected client subscribed to the channel (the
// sender too), SendPrivateMessage the client(s) with the target UserId and, as in Photon, the sender; a status set
// by SetOnlineStatus reaches the clients that added the user as a friend. A value crosses the server in its sent
// form (PhotonPeer.RegisterType's methods), and each client's listener hears of it in that client's Service().
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.Chat
{
	public enum ChatState { Uninitialized, ConnectingToFrontEnd, ConnectedToFrontEnd, Disconnected }

	public static class ChatUserStatus
	{
		public const int Offline = 0;
		public const int Online = 2;
		public const int Playing = 6;

		public static string GetString(int status)
		{
			switch (status)
			{
				case Offline: return "Offline";
				case Online: return "Online";
				case Playing: return "Playing";
				default: return "Status(" + status + ")";
			}
		}
	}

	public class AuthenticationValues
	{
		public string UserId { get; set; }
	}

	public interface IChatClientListener
	{
		void DebugReturn(DebugLevel level, string message);
		void OnDisconnected();
		void OnConnected();
		void OnChatStateChange(ChatState state);
		void OnGetMessages(string channelName, string[] senders, object[] messages);
		void OnPrivateMessage(string sender, object message, string channelName);
		void OnSubscribed(string[] channels, bool[] results);
		void OnUnsubscribed(string[] channels);
		void OnStatusUpdate(string user, int status, bool gotMessage, object message);
	}

	public class ChatChannel
	{
		public readonly string Name;
		public readonly List<string> Senders = new List<string>();
		public readonly List<object> Messages = new List<object>();
		public bool IsPrivate { get; internal set; }

		public ChatChannel(string name) { Name = name; }

		public int MessageCount { get { return Messages.Count; } }

		public void Add(string[] senders, object[] messages)
		{
			Senders.AddRange(senders);
			Messages.AddRange(messages);
		}

		public void ClearMessages()
		{
			Senders.Clear();
			Messages.Clear();
		}
	}

	public class ChatClient
	{
		const int HistoryKept = 100;
		static readonly List<ChatClient> online = new List<ChatClient>();
		static readonly Dictionary<string, List<KeyValuePair<string, object>>> history = new Dictionary<string, List<KeyValuePair<string, object>>>();

		readonly IChatClientListener listener;
		readonly Queue<Action> incoming = new Queue<Action>();
		readonly HashSet<string> subscribed = new HashSet<string>();
		readonly HashSet<string> friends = new HashSet<string>();
		int status = ChatUserStatus.Offline;
		object statusMessage;

		public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();
		public readonly Dictionary<string, ChatChannel> PrivateChannels = new Dictionary<string, ChatChannel>();
		public ChatState State { get; private set; }
		public string UserId { get; private set; }

		/// <summary>
		/// The protocol argument is ignored in this stub, while Photon Chat's ChatClient uses it to
		/// choose the transport of its connection.
		/// </summary>
		public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
		{
			this.listener = listener;
		}

		// A fresh start of the in-process chat server for a test or the host: no client connected, no history.
		public static void SimulateServerRestart()
		{
			foreach (var client in online.ToList()) client.StopThread();
			history.Clear();
		}

		public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }
		public bool IsConnecting { get { return State == ChatState.ConnectingToFrontEnd; } }

		public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
		{
			if (IsConnecting || CanChat) return false;
			UserId = authValues != null && !string.IsNullOrEmpty(authValues.UserId) ? authValues.UserId : Guid.NewGuid().ToString();
			State = ChatState.ConnectingToFrontEnd;
			online.Add(this);
			incoming.Enqueue(() =>
			{
				if (State != ChatState.ConnectingToFrontEnd) return;
				State = ChatState.ConnectedToFrontEnd;
				status = ChatUserStatus.Online;
				Broadcast(status, null);
				listener.OnConnected();
				listener.OnChatStateChange(State);
			});
			return true;
		}

		// Calls the listener for everything the server sent since the last call.
		public void Service()
		{
			for (int n = incoming.Count; n > 0; n--) incoming.Dequeue()();
		}

		public void Disconnect()
		{
			if (State == ChatState.Uninitialized || State == ChatState.Disconnected) return;
			StopThread();
			incoming.Enqueue(() =>
			{
				listener.OnChatStateChange(State);
				listener.OnDisconnected();
			});
		}

		// Drops the connection without callbacks; the server sees the user go offline.
		public void StopThread()
		{
			if (online.Remove(this)) Broadcast(ChatUserStatus.Offline, null);
			subscribed.Clear();
			State = ChatState.Disconnected;
		}

		public bool Subscribe(string[] channels, int messagesFromHistory = 0)
		{
			if (!Ready("Subscribe") || channels == null || channels.Length == 0) return false;
			subscribed.UnionWith(channels);
			incoming.Enqueue(() =>
			{
				foreach (var name in channels)
				{
					if (!PublicChannels.ContainsKey(name)) PublicChannels[name] = new ChatChannel(name);
				}
				// Every channel is reported as subscribed here. In Photon Chat these results come
				// from the server's answer.
				listener.OnSubscribed(channels, channels.Select(c => true).ToArray());
				foreach (var name in channels)
				{
					List<KeyValuePair<string, object>> kept;
					if (messagesFromHistory == 0 || !history.TryGetValue(name, out kept) || kept.Count == 0) continue;
					var last = kept.Skip(messagesFromHistory < 0 ? 0 : Math.Max(0, kept.Count - messagesFromHistory)).ToList();
					Receive(name, last.Select(m => m.Key).ToArray(), last.Select(m => m.Value).ToArray());
				}
			});
			return true;
		}

		public bool Unsubscribe(string[] channels)
		{
			if (!Ready("Unsubscribe") || channels == null) return false;
			subscribed.ExceptWith(channels);
			incoming.Enqueue(() =>
			{
				foreach (var name in channels) PublicChannels.Remove(name);
				listener.OnUnsubscribed(channels);
			});
			return true;
		}

		public bool PublishMessage(string channelName, object message)
		{
			if (!Ready("PublishMessage") || string.IsNullOrEmpty(channelName) || message == null) return false;
			if (!subscribed.Contains(channelName))
			{
				listener.DebugReturn(DebugLevel.ERROR, "PublishMessage: not subscribed to channel " + channelName);
				return false;
			}
			var sent = PhotonPeer.Write(message);
			List<KeyValuePair<string, object>> kept;
			if (!history.TryGetValue(channelName, out kept)) history[channelName] = kept = new List<KeyValuePair<string, object>>();
			kept.Add(new KeyValuePair<string, object>(UserId, sent));
			if (kept.Count > HistoryKept) kept.RemoveAt(0);
			var sender = UserId;
			foreach (var client in online.Where(c => c.subscribed.Contains(channelName)).ToList())
			{
				client.incoming.Enqueue(() => client.Receive(channelName, new[] { sender }, new[] { sent }));
			}
			return true;
		}

		public bool SendPrivateMessage(string target, object message)
		{
			if (!Ready("SendPrivateMessage") || string.IsNullOrEmpty(target) || message == null) return false;
			var sent = PhotonPeer.Write(message);
			var sender = UserId;
			foreach (var client in online.Where(c => c == this || c.UserId == target).ToList())
			{
				client.incoming.Enqueue(() => client.ReceivePrivate(sender, target, sent));
			}
			return true;
		}

		public bool TryGetChannel(string channelName, bool isPrivate, out ChatChannel channel)
		{
			channel = null;
			return channelName != null && (isPrivate ? PrivateChannels : PublicChannels).TryGetValue(channelName, out channel);
		}

		public bool SetOnlineStatus(int status) { return SetStatus(status, null, false); }

		public bool SetOnlineStatus(int status, object message) { return SetStatus(status, message, true); }

		// The server answers with the current status of each added friend who is online.
		public bool AddFriends(string[] friends)
		{
			if (!Ready("AddFriends") || friends == null) return false;
			this.friends.UnionWith(friends);
			foreach (var friend in online.Where(c => c != this && friends.Contains(c.UserId)).ToList())
			{
				int friendStatus = friend.status;
				object sent = friend.statusMessage;
				string user = friend.UserId;
				incoming.Enqueue(() => listener.OnStatusUpdate(user, friendStatus, sent != null, PhotonPeer.Read(sent)));
			}
			return true;
		}

		public bool RemoveFriends(string[] friends)
		{
			if (!Ready("RemoveFriends") || friends == null) return false;
			this.friends.ExceptWith(friends);
			return true;
		}

		bool Ready(string operation)
		{
			if (CanChat) return true;
			listener.DebugReturn(DebugLevel.WARNING, operation + " called while not connected: " + State);
			return false;
		}

		bool SetStatus(int newStatus, object message, bool withMessage)
		{
			if (!Ready("SetOnlineStatus")) return false;
			status = newStatus;
			if (withMessage) statusMessage = PhotonPeer.Write(message);
			Broadcast(status, withMessage ? statusMessage : null);
			return true;
		}

		void Broadcast(int newStatus, object sent)
		{
			var user = UserId;
			foreach (var client in online.Where(c => c != this && c.friends.Contains(user)).ToList())
			{
				client.incoming.Enqueue(() => client.listener.OnStatusUpdate(user, newStatus, sent != null, PhotonPeer.Read(sent)));
			}
		}

		void Receive(string channelName, string[] senders, object[] sent)
		{
			ChatChannel channel;
			if (!PublicChannels.TryGetValue(channelName, out channel)) return;
			var messages = sent.Select(PhotonPeer.Read).ToArray();
			channel.Add(senders, messages);
			listener.OnGetMessages(channelName, senders, messages);
		}

		// A private channel is named "<own user>:<other user>" on each side.
		void ReceivePrivate(string sender, string target, object sent)
		{
			var channelName = UserId + ":" + (sender == UserId ? target : sender);
			ChatChannel channel;
			if (!PrivateChannels.TryGetValue(channelName, out channel))
				PrivateChannels[channelName] = channel = new ChatChannel(channelName) { IsPrivate = true };
			var message = PhotonPeer.Read(sent);
			channel.Add(new[] { sender }, new[] { message });
			listener.OnPrivateMessage(sender, message, channelName);
		}
	}
}
