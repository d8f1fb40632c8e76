using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace SelbeRio.Data.Connectivity
{
    /// <summary>
    /// Tells whether the activation server can be reached.
    /// </summary>
    public static class ConnectivityChecker
    {
        private const int TIMEOUT_SECONDS = 3;

        // Written by the background check, read by the game loop.
        private static volatile ConnectivityStatus status = ConnectivityStatus.UNKNOWN;

        public static ConnectivityStatus Status
        {
            get { return status; }
        }

        /// <summary>
        /// Sets CHECKING, then asks the activation server's base address in the background: any
        /// HTTP answer (even an error status) gives CONNECTED, no answer in time NOT_CONNECTED.
        /// </summary>
        public static void CheckInternet()
        {
            status = ConnectivityStatus.CHECKING;
            Task.Run(async () =>
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        client.Timeout = TimeSpan.FromSeconds(TIMEOUT_SECONDS);
                        using (HttpResponseMessage response = await client.GetAsync(SelbeRio.Interface.DRM.Code.Activation.Activator.API_BASE_URL))
                        {
                            status = ConnectivityStatus.CONNECTED;
                        }
                    }
                }
                catch (Exception)
                {
                    status = ConnectivityStatus.NOT_CONNECTED;
                }
            });
        }
    }
}
