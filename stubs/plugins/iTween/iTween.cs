// Stands in for the iTween animation library as HoverCem, PlayMakerProxy and Shake use it: MoveTo and MoveBy
// driven by a Hashtable of arguments ("position" as Vector3 or Transform, "amount", "time", "delay",
// "looptype", "islocal", "looktarget", "oncomplete", "oncompletetarget"), and Stop. Each tween is a component
// on the moved object that moves it linearly over the time given (the only ease the game uses); when a
// non-looping tween ends, "oncomplete" is sent to the target object and the component removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }
	public enum LoopType { none, loop, pingPong }

	Vector3 from, to;
	float time, delay, elapsed;
	LoopType loopType;
	bool isLocal;
	object lookTarget;
	string onComplete;
	GameObject onCompleteTarget;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, true); }

	/// <summary>Stops every running tween.</summary>
	public static void Stop()
	{
		foreach (iTween t in FindObjectsOfType(typeof(iTween)))
			Destroy(t);
	}

	/// <summary>Stops the tweens running on target.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			Destroy(t);
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	static void Launch(GameObject target, Hashtable args, bool relative)
	{
		iTween t = target.AddComponent<iTween>();
		t.isLocal = relative || (args.Contains("islocal") && (bool)args["islocal"]);
		t.time = Mathf.Max(Number(args, "time", 1f), 0f);
		t.delay = Number(args, "delay", 0f);
		t.loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		t.lookTarget = args["looktarget"];
		t.onComplete = args["oncomplete"] as string;
		t.onCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
		t.from = t.isLocal ? target.transform.localPosition : target.transform.position;
		if (relative)
		{
			t.to = t.from + (args.Contains("amount") ? (Vector3)args["amount"] : Vector3.zero);
		}
		else
		{
			object p = args["position"];
			Transform pt = p as Transform;
			t.to = pt != null ? (t.isLocal ? pt.localPosition : pt.position) : (p is Vector3 ? (Vector3)p : t.from);
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float progress = time <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / time);
		Vector3 pos = Vector3.Lerp(from, to, progress);
		if (isLocal) transform.localPosition = pos; else transform.position = pos;

		Transform lookT = lookTarget as Transform;
		if (lookT != null) transform.LookAt(lookT);
		else if (lookTarget is Vector3) transform.LookAt((Vector3)lookTarget);

		if (progress < 1f) return;
		switch (loopType)
		{
			case LoopType.loop:
				elapsed = delay;
				break;
			case LoopType.pingPong:
				Vector3 swap = from; from = to; to = swap;
				elapsed = delay;
				break;
			default:
				Destroy(this);
				if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
					onCompleteTarget.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
				break;
		}
	}
}
