/*
 * A persistent singleton that runs queued actions on Unity's main thread. Any thread can call
 * AddAction, which enqueues onto the shared static queue under a lock. A coroutine started in
 * Awake empties the queue every 0.1 s of real time, running each action while it still holds the
 * lock. The component also forwards application focus and quit events to other handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoOnMainThread : MonoBehaviour
{
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    private void Awake()
    {
        // A second instance destroys its own GameObject, so only the first keeps running the
        // queue.
        DoOnMainThread[] objs = FindObjectsOfType<DoOnMainThread>();

        if (objs.Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        StartCoroutine(MyFixedUpdate());
    }

    private IEnumerator MyFixedUpdate()
    {
        while (true)
        {
            // Actions run inside the lock, so other threads calling AddAction wait for the batch.
            // Because the lock is reentrant, an action that queues another on this thread has it
            // run in the same pass.
            lock (ExecuteOnMainThread)
            {
                while (ExecuteOnMainThread.Count > 0)
                {
                    Action action = ExecuteOnMainThread.Dequeue();
                    if (action != null)
                    {
                        action();
                    }
                    else
                    {
                        MyDebug.LogError("DoOnMainThread action == null");
                    }
                }
            }

            // Realtime waiting keeps the queue running even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    public static void AddAction(Action action)
    {
        // A null action is still enqueued after this log; the loop logs it again and skips it.
        if (action == null) { Debug.LogError("AddAction == null"); }
        lock (ExecuteOnMainThread)
        {
            ExecuteOnMainThread.Enqueue(action);
        }
    }

    public static void Clear()
    {
        lock (ExecuteOnMainThread)
        {
            ExecuteOnMainThread.Clear();
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        MyAppodeal.OnApplicationFocus(focusStatus);
        MyOpenURL.OnApplicationFocus(focusStatus);
    }

    private void OnApplicationQuit()
    { 
        MApplication.instance.OnApplicationQuit();
    }
}
