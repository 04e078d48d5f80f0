using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs image downloads a few at a time and tells each task's onDone when it ends. Made on first use
/// and kept across scenes.
/// </summary>
public class DownloadManager : MonoBehaviour
{
	public const int MaxRunning = 4;

	private static DownloadManager instance;
	private Queue<DownloadTask> waiting = new Queue<DownloadTask>();
	private int running;

	static DownloadManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("DownloadManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<DownloadManager>();
			}
			return instance;
		}
	}

	public static void MyDownload(DownloadTask task)
	{
		if (task == null)
			return;
		Instance.waiting.Enqueue(task);
		Instance.startNext();
	}

	void startNext()
	{
		while (running < MaxRunning && waiting.Count > 0)
		{
			running++;
			StartCoroutine(download(waiting.Dequeue()));
		}
	}

	IEnumerator download(DownloadTask task)
	{
		WWW www = RequestManager.Get(task.url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
			task.texture = www.texture;
		else
			task.error = www.error;
		task.isDone = true;
		running--;
		if (task.onDone != null)
			task.onDone(task);
		startNext();
	}
}
