using UnityEngine;

namespace SelbeRio.Interface.DRM.SecurityBytes
{
    /// <summary>
    /// Backend that asks SecurityBytes for support and purchase state
    /// </summary>
    [System.Obsolete]
    class SecurityBytesBackend : Common.DRM.CommonBackend.DRMBackend
    {
        /// <summary>
        /// DRM adds only backends that return true, so it never picks this one.
        /// </summary>
        public override bool ShouldBeUsed { get { return false; } }
        override public void Initialize()
        {
            //Nothing to do here, is contolled from user scripts for now
        }

        public override void CleanUp()
        {
        }

        /// <summary>
        /// Always reports not purchased, and skips the base listener check.
        /// </summary>
        public override void QueryPurchaseStatus()
        {

            Debug.Log("Returning false");
            Purchased = false;
            DispatchPurchased();
        }

        public override void QuerySupport()
        {
            Supported = true;
            DispatchSupport();
        }
    }
}
