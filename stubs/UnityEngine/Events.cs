// Stand-in for the Unity engine (not Unity): UnityEngine.Events, listener lists that the scripts
// and buttons invoke.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneFor(Func<Delegate, Delegate> remap);
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        /// <summary>
        /// Empties the whole list. Unity's RemoveAllListeners removes only the listeners added from
        /// script and keeps the persistent ones set in the Inspector, which this stub never holds.
        /// </summary>
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                a();
            }
        }

        internal override UnityEventBase CloneFor(Func<Delegate, Delegate> remap)
        {
            UnityEvent copy = (UnityEvent)MemberwiseClone();
            copy.listeners = listeners.Select(l => (UnityAction)remap(l)).ToList();
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToArray())
            {
                a(arg0);
            }
        }

        internal override UnityEventBase CloneFor(Func<Delegate, Delegate> remap)
        {
            UnityEvent<T0> copy = (UnityEvent<T0>)MemberwiseClone();
            copy.listeners = listeners.Select(l => (UnityAction<T0>)remap(l)).ToList();
            return copy;
        }
    }
}
