/*
 * Hands work from any thread to Unity's main thread: InvokeAction appends to a locked queue, and
 * the Update the engine calls each frame drains it in arrival order. The one instance lives on a
 * kept object under AUPHolder.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AUP
{
    //runs actions queued from any thread on the main thread
    public class Dispatcher : MonoBehaviour
    {
        private static Dispatcher instance = null;
        private static GameObject container = null;

        private readonly Queue<Action> actions = new Queue<Action>();

        public static Dispatcher GetInstance()
        {
            if (instance == null)
            {
                container = new GameObject();
                container.name = "Dispatcher";
                instance = container.AddComponent(typeof(Dispatcher)) as Dispatcher;
                DontDestroyOnLoad(instance.gameObject);
                instance.gameObject.transform.SetParent(AUPHolder.GetInstance().gameObject.transform);
            }
            return instance;
        }

        public void InvokeAction(Action action)
        {
            lock (actions)
            {
                actions.Enqueue(action);
            }
        }

        //run the queue in order, an action may queue another
        private void Update()
        {
            while (true)
            {
                Action action;
                lock (actions)
                {
                    if (actions.Count == 0)
                    {
                        return;
                    }
                    action = actions.Dequeue();
                }
                // Runs outside the lock, so an action can call InvokeAction without blocking; what
                // it queues runs in this same Update, because the loop stops only on an empty
                // queue.
                action();
            }
        }
    }
}
