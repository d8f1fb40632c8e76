// Working replacement for the DOTween library: tweens that run on the engine stand-in's game time.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal readonly UnityEngine.Object target;
        internal readonly float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool finished;
        private float _elapsed;
        private bool _started;

        internal Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenUpdater.Add(this);
        }

        // A tween stops when it completes, is killed or its target is destroyed.
        internal bool IsRunning
        {
            get { return !finished && target != null; }
        }

        public void Kill(bool complete = false)
        {
            if (!IsRunning)
            {
                finished = true;
                return;
            }
            finished = true;
            if (complete)
            {
                if (!_started)
                {
                    _started = true;
                    Begin();
                }
                Apply(1f);
                onComplete?.Invoke();
            }
        }

        public CustomYieldInstruction WaitForCompletion()
        {
            return new TweenCompletion(this);
        }

        internal void Step(float deltaTime)
        {
            if (!IsRunning)
            {
                finished = true;
                return;
            }
            _elapsed += deltaTime;
            if (_elapsed < delay)
            {
                return;
            }
            if (!_started)
            {
                _started = true;
                Begin();
            }
            float t = duration > 0f ? Math.Min(1f, (_elapsed - delay) / duration) : 1f;
            Apply(EaseCurves.Evaluate(ease, t));
            if (t >= 1f)
            {
                finished = true;
                onComplete?.Invoke();
            }
        }

        // Captures the start value when the tween starts running (after its delay).
        internal virtual void Begin()
        {
        }

        // Sets the target to the value at eased progress t.
        internal virtual void Apply(float t)
        {
        }
    }

    // A tween of a Vector3 value (or one float carried in x); only the driven components are written.
    public class Tweener : Tween
    {
        private readonly Func<Vector3> _getter;
        private readonly Action<Vector3> _setter;
        private readonly Vector3 _end;
        private readonly bool _x, _y, _z;
        private Vector3 _start;
        private bool _hasFrom;
        // Value at eased progress t from the start value; null means a straight line to the end value.
        internal Func<Vector3, float, Vector3> curve;

        internal Tweener(UnityEngine.Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, bool x, bool y, bool z)
            : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _end = end;
            _x = x;
            _y = y;
            _z = z;
        }

        public Tweener From(float fromValue)
        {
            _start = Driven(_getter(), new Vector3(fromValue, fromValue, fromValue));
            _hasFrom = true;
            _setter(_start);
            return this;
        }

        internal override void Begin()
        {
            if (!_hasFrom)
            {
                _start = _getter();
            }
        }

        internal override void Apply(float t)
        {
            Vector3 value = curve != null ? curve(_start, t) : Vector3.LerpUnclamped(_start, _end, t);
            _setter(Driven(_getter(), value));
        }

        private Vector3 Driven(Vector3 current, Vector3 value)
        {
            return new Vector3(_x ? value.x : current.x, _y ? value.y : current.y, _z ? value.z : current.z);
        }
    }

    internal class TweenCompletion : CustomYieldInstruction
    {
        private readonly Tween _tween;

        internal TweenCompletion(Tween tween)
        {
            _tween = tween;
        }

        public override bool keepWaiting
        {
            get { return _tween.IsRunning; }
        }
    }
}
