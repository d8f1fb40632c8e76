// Working replacement for the DOTween library: ease curves and path options.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Only five eases exist here, and Linear is 0, whereas DOTween's Ease enum starts with Unset,
    /// so the numeric values differ.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutExpo,
        InOutExpo,
        OutBack
    }

    public enum PathType
    {
        CatmullRom
    }

    public enum PathMode
    {
        TopDown2D
    }

    internal static class EaseCurves
    {
        // Maps linear progress t (0..1) to eased progress.
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f)
                    {
                        return 0f;
                    }
                    if (t >= 1f)
                    {
                        return 1f;
                    }
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : 1f - (float)Math.Pow(2, 10 - 20 * t) / 2f;
                case Ease.OutBack:
                    const float overshoot = 1.70158f;
                    float u = t - 1f;
                    return 1f + (overshoot + 1f) * u * u * u + overshoot * u * u;
                default:
                    return t * (2f - t);
            }
        }
    }
}
