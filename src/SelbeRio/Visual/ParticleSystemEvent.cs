using System;
using UnityEngine;

namespace SelbeRio.Visual
{
    /// <summary>
    /// A behaviour that tells when its particle effect is done.
    /// </summary>
    public abstract class ParticleSystemEvent : MonoBehaviour
    {
        public event Action<ParticleSystemEvent> ParticleSystemDone;

        protected void RaiseParticleSystemDone()
        {
            ParticleSystemDone?.Invoke(this);
        }
    }
}
