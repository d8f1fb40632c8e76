// Working replacement for the DOTween library: the one behaviour that advances every live tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal class TweenUpdater : MonoBehaviour
    {
        private static TweenUpdater _instance;
        private static readonly List<Tween> Tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            // Made on first use, and again if the host has destroyed it.
            if (_instance == null)
            {
                Tweens.RemoveAll(t => !t.IsRunning);
                GameObject holder = new GameObject("[DOTween]");
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<TweenUpdater>();
            }
            Tweens.Add(tween);
        }

        private void Update()
        {
            foreach (Tween tween in Tweens.ToArray())
            {
                tween.Step(Time.deltaTime);
            }
            Tweens.RemoveAll(t => t.finished);
        }
    }
}
