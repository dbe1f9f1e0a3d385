// Stand-in for UnityEngine.Events: the delegates and runtime listener lists behind uGUI callbacks.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>
        /// Keeps the UnityAction or UnityAction&lt;T0&gt; delegates in the order they were added.
        /// Duplicates are kept, so a delegate added twice runs twice per Invoke.
        /// </summary>
        internal readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            calls.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            // Looping over a copy lets a listener add or remove listeners, or call
            // RemoveAllListeners, while the event is running; those changes apply from the next
            // Invoke.
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            // Works like the parameterless Invoke: each listener gets the same arg0, in the order
            // the listeners were added.
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
