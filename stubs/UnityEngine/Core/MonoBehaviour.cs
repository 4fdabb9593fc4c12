// Stand-in for the Unity engine's MonoBehaviour, Coroutine and the yield instructions. The engine's
// messages (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy,
// OnApplicationFocus/Pause/Quit) are found by name through reflection, private ones included, and
// called by EngineHost. Coroutines run their first step at StartCoroutine and then resume in the
// frame loop according to what they yield; deactivating the object stops them. Invoke and
// InvokeRepeating call a method by name after game time passes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool live;       // OnEnable called and not yet OnDisable
        internal bool started;

        public bool useGuiLayout { get; set; } = true;

        // Awake on first activation, then OnEnable/OnDisable to match enabled && activeInHierarchy.
        internal void EngineRefresh()
        {
            if (isDestroyed || m_GameObject == null || EngineHost.Building)
            {
                return;
            }
            bool active = m_GameObject.activeInHierarchy;
            if (!active)
            {
                EngineHost.StopCoroutinesOf(this, null);
            }
            if (active && !awoken)
            {
                awoken = true;
                EngineHost.CallMethod(this, "Awake", null, false);
                if (isDestroyed)
                {
                    return;
                }
                active = m_GameObject.activeInHierarchy;
            }
            bool want = active && m_Enabled && awoken;
            if (want && !live)
            {
                live = true;
                EngineHost.CallMethod(this, "OnEnable", null, false);
            }
            else if (!want && live)
            {
                live = false;
                EngineHost.CallMethod(this, "OnDisable", null, false);
            }
        }

        public static void print(object message) => Debug.Log(message);

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (isDestroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            EngineHost.StartRoutine(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = EngineHost.InvokeForResult(this, methodName, value);
            if (result is IEnumerator e)
            {
                Coroutine co = StartCoroutine(e);
                if (co != null)
                {
                    co.methodName = methodName;
                }
                return co;
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutinesOf(this, c => c.root == routine);

        public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutinesOf(this, c => c == routine);

        public void StopCoroutine(string methodName) => EngineHost.StopCoroutinesOf(this, c => c.methodName == methodName);

        public void StopAllCoroutines() => EngineHost.StopCoroutinesOf(this, null);

        // ---- Invoke ----

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);

        /// <summary>
        /// Rates at or below 0.00001 are raised to 0.00001 here, so the call always repeats. Unity
        /// throws a UnityException for a small positive rate and treats a rate of 0 as a single
        /// call, like Invoke.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineHost.AddInvoke(this, methodName, time, Math.Max(repeatRate, 0.00001f));

        public void CancelInvoke() => EngineHost.CancelInvokes(this, null);

        public void CancelInvoke(string methodName) => EngineHost.CancelInvokes(this, methodName);

        public bool IsInvoking() => EngineHost.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => EngineHost.IsInvoking(this, methodName);
    }

    public class YieldInstruction
    {
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal bool done;
        internal Wait wait;
        internal double waitUntil;
        internal int stamp;        // frame phase at which it yielded
        internal long fixedStamp;  // fixed step at which it yielded
        internal Coroutine waitFor;

        internal enum Wait { Frame, Seconds, Realtime, Fixed, EndOfFrame, Routine }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                {
                    until = Time.unscaledTimeAsDouble + waitTime;
                }
                if (Time.unscaledTimeAsDouble + 1e-6 >= until)
                {
                    until = -1;
                    return false;
                }
                return true;
            }
        }

        public override void Reset() => until = -1;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }
}
