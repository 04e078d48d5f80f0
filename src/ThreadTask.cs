/*
 * Runs queued background jobs on one worker thread that belongs to a single persistent ThreadTasks
 * object. The static constructor finds or creates that object and starts the thread, ScheduleTask
 * appends jobs under a lock on the queue, and the thread drains the queue in order every 50 ms
 * until the run flag is cleared.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using UnityEngine;


/// <summary>
/// Base job type; subclasses put their work in DoThreadJob, which runs on the worker thread and not
/// on Unity's main thread.
/// </summary>
public class IThreadTask
{
    public virtual void DoThreadJob()
    {
        
    }
}

public class ThreadTasks : MonoBehaviour
{
    private Thread workerThread;
    /// <summary>
    /// Volatile so that the worker thread sees a false set by OnDestroy or Stop from the main
    /// thread and leaves its loop.
    /// </summary>
    private volatile bool run = false;

    public static ThreadTasks instance = null;

    private List<IThreadTask> toDo = new List<IThreadTask>();

    /// <summary>
    /// Runs on first use of any ThreadTasks static member, so the first ScheduleTask call is what
    /// creates the object and starts the worker; outside play mode no object is created.
    /// </summary>
    static ThreadTasks()
    {
        instance = FindObjectOfType<ThreadTasks>();

        if(instance == null && Application.isPlaying)
        {
            instance = new GameObject() { name = "ThreadTasks" }.AddComponent<ThreadTasks>();
        }

        if (instance != null)
        {
            instance.Init();
        }     
    }

    void Awake()
    {
        if (ThreadTasks.instance != null && ThreadTasks.instance != this)
        {
            Destroy(this.gameObject);
        }        

        DontDestroyOnLoad(this.gameObject);        
    }

    void OnDestroy()
    {
        run = false;        
    }

    void OnApplicationQuit()
    {
        Destroy(this.gameObject);
    }

    public void Init()
    {       
        run = true;
        workerThread = new Thread(Run);
        workerThread.Start();
    }

    public void Stop()
    {
        run = false;
    }

    public static void ScheduleTask(IThreadTask task)
    {
        // Takes the same lock the worker holds while draining, so a caller waits until the current
        // batch of jobs has finished.
        lock (instance.toDo)
        {
            instance.toDo.Add(task);
        }
    }

    private void Run()
    {
        Debug.Log("ThreadTasks starts");
        while (run)
        {
            try
            {
                lock (toDo)
                {
                    while (toDo.Count > 0)
                    {
                        IThreadTask task = toDo[0];
                        toDo.RemoveAt(0);
                        // Each job runs while its own object is locked, so other code that locks
                        // the same job object waits until the job completes.
                        lock (task)
                        {
                            task.DoThreadJob();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception ends the pass; the failing task was already removed, so the
                // remaining tasks run after the sleep.
                Debug.LogException(e);
            }                     

            Thread.Sleep(50);
        }
        Debug.Log("ThreadTasks ends");
    }
}
