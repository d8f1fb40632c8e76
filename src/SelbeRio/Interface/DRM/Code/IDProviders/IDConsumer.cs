using System;
using UnityEngine;

namespace SelbeRio.Interface.DRM.Code.IDProviders
{
    public sealed class IDConsumer
    {
        public IDProviderBase IDProvider { get; private set; }

        private static IDConsumer _Instance;
        public static IDConsumer Instance {
            get {
                if (_Instance == null)
                {
                    _Instance = new IDConsumer();
                }
                return _Instance;
            }
        }

        public IDConsumer()
        {
#if UNITY_STANDALONE
            IDProvider = new WindowsHardwareIDProvider();
#else
            IDProvider = new InstalationIDProvider();
#endif
            if (IDProvider == null)
                throw new System.InvalidProgramException("Failed to detect correct IDProfiver");

        }
    }
}
