// Stand-in for the Unity engine, written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A list of listeners, called in the order they were added.</summary>
    public abstract class UnityEventBase
    {
        private readonly List<System.Delegate> m_Listeners = new List<System.Delegate>();

        protected void AddDelegate(System.Delegate d)
        {
            if (d != null) m_Listeners.Add(d);
        }

        /// <summary>A copy, so listeners may add or remove listeners while being called.</summary>
        protected System.Delegate[] Snapshot()
        {
            return m_Listeners.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void Invoke()
        {
            foreach (System.Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
