// Stand-in for the engine's UnityEvent. Persistent calls (a target object, a method name and an
// optional fixed argument, as the editor stores them) are copied by Instantiate and re-pointed
// inside the copy; listeners added at run time are not.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        public class PersistentCall
        {
            public Object target;
            public string method;
            public string argument;
        }

        [SerializeField] private List<PersistentCall> calls = new List<PersistentCall>();

        /// <summary>The stand-in's own: what the editor does when a handler (and its fixed argument, if any) is chosen in the inspector.</summary>
        public void AddPersistentListener(Object target, string method, string argument = null) => calls.Add(new PersistentCall { target = target, method = method, argument = argument });

        protected void InvokePersistent(object argument)
        {
            foreach (PersistentCall call in calls.ToList())
                if (call.target) EngineLoop.CallMethod(call.target, call.method, call.argument ?? argument);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction listener in _listeners.ToList()) listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> listener in _listeners.ToList()) listener(arg0);
        }
    }
}
