using SelbeRio;
using SelbeRio.Data;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.Data;
using SelbeRio.Interface.DRM.SecurityBytes;
using SelbeRio.Interface.DRM.Code;
using SelbeRio.Interface.Common.DRM.CommonBackend;
namespace SelbeRio.Interface.DRM {

    /// <summary>
    /// Main DRM controller to be used to test out DRM backends. Will attempt to use for evaluation and purchase. Caller should add own NO_DRM backend if nothing else wants to run as default
    /// </summary>
    public class DRM : SelbeRio.Common.DuplicateSafeComponent<DRM>
    {
        /// <summary>
        /// String that contains API response
        /// </summary>
        public static string State = "";

        /// <summary>
        /// Get active backend by CurrentIndex or other property
        /// </summary>
        private DRMBackend CurrentBackend
        {
            get
            {
                if (BackendsToUse.Count > CurrentIndex)
                    return BackendsToUse[CurrentIndex];
                return null;
            }
        }

        /// <summary>
        /// BackendsToLoad
        /// </summary>
        private System.Collections.Generic.List<DRMBackend> BackendsToUse = new System.Collections.Generic.List<DRMBackend>();
        
        /// <summary>
        /// Array of all backends
        /// </summary>
        private DRMBackend[] AllBackends = new DRMBackend[] {
            new CodeDRMBackend()
        };

        private static int LastInitFrame = -1;
        protected override void SafeStart()
        {
            if (LastInitFrame == UnityEngine.Time.frameCount)
            {
                throw new System.InvalidOperationException("More than one DRM instance?");
            }
            LastInitFrame = UnityEngine.Time.frameCount;

            var crypto = new SelbeRio.Data.Crypto();
            UsedBackendNames = new System.Collections.Generic.List<string>();

            for (int i = 0; i < AllBackends.Length; i++)
            {
                DRMBackend backend = AllBackends[i];
                if (backend.ShouldBeUsed)
                {
                    BackendsToUse.Add(AllBackends[i]);
                    backend.SuportStatusUpdated += Backend_SuportStatusUpdated;
                    backend.PurchaseStatusUpdated += Backend_PurchaseStatusUpdated;
                    backend.Initialize();
                }
            }

            if (BackendsToUse.Count == 0)
            {
                throw new System.Exception("Didn't find any usable backends. Did you want to use NO_SECURITY");
            }

            ProcessBackend();
        }

        int CurrentIndex = 0;

        void OnDestroy()
        {
            base.OnDestroy();
            foreach (var backend in BackendsToUse)
            {
                backend.CleanUp();
            }
        }


        private void Backend_PurchaseStatusUpdated(bool response, DRMBackend target)
        {
            if (response)
            {
                //Ownership will only be true if the platform is not web.
                #if !(UNITY_EDITOR || FEATURE_WEBGL)
                SelbeRio.Interface.Data.SaveDataManager.getInstance().OwnsFullVersion = true;
                #endif
                LoadInterface();
            }
            else
            {
                MoveNext();
            }
        }

        private static System.Collections.Generic.List<string> UsedBackendNames;

        private void Backend_SuportStatusUpdated(bool response, DRMBackend target)
        {
            target.SuportStatusUpdated -= Backend_SuportStatusUpdated;
            if (response)
            {
                UsedBackendNames.Add(target.GetType().Name);
                target.QueryPurchaseStatus();
            }
            else
            {

                MoveNext();
            }
        }

        public static bool UsedBackend(string backendName)
        {
            if (UsedBackendNames == null)
                return false;
            return UsedBackendNames.Contains(backendName);
        }

        private void ProcessBackend()
        {
            CurrentBackend.QuerySupport();
        }

        private void MoveNext()
        {

            if (CurrentIndex + 1 < BackendsToUse.Count)
            {
                CurrentIndex++;
                ProcessBackend();
            }
            else
            {
                LoadInterface();
            }

        }

        private bool shouldLoadInterface = false;


        private void Update()
        {
            if (shouldLoadInterface) {
                shouldLoadInterface = false;
                LoadInterface();
            }
        }

        private void LoadInterface()
        {
            bool threaded = true;
            try
            {
                var go = new UnityEngine.GameObject("temp");
            }
            catch (UnityEngine.UnityException e)
            {
                UnityEngine.Debug.LogWarning(string.Format("loadInterface called from wrong thread? Will try calling from update!\n Exception:\n {0}", e));
                threaded = false;
            }
            if (threaded)
            {
                if (SelbeRio.Interface.Navigation.Navigator.getInstance().isLoading)
                {
                    Invoke("LoadInterface", 0.1f);
                }
                else
                {
                    SelbeRio.Interface.Navigation.Navigator.getInstance().LoadLevel("Interface");
                }
            }
            else
            {
                shouldLoadInterface = true;
            }
        }
    }
}
