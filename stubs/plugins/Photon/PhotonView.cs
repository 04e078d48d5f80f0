// Stands in for PUN's PhotonView, Photon.MonoBehaviour (the base class giving photonView), PhotonTargets, the
// PunRPC attribute, PhotonMessageInfo, PhotonStream, GetPhotonView() and PUN's PhotonHandler, as the game's files
// use them. An RPC reaches the local copy of the view: the method of that name on each MonoBehaviour of the view's
// GameObject is called at once (with a PhotonMessageInfo appended when its last parameter takes one; an IEnumerator
// result runs as a coroutine). Remote players are simulated and run no scripts, so "Others" reaches no one here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public enum PhotonTargets { All, Others, AllBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	public readonly double timestamp;

	public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
	{
		sender = player;
		this.timestamp = timestamp;
		photonView = view;
	}
}

// Values written by OnPhotonSerializeView, read back in the same order.
public class PhotonStream
{
	readonly List<object> values = new List<object>();
	int next;

	public PhotonStream(bool write) { isWriting = write; }
	public bool isWriting { get; private set; }
	public bool isReading { get { return !isWriting; } }
	public int Count { get { return values.Count; } }
	public void SendNext(object obj) { if (isWriting) values.Add(obj); }
	public object ReceiveNext() { return !isWriting && next < values.Count ? values[next++] : null; }
}

public class PhotonView : Photon.MonoBehaviour
{
	public int ownerId;
	public int group;
	int viewIdField;
	int prefixField = -1;

	// The owner follows from the ID, as in PUN: IDs 1000 * n + x belong to player n (0: the scene, run by the master).
	public int viewID
	{
		get { return viewIdField; }
		set { viewIdField = value; ownerId = value / PhotonNetwork.MAX_VIEW_IDS; }
	}

	public int prefix
	{
		get { return prefixField == -1 ? PhotonNetwork.levelPrefix : prefixField; }
		set { prefixField = value; }
	}

	public PhotonPlayer owner { get { return PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ownerId); } }

	public bool isMine
	{
		get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (CanSend(methodName) && target != PhotonTargets.Others) Execute(methodName, parameters ?? new object[0]);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (CanSend(methodName) && targetPlayer != null && targetPlayer.isLocal) Execute(methodName, parameters ?? new object[0]);
	}

	bool CanSend(string methodName)
	{
		if (!PhotonNetwork.inRoom)
		{
			Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" is dropped.");
			return false;
		}
		return PhotonNetwork.CanSend(group);
	}

	void Execute(string methodName, object[] args)
	{
		var info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
		bool found = false;
		foreach (var behaviour in GetComponents<UnityEngine.MonoBehaviour>())
		{
			if (!behaviour) continue;
			foreach (var method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (method.Name != methodName) continue;
				var types = method.GetParameters().Select(p => p.ParameterType).ToArray();
				object[] call = null;
				if (Fits(types, args)) call = args;
				else if (types.Length == args.Length + 1 && types[args.Length] == typeof(PhotonMessageInfo) && Fits(types.Take(args.Length).ToArray(), args))
					call = args.Concat(new object[] { info }).ToArray();
				if (call == null) continue;
				found = true;
				object result;
				try { result = method.Invoke(behaviour, call); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
				var routine = result as IEnumerator;
				if (routine != null) behaviour.StartCoroutine(routine);
				break;
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s) of these types.");
	}

	static bool Fits(Type[] types, object[] args)
	{
		if (types.Length != args.Length) return false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == null ? types[i].IsValueType : !types[i].IsInstanceOfType(args[i])) return false;
		}
		return true;
	}
}

public static class GameObjectExtensions
{
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

// Runs the in-process server's answers each frame (created by PhotonNetwork, kept across scenes).
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update() { PhotonNetwork.Dispatch(); }
}
