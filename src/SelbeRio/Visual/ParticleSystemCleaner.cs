using UnityEngine;

namespace SelbeRio.Visual
{
    /// <summary>
    /// Once the particle system on its object (or a child) has finished, raises
    /// ParticleSystemDone and destroys its object.
    /// </summary>
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        private bool _done;

        private void Update()
        {
            ParticleSystem particles = GetComponentInChildren<ParticleSystem>();
            if (_done || particles != null && particles.IsAlive())
            {
                return;
            }
            _done = true;
            RaiseParticleSystemDone();
            Destroy(gameObject);
        }
    }
}
