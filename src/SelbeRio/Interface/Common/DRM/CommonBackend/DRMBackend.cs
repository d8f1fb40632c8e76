using UnityEngine;


namespace SelbeRio.Interface.Common.DRM.CommonBackend
{
    /// <summary>
    /// Base for DRMBackends so we can query them for data once ready, wrapper to be used by backend to dispatch results
    /// </summary>
    public abstract class DRMBackend
    {
        /// <summary>
        /// response carries the Supported or Purchased value; target lets one handler serve several
        /// backends.
        /// </summary>
        public delegate void DRMBackendListener(bool response, DRMBackend target);

        /// <summary>
        /// Backend dispatches when support is confirmed or denied
        /// </summary>
        public event DRMBackendListener SuportStatusUpdated
        {
            // Subscribing sets the flag that the query methods check. Removing a handler never
            // clears it, so after one subscription queries are always allowed.
            add
            {
                HasSupportListener = true;
                InternalSuportStatusUpdated += value;
            }
            remove
            {
                InternalSuportStatusUpdated -= value;
            }
        }

        /// <summary>
        /// Backend dispatches when purchase is confirmed or denied
        /// </summary>
        public event DRMBackendListener PurchaseStatusUpdated
        {
            add
            {
                HasPurchaseListener = true;
                InternalPurchaseStatusUpdated += value;
            }
            remove
            {
                InternalPurchaseStatusUpdated -= value;
            }
        }

        /// <summary>
        /// Caller should set this value when query is finished to indicate DRM is supported
        /// </summary>
        public bool Supported { get; protected set; }

        /// <summary>
        /// Caller should set this value when query is finished to indicate DRM is purchased
        /// </summary>
        public bool Purchased { get; protected set; }

        /// <summary>
        /// Indicates if this backend sohuld be used.
        /// </summary>
        public abstract bool ShouldBeUsed { get; }

        /// <summary>
        /// Caller should call when it wants to start DRM quering process
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Called when backend is unloaded from environment, should deregister listeners etc
        /// </summary>
        public abstract void CleanUp();


        /// <summary>
        /// Set only by the event add accessors.
        /// </summary>
        private bool HasPurchaseListener, HasSupportListener;

        /// <summary>
        /// Query purchase status, caller backend should set Purchased property and call DispatchPurchased
        /// </summary>
        public virtual void QueryPurchaseStatus()
        {
            // Overrides call this first, so the guard runs before a query starts; a result
            // dispatched synchronously would otherwise reach no one.
            if (!HasPurchaseListener)
                throw new System.Exception("Do not query purhcase status before adding a listener for it, result might come back before you can add it!");
        }
        /// <summary>
        /// Query support status, caller backend should set Supported property and call DispatchSupport
        /// </summary>
        public virtual void QuerySupport()
        {
            if (!HasSupportListener)
                throw new System.Exception("Do not query purhcase status before adding a listener for it, result might come back before you can add it!");

        }

        /// <summary>
        /// Should be called after settting Supported
        /// </summary>
        protected virtual void DispatchSupport()
        {
            // With no subscribers this does nothing.
            InternalSuportStatusUpdated?.Invoke(Supported, this);
        }
        /// <summary>
        /// Should be called after setting Purchased
        /// </summary>
        protected virtual void DispatchPurchased()
        {
            InternalPurchaseStatusUpdated(Purchased, this);
        }

        /// <summary>
        /// Kept private so subclasses can raise them only through DispatchSupport and
        /// DispatchPurchased.
        /// </summary>
        private event DRMBackendListener InternalSuportStatusUpdated, InternalPurchaseStatusUpdated;
    }
}
