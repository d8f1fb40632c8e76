// Stand-in for the Unity engine: plain 2D colliders (box, circle) and point queries; shapes ignore rotation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>
        /// Centre is the transform position alone, while Unity's Collider2D also adds its offset
        /// property, which this stub has no field for.
        /// </summary>
        internal Vector2 Centre => transform.position;

        public abstract bool OverlapPoint(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal Vector2 HalfSize
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f);
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 c = Centre, h = HalfSize;
            return Math.Abs(point.x - c.x) <= h.x && Math.Abs(point.y - c.y) <= h.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 c = Centre;
            float dx = point.x - c.x, dy = point.y - c.y;
            return dx * dx + dy * dy <= WorldRadius * WorldRadius;
        }
    }

    public static class Physics2D
    {
        // Latest created first.
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            List<Collider2D> found = Live().FindAll(c => c.OverlapPoint(point));
            found.Reverse();
            return found.ToArray();
        }

        // Enabled colliders on active objects in the scene, in creation order.
        internal static List<Collider2D> Live()
        {
            var live = new List<Collider2D>();
            foreach (Component c in Engine.Components)
            {
                if (c is Collider2D collider && collider.enabled && !collider.destroyed && collider.gameObject.activeInHierarchy && collider.gameObject.InScene)
                {
                    live.Add(collider);
                }
            }
            return live;
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float dx = ca.Centre.x - cb.Centre.x, dy = ca.Centre.y - cb.Centre.y, r = ca.WorldRadius + cb.WorldRadius;
                return dx * dx + dy * dy < r * r;
            }
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
            {
                return Math.Abs(ba.Centre.x - bb.Centre.x) < ba.HalfSize.x + bb.HalfSize.x
                    && Math.Abs(ba.Centre.y - bb.Centre.y) < ba.HalfSize.y + bb.HalfSize.y;
            }
            BoxCollider2D box = a as BoxCollider2D ?? b as BoxCollider2D;
            CircleCollider2D circle = a as CircleCollider2D ?? b as CircleCollider2D;
            if (box == null || circle == null)
            {
                return false;
            }
            Vector2 centre = circle.Centre, boxCentre = box.Centre, half = box.HalfSize;
            float nx = Mathf.Clamp(centre.x, boxCentre.x - half.x, boxCentre.x + half.x);
            float ny = Mathf.Clamp(centre.y, boxCentre.y - half.y, boxCentre.y + half.y);
            float ex = centre.x - nx, ey = centre.y - ny;
            return ex * ex + ey * ey < circle.WorldRadius * circle.WorldRadius;
        }
    }
}
