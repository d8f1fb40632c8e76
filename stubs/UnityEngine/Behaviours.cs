// Stand-in for the Unity engine: Behaviour, MonoBehaviour (messages, Invoke, coroutines) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField]
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    EnabledChanged();
                }
            }
        }

        internal virtual void EnabledChanged()
        {
        }
    }

    // Awake, Start, Update, OnEnable, OnDisable, OnDestroy and OnTriggerEnter2D are found by name (see Engine.Send).
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override bool WantsAwake => true;

        internal override void EngineAwake()
        {
            Engine.Send(this, "Awake");
            if (enabled && !destroyed)
            {
                Engine.Send(this, "OnEnable");
            }
        }

        internal override void EnabledChanged()
        {
            if (awoken && gameObject.InScene && gameObject.activeInHierarchy)
            {
                Engine.Send(this, enabled ? "OnEnable" : "OnDisable");
            }
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, due = Engine.Now + time });
        }

        public void CancelInvoke()
        {
            Engine.Invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.Invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        // Runs the first step at once; the rest after Update, frame by frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            // A null routine is not checked here: the first Step throws a NullReferenceException,
            // which Step catches and logs, and a coroutine that is already done is returned.
            // Unity's StartCoroutine instead throws "routine is null" to the caller.
            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitFor;
        private double _resumeAt;
        private int _waitFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        // Never in the frame the wait began.
        internal bool Ready
        {
            get
            {
                if (Engine.FrameCount <= _waitFrame)
                {
                    return false;
                }
                switch (_waitFor)
                {
                    case WaitForSeconds _:
                        return Engine.Now >= _resumeAt - Engine.Epsilon;
                    case CustomYieldInstruction custom:
                        return !custom.keepWaiting;
                    case Coroutine other:
                        return other.done;
                    default:
                        return true;
                }
            }
        }

        internal void Stop()
        {
            done = true;
            Engine.Coroutines.Remove(this);
        }

        // Runs until the next yield that waits, or to the end.
        internal void Step()
        {
            try
            {
                while (!done)
                {
                    IEnumerator top = _stack.Peek();
                    if (!top.MoveNext())
                    {
                        _stack.Pop();
                        if (_stack.Count == 0)
                        {
                            Stop();
                        }
                        continue;
                    }
                    object current = top.Current;
                    if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                    {
                        _stack.Push(nested);
                        continue;
                    }
                    _waitFor = current;
                    _waitFrame = Engine.FrameCount;
                    if (current is WaitForSeconds wait)
                    {
                        _resumeAt = Engine.Now + wait.seconds;
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                Stop();
                Debug.LogException(e);
            }
        }
    }
}
