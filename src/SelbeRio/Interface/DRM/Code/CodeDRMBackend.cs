/*
 * Works out whether this key-based backend is supported from the hardware or installation ID, and
 * whether the product is purchased from an Activator. Support is dispatched only after two things
 * have both happened, in either order: QuerySupport has been called and the ID provider has
 * reported an ID. Initialize must run before QueryPurchaseStatus because it creates the Activator.
 * A purchase result arrives either at once as false or later through the activator's result event.
 */
using UnityEngine;
using SelbeRio.Interface.DRM.Code.IDProviders;
using SelbeRio.Interface.DRM.Code.Activation;
using SelbeRio.Data;
using SelbeRio.Common;

namespace SelbeRio.Interface.DRM.Code
{
    /// <summary>
    /// Backend that asks our product key system for support and purchase state, uses product key and hardware ID
    /// </summary>
    class CodeDRMBackend : Common.DRM.CommonBackend.DRMBackend
    {
        public override bool ShouldBeUsed { get { return true; } }

        public CodeDRMBackend()
        {
            // Takes the provider from the IDConsumer singleton, so the ID request and its cached
            // result are shared with any other user of that instance.
            IDProvider = IDConsumer.Instance.IDProvider;
        }

        private IDProviderBase IDProvider;
        /// <summary>
        /// Both flags must be true before support is dispatched, which lets the ID arrive before or
        /// after QuerySupport.
        /// </summary>
        private bool SupportAnswerRecived = false, CalledSupportQuery = false;
        private SelbeRio.Interface.DRM.Code.Activation.Activator Activator;
        
        private void Activator_ActivationResultRecived(SelbeRio.Interface.DRM.Code.Activation.ActivationResult result)
        {
            if (result.Error)
            {
                Debug.LogError(string.Format("Got activatior error: {0}", result.Metadata));
            }

            // Purchased follows the activator status, not result.Error; an error is only logged.
            Purchased = Activator.Status == ActivatorStatus.ACTIVATED;

            DispatchPurchased();
        }

        

        override public void Initialize()
        {
            Debug.Log("CodeDROM Init");

            // With no provider this returns without subscribing or creating the Activator.
            if (IDProvider == null)
            {
                Supported = false;
                return;
            }

            // Subscribing before RequestID matters; if the provider is already Ready, the add
            // accessor calls this handler at once with the cached ID.
            IDProvider.IDRecived += IDProvider_IDRecived;
            IDProvider.RequestID();

            Activator = new SelbeRio.Interface.DRM.Code.Activation.Activator(SelbeRio.ProductConfig.getInstance().PACKAGE_NAME);
            Activator.ActivationResultRecived += Activator_ActivationResultRecived;
        }


        public override void CleanUp()
        {
            IDProvider.IDRecived -= IDProvider_IDRecived;
            Activator.ActivationResultRecived -= Activator_ActivationResultRecived;
        }

        void IDProvider_IDRecived(string ID)
        {
            SupportAnswerRecived = true;
            // A blank ID or the INVALID_ID marker means unsupported, for example when the hardware
            // query fails.
            Supported = !string.IsNullOrWhiteSpace(ID) && ID != IDProviderBase.INVALID_ID;
            InternalDispatchSupport();
        }



        public override void QueryPurchaseStatus()
        {
            Debug.Log("Activation process checking for status");

            // The base call throws if no PurchaseStatusUpdated listener has been added yet.
            base.QueryPurchaseStatus();

            try
            {
                // Verify takes precedence over ReActivate; both return here and report later
                // through Activator_ActivationResultRecived.
                if (Activator.ShouldVerify)
                {
                    Activator.Verify();
                    return;
                }
                if (Activator.ShouldReactivate)
                {
                    Activator.ReActivate();
                    return;
                }
            }
            catch (System.AccessViolationException e)
            {
                Debug.LogException(e);
                // Returning here means no purchase result is dispatched for this query.
                return;
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return;
            }

            // Reached when the activator needs neither step, so the result is reported as not
            // purchased at once.
            Purchased = false;
            DispatchPurchased();
        }

        void KeyHelper_OnKeyRecived(string key, string error)
        {
            if (!string.IsNullOrWhiteSpace(key))
            {
                Activator.Activate(key);
            }
            Purchased = false;
        }


        public override void QuerySupport()
        {
            Debug.Log("Checking if activation is supported!");
            CalledSupportQuery = true;
            // Whichever of this and IDProvider_IDRecived runs second sets the dispatched value: an
            // INVALID_ID arriving first, then this call, dispatches true.
            Supported = IDProvider != null;
            InternalDispatchSupport();
        }

        private void InternalDispatchSupport()
        {
            if (CalledSupportQuery && SupportAnswerRecived)
                DispatchSupport();
        }

    }
}
