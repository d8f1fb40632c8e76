// Working replacement for the DOTween library: the chain settings and the Transform / SpriteRenderer shortcuts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenChainExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class TweenShortcutExtensions
    {
        /// <summary>
        /// Unlike DOTween's move shortcuts, these take no optional snapping argument.
        /// </summary>
        public static Tweener DOMove(this Transform transform, Vector3 to, float duration)
        {
            return new Tweener(transform, duration, () => transform.position, v => transform.position = v, to, true, true, true);
        }

        public static Tweener DOMoveX(this Transform transform, float to, float duration)
        {
            return new Tweener(transform, duration, () => transform.position, v => transform.position = v, new Vector3(to, 0f, 0f), true, false, false);
        }

        public static Tweener DOMoveY(this Transform transform, float to, float duration)
        {
            return new Tweener(transform, duration, () => transform.position, v => transform.position = v, new Vector3(0f, to, 0f), false, true, false);
        }

        public static Tweener DOLocalMoveX(this Transform transform, float to, float duration)
        {
            return new Tweener(transform, duration, () => transform.localPosition, v => transform.localPosition = v, new Vector3(to, 0f, 0f), true, false, false);
        }

        public static Tweener DOScale(this Transform transform, float to, float duration)
        {
            return transform.DOScale(new Vector3(to, to, to), duration);
        }

        public static Tweener DOScale(this Transform transform, Vector3 to, float duration)
        {
            return new Tweener(transform, duration, () => transform.localScale, v => transform.localScale = v, to, true, true, true);
        }

        public static Tweener DOScaleY(this Transform transform, float to, float duration)
        {
            return new Tweener(transform, duration, () => transform.localScale, v => transform.localScale = v, new Vector3(0f, to, 0f), false, true, false);
        }

        public static Tweener DOFade(this SpriteRenderer renderer, float to, float duration)
        {
            return new Tweener(renderer, duration, () => new Vector3(renderer.color.a, 0f, 0f), v =>
            {
                Color c = renderer.color;
                c.a = v.x;
                renderer.color = c;
            }, new Vector3(to, 0f, 0f), true, false, false);
        }

        // Moves straight to the end while rising and falling numJumps times, each arc power high.
        public static Tweener DOJump(this Transform transform, Vector3 to, float power, int numJumps, float duration, bool snapping)
        {
            Action<Vector3> setter = v => transform.position = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
            // DOTween's DOJump returns a Sequence and makes snapping optional; here it is a single
            // Tweener whose arcs are the parabola power·4s(1−s), where s is the fraction through
            // the current jump: with numJumps 2 at eased t 0.25, s is 0.5 and the height is power.
            Tweener tweener = new Tweener(transform, duration, () => transform.position, setter, to, true, true, true);
            tweener.curve = (start, t) =>
            {
                float s = t * numJumps - (float)Math.Floor(t * numJumps);
                return Vector3.LerpUnclamped(start, to, t) + new Vector3(0f, power * 4f * s * (1f - s), 0f);
            };
            return tweener;
        }

        // Follows the waypoints from the current position, at a speed spread over the segment lengths.
        public static Tweener DOPath(this Transform transform, Vector3[] waypoints, float duration, PathType pathType, PathMode pathMode)
        {
            // Unlike DOTween, pathType and pathMode are ignored: the object always follows a
            // Catmull-Rom curve from its current position through the waypoints.
            Vector3 end = waypoints.Length > 0 ? waypoints[waypoints.Length - 1] : transform.position;
            Tweener tweener = new Tweener(transform, duration, () => transform.position, v => transform.position = v, end, true, true, true);
            tweener.curve = (start, t) =>
            {
                List<Vector3> points = new List<Vector3> { start };
                points.AddRange(waypoints);
                return PathPoint(points, Math.Max(0f, Math.Min(1f, t)));
            };
            return tweener;
        }

        private static Vector3 PathPoint(List<Vector3> points, float t)
        {
            int segments = points.Count - 1;
            float total = 0f;
            for (int i = 0; i < segments; i++)
            {
                total += Vector3.Distance(points[i], points[i + 1]);
            }
            if (segments < 1 || total <= 0f)
            {
                return points[points.Count - 1];
            }
            float remaining = t * total;
            for (int i = 0; i < segments; i++)
            {
                float length = Vector3.Distance(points[i], points[i + 1]);
                if (remaining <= length || i == segments - 1)
                {
                    float u = length > 0f ? Math.Min(1f, remaining / length) : 1f;
                    Vector3 p0 = points[Math.Max(0, i - 1)];
                    Vector3 p3 = points[Math.Min(segments, i + 2)];
                    return CatmullRom(p0, points[i], points[i + 1], p3, u);
                }
                remaining -= length;
            }
            return points[segments];
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }
    }
}
