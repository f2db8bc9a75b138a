// Stand-in for Unity's Component, Behaviour, MonoBehaviour and the coroutine yield types; the frame loop lives in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        /// <summary>
        /// Read-only here, unlike Unity's Component.tag, which can also be set.
        /// </summary>
        public string tag => go.tag;
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        [NonSerialized] internal bool live;     // OnEnable called and OnDisable not yet

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (value) Engine.Wake(this);
                else if (live) { live = false; Engine.Send(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => enabledField && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
        [NonSerialized] internal List<Routine> routines = new List<Routine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started on {GetType().Name}: no such method."); return null; }
            return Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var r in routines.ToArray()) if (r.name == methodName) r.Stop();
        }
        public void StopAllCoroutines() { foreach (var r in routines.ToArray()) r.Stop(); }

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Invocation(this, methodName, Engine.now + time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Invocation(this, methodName, Engine.now + time, repeatRate));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName);
        public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => i.owner == (object)this && i.name == methodName);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Routine r;
        internal Coroutine(Routine r) { this.r = r; }
    }

    // A yield that waits while keepWaiting is true (WWW is one).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    internal sealed class Routine
    {
        internal readonly MonoBehaviour owner;
        internal readonly string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double resumeAt;
        internal bool done;

        internal Routine(MonoBehaviour owner, IEnumerator e, string name) { this.owner = owner; this.name = name; stack.Push(e); }
        internal void Stop() { done = true; owner.routines.Remove(this); }
    }

    internal sealed class Invocation
    {
        internal readonly MonoBehaviour owner;
        internal readonly string name;
        internal double at;
        internal readonly float rate;
        internal Invocation(MonoBehaviour owner, string name, double at, float rate) { this.owner = owner; this.name = name; this.at = at; this.rate = rate; }
    }
}
