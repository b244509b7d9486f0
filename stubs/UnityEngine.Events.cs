// Stand-in for the Unity engine (UnityEngine.Events), written for this project: UnityAction delegates
// and UnityEvents holding runtime listeners and the persistent calls a view sets.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();

        // Unity's persistent calls (set in a scene, here in a view): a public method on a component
        // with its fixed arguments; they run before the runtime listeners.
        internal readonly List<(Object target, MethodInfo method, object[] args)> persistent = new List<(Object, MethodInfo, object[])>();

        protected void InvokePersistent()
        {
            foreach (var p in persistent.ToArray())
            {
                if (!p.target) continue;
                try { p.method.Invoke(p.target, p.args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (Delegate d in calls.ToArray()) ((UnityAction)d)(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (Delegate d in calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase { }
}
