// Stand-in for Unity's UnityEvent and UnityAction (Unity's engine is not available here): listeners added in code and calls wired in a view are really called by Invoke.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        sealed class PersistentCall { public Object target; public string methodName; public object argument; }
        List<PersistentCall> persistentCalls = new List<PersistentCall>();

        // Host side: a call wired in a view (Unity's persistent listener): a public method of the target by name, with a fixed argument or the event's own.
        public void AddPersistentCall(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                var args = call.argument != null ? new[] { call.argument } : eventArgs;
                var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(m => m.Name == call.methodName && !m.IsGenericMethod)
                    .OrderBy(m => m.GetParameters().Length == args.Length ? 0 : 1)
                    .FirstOrDefault(m => m.GetParameters().Length == args.Length || m.GetParameters().Length == 0);
                if (method == null) { Debug.LogWarning("UnityEvent: no method " + call.methodName + " on " + call.target); continue; }
                var ps = method.GetParameters();
                var values = ps.Length == 0 ? new object[0] : ps.Select((p, i) => PlayerLoop.Convert(args[i], p.ParameterType)).ToArray();
                try { method.Invoke(call.target, values); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction call) { calls += call; }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            calls?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { InvokePersistent(new object[] { arg0 }); }
    }
}
