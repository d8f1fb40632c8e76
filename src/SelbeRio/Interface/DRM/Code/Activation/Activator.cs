/*
 * Runs product activation against a remote API. The constructor requests a device ID and loads any
 * saved activation that is unexpired and passes Verify as CurrentDefaultFallback, keeping its key
 * for reactivation. Activate, Verify and ReActivate all go through ProccessRequest. It checks the
 * key format, connectivity and ID readiness, and waits in a coroutine when either is not ready.
 * Otherwise it starts an async HTTP request whose Task MonitorRequest polls. Results arrive
 * through ActivationResultRecived and update Status, and connection failures fall back to the
 * stored result while it still verifies. IsBusy allows one request at a time, and
 * ActivatorRequestData builds the signed form posts.
 */
using SelbeRio.Common;
using SelbeRio.Data;
using SelbeRio.Data.Connectivity;
using SelbeRio.Interface.DRM.Code.IDProviders;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;
using SelbeRio.Sound;
using UnityEngine;






namespace SelbeRio.Interface.DRM.Code.Activation
{
    public class Activator
    {
        /// <summary>
        /// The last saved result that passed the expiry and signature checks, or null.
        /// InternalVerify clears it when the device ID has changed.
        /// </summary>
        private ActivationResult CurrentDefaultFallback;
        /// <summary>
        /// Key taken from the saved activation, so that ReActivate and InternalVerify can request a
        /// fresh activation.
        /// </summary>
        private string KeyForReActtivate;
        private IDProviderBase IDProvider;
        /// <summary>
        /// The environment variable ACTIVATION_API_URL overrides the built-in base address.
        /// </summary>
        public static readonly string API_BASE_URL = Environment.GetEnvironmentVariable("ACTIVATION_API_URL") ?? "https://api.activation.example";

        public delegate void ActivationResultRecivedHandler(ActivationResult result);
        /// <summary>
        /// Raised with each reported result, whether that is the stored fallback, a local error or
        /// the server's reply.
        /// </summary>
        public event ActivationResultRecivedHandler ActivationResultRecived;

        /// <summary>
        /// Snapshot of the latest request's key, auth, auth type and package, set in
        /// InternalRequest and reset by Activate.
        /// </summary>
        public static Dictionary<string, string> LastRequestMetadata;

        /// <summary>
        /// Set in ProccessRequest and cleared when a result is reported; CheckBusy throws while it
        /// is set.
        /// </summary>
        public bool IsBusy { get; private set; }
        /// <summary>
        /// Starts as DEMO and changes only through SetStatus.
        /// </summary>
        public ActivatorStatus Status { get; private set; } = ActivatorStatus.DEMO;

        public bool ShouldReactivate
        {
            get
            {
                //Reactivate IFF Requested with Valid Key & no previous verification record exists locally...
                return IsValidKey(KeyForReActtivate) && CurrentDefaultFallback == null;
            }
        }

        public bool ShouldVerify
        {
            get
            {
                //Same here, if we have both things we can verify locally...
                return IsValidKey(KeyForReActtivate) && CurrentDefaultFallback != null;
            }
        }

        public string PackageName { get; private set; }
        public Activator(string packageName)
        {
            IDProvider = IDConsumer.Instance.IDProvider;
            // Requested up front; requests wait in WaitForReady until IDProvider.Ready.
            IDProvider.RequestID();
            TryLoadFromDisk();
            PackageName = packageName;
        }

        /// <summary>
        /// Only a saved result marked Activated is considered. Its key is kept even when the result
        /// is expired or fails Verify, so reactivation stays possible.
        /// </summary>
        private void TryLoadFromDisk()
        {
            ActivationResult loadedResult = ActivationResult.ReadFromFile();
            if (loadedResult.Activated)
            {
                //Validate it's not expired...
                if (!loadedResult.IsExpired())
                {
                    if (loadedResult.Verify())
                    {
                        CurrentDefaultFallback = loadedResult;
                    }
                }


                //We can use this to reactivate at any point...
                if (IsValidKey(loadedResult.Key))
                {
                    KeyForReActtivate = loadedResult.Key;
                }
            }
        }

        /// <summary>
        /// Accepts exactly three dash-separated groups of three letters or digits, ignoring case.
        /// For example "ab1-c2d-3ef" passes, while "ab1-c2d" (two groups) and "ab1-c2d-3e!" fail.
        /// </summary>
        public static bool IsValidKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return false;
            }

            key = key.ToLower();

            string[] seqs = key.Split('-');

            string validChars = "0123456789qwertyuiopasdfghjklzxcvbnm-";

            if (seqs.Length == 3)
            {
                foreach (var seq in seqs)
                {
                    if (seq.Length != 3)
                    {
                        return false;
                    }

                    foreach (var ch in seq)
                    {
                        if (!validChars.Contains(ch))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            return false;
        }

        public void Activate(string key)
        {
            LastRequestMetadata = null;//Reset the last metadata right before a new request is done...
            // Throws if a request is already running.
            CheckBusy();
            ProccessRequest(key, ActivatorRequestType.Activate);
        }

        public void Verify()
        {
            CheckBusy();
            // No key is sent: the in-memory fallback is checked against the server, so without one
            // the result is a NO_DATA_LOCAL error.
            ProccessRequest("", ActivatorRequestType.Verify);
        }

        public void ReActivate()
        {
            CheckBusy();
            // With no saved key nothing is requested and no event is raised.
            if (KeyForReActtivate != null)
            {
                Activate(KeyForReActtivate);
            }
        }

        /// <summary>
        /// A bad key format or a missing connection produces a local error that is reported at
        /// once. Unknown connectivity or an unready ID provider re-runs this method later from
        /// WaitForReady. Otherwise the request starts and MonitorRequest reports its result.
        /// </summary>
        private void ProccessRequest(string key, ActivatorRequestType requestType)
        {
            ActivationResult errorResult = null;
            IsBusy = true;

            bool shouldDoInputValidation = false;

            // Only activation checks the key format, because verification sends no key.
            if (requestType == ActivatorRequestType.Activate)
            {
                shouldDoInputValidation = true;
            }

            if (shouldDoInputValidation && !IsValidKey(key))
            {
                errorResult = ActivationResult.CreateNew(true, ActivationResultMetadata.KEY_FORMAT_FAIL_LOCAL);
            }
            else
            {
                if (ConnectivityChecker.Status == ConnectivityStatus.NOT_CONNECTED)
                {
                    errorResult = ActivationResult.CreateNew(true, ActivationResultMetadata.INTERNET_CHECK_FAIL_LOCAL);
                }
                else if (ConnectivityChecker.Status == ConnectivityStatus.UNKNOWN)
                {
                    // Starts a connectivity check; WaitForReady waits while the status is CHECKING
                    // or the ID is not ready, then calls this method again.
                    ConnectivityChecker.CheckInternet();
                    StandaloneCoroutineHelper.StartCoroutine(WaitForReady(key, requestType), "ACTIVATION_NOT_READY_HELPER");
                    return;
                }
                else
                {
                    if (!IDProvider.Ready)
                    {
                        StandaloneCoroutineHelper.StartCoroutine(WaitForReady(key, requestType), "ACTIVATION_NOT_READY_HELPER");
                        return;
                    }

                    if (requestType == ActivatorRequestType.Activate)
                    {
                        var pendingInstance = InternalActivate(key);
                        StandaloneCoroutineHelper.StartCoroutine(MonitorRequest(pendingInstance), "ACTIVATION_REQUEST_MONITOR");
                    }
                    else
                    {
                        // The fallback may be null here; InternalVerify turns that into
                        // NO_DATA_LOCAL.
                        var pendingInstance = InternalVerify(CurrentDefaultFallback);
                        StandaloneCoroutineHelper.StartCoroutine(MonitorRequest(pendingInstance), "ACTIVATION_REQUEST_MONITOR");
                    }
                }
            }

            if (errorResult != null)
            {
                DispatchFallback(errorResult);
            }
        }

        /// <summary>
        /// If the stored result still verifies, it is reported and applied instead of the given
        /// error, so an activated install keeps ACTIVATED status offline; otherwise the error
        /// itself is reported.
        /// </summary>
        private void DispatchFallback(ActivationResult fallback)
        {
            IsBusy = false;
            if (CurrentDefaultFallback != null && CurrentDefaultFallback.Verify())
            {
                SetStatus(CurrentDefaultFallback);
                ActivationResultRecived?.Invoke(CurrentDefaultFallback);
            }
            else
            {
                SetStatus(fallback);
                ActivationResultRecived?.Invoke(fallback);
            }
        }

        /// <summary>
        /// Polls once per frame until the Task finishes, and a faulted Task becomes
        /// INTERNAL_ERROR_LOCAL. Successful results, already saved by InternalRequest, set Status
        /// and are reported.
        /// </summary>
        private IEnumerator MonitorRequest(Task<ActivationResult> request)
        {
            while (!request.IsCompleted && !request.IsFaulted) //Lets wait until the request is done...
            {
                yield return null;
            }

            ActivationResult result;

            if (request.IsFaulted)
            {
                result = ActivationResult.CreateNew(true, ActivationResultMetadata.INTERNAL_ERROR_LOCAL);
            }
            else
            {
                result = request.Result;
            }

            // Only connection and internet-check failures may be replaced by the stored fallback.
            if (result.Error)
            {
                if (result.Metadata == ActivationResultMetadata.CONNECTION_ERROR_LOCAL
                    || result.Metadata == ActivationResultMetadata.INTERNET_CHECK_FAIL_LOCAL)
                {
                    DispatchFallback(result);
                }
                else //all other cases of error, there is nothing we can do, so no fallback should be used...
                {
                    IsBusy = false;
                    // Every error reaching here has Activated false: it is either a CreateNew
                    // result or a server reply that passed Verify. Saving it therefore replaces
                    // the stored activation, and the next load finds no fallback or key; Status is
                    // not changed in this branch.
                    result.Save();
                    ActivationResultRecived?.Invoke(result);
                }
            }
            else
            {
                IsBusy = false;
                SetStatus(result);
                ActivationResultRecived?.Invoke(result);
            }
        }

        /// <summary>
        /// Error outranks Activated; a result that is neither gives DEMO.
        /// </summary>
        private void SetStatus(ActivationResult result)
        {
            if (result.Error)
            {
                Status = ActivatorStatus.ERROR;
                return;
            }

            if (result.Activated)
            {
                Status = ActivatorStatus.ACTIVATED;
                return;
            }

            Status = ActivatorStatus.DEMO;
        }

        private async Task<ActivationResult> InternalVerify(ActivationResult baseResult)
        {
            // Without a stored result there is nothing to verify.
            if (baseResult == null)
            {
                return ActivationResult.CreateNew(true, ActivationResultMetadata.NO_DATA_LOCAL);
            }

            // A stored auth string that differs from the current device ID drops the fallback; the
            // saved key, if any, is then used for a fresh activation instead.
            if (baseResult.AuthString != IDProvider.ID)
            {
                CurrentDefaultFallback = null; //We invalidate the current fallback in this case...

                Debug.LogWarning("ID Changed, will try reactivate if possible!");
                if (!string.IsNullOrWhiteSpace(KeyForReActtivate))
                {
                    return await InternalActivate(KeyForReActtivate);
                }
                else
                {
                    return ActivationResult.CreateNew(true, ActivationResultMetadata.NO_KEY_FOR_REACTIVATE);
                }
            }

            // The stored ActivationID and AuthString identify the activation to the server; no key
            // is sent.
            var requestData =
                ActivatorRequestData.CreateVerificationRequest(baseResult.AuthString, IDProvider.GetIDType(),
                    PackageName, baseResult.ActivationID);

            return await InternalRequest(requestData);
        }

        private async Task<ActivationResult> InternalActivate(string key)
        {
            var requestData =
                ActivatorRequestData.CreateActivatationRequest(key, IDProvider.ID, IDProvider.GetIDType(), PackageName);

            return await InternalRequest(requestData);
        }

        private async Task<ActivationResult> InternalRequest(ActivatorRequestData requestData)
        {
            // Recorded before any early return, so it also describes requests that fail locally.
            LastRequestMetadata = new Dictionary<string, string>
            {
                {"KEY",requestData.Key },
                {"AUTH",requestData.Auth },
                {"AUTH_TYPE",requestData.AuthType },
                {"PKG",requestData.PackageName }
            };

			// An auth value of "INVALID_ID" is rejected locally without contacting the server.
			if (requestData.Auth == "INVALID_ID")
			{
            	return ActivationResult.CreateNew(true, ActivationResultMetadata.AUTH_ID_FAIL_LOCAL);
			}

            // A new client is created for each request, with response caching disabled.
            var client = new HttpClient();
            client.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue
            {
                NoCache = true
            };
            client.Timeout = TimeSpan.FromSeconds(15); //Demo timeout of 15 seconds so that it doesn't bork the game...

            bool loadError = false;

            var endpoint = API_BASE_URL + requestData.EndPoint;

            // In verbose mode, reads the form body synchronously and logs it before sending.
            if (ProductConfig.getInstance().ActivatorVerboseLoging)
            {
                var res = requestData.GetPostData().ReadAsStringAsync();
                res.Wait();
                Debug.Log("Data about to be sent:\n" + res.Result + "\n endpoint is: " + endpoint);
            }

            HttpResponseMessage responseMessage = null;
            try
            {
                // Any exception while sending, including the timeout, marks a load error and
                // leaves responseMessage null.
                responseMessage = await client.PostAsync(endpoint, requestData.GetPostData());
            }
            catch
            {
                loadError = true;
            }

            if (ProductConfig.getInstance().ActivatorVerboseLoging)
            {
                Debug.Log($"Sent request: {requestData.ToString()}");
            }

            // Throws on a non-success status with the code and body. Either this or a send failure
            // ends in CONNECTION_ERROR_LOCAL, which MonitorRequest answers with the stored
            // fallback.
            try
            {
                await EnsureSuccessStatusCode(responseMessage);
            }
            catch (Exception e)
            {
                Debug.LogError("Activation failed:" + e.Message);
                loadError = true;
            }

            if (loadError)
            {
                return ActivationResult.CreateNew(true, ActivationResultMetadata.CONNECTION_ERROR_LOCAL);
            }

            try
            {
                string jsonResult = await responseMessage.Content.ReadAsStringAsync();

                if (ProductConfig.getInstance().ActivatorVerboseLoging)
                {
                    Debug.Log("Request with NOnce " + requestData.NOnce + " got response: " + jsonResult);
                }

                // The reply must carry a matching signature; an unsigned or altered reply becomes
                // VERIFY_FAIL_LOCAL.
                ActivationResult activationResult = ActivationResult.Parse(jsonResult);
                if (!activationResult.Verify())
                {
                    return ActivationResult.CreateNew(true, ActivationResultMetadata.VERIFY_FAIL_LOCAL);
                }

                // Filled in only after the signature check, so the server signed the auth string
                // as it sent it.
                if (string.IsNullOrEmpty(activationResult.AuthString))
                {
                    activationResult.AuthString = requestData.Auth;
                }

                // Only non-error replies are saved; TryLoadFromDisk then refreshes the fallback
                // and reactivation key from the saved file.
                if (!activationResult.Error)
                {
                    activationResult.Save();
                }

                TryLoadFromDisk();

                return activationResult;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                // Any failure while reading, parsing or saving the reply becomes PARSE_FAIL_LOCAL,
                // which MonitorRequest saves and reports without a fallback.
                return ActivationResult.CreateNew(true, ActivationResultMetadata.PARSE_FAIL_LOCAL);
            }
        }

        private async Task EnsureSuccessStatusCode(HttpResponseMessage responseMessage)
        {
            // The exception message combines the status code and the response body.
            if (!responseMessage.IsSuccessStatusCode)
            {
                string content = await responseMessage.Content.ReadAsStringAsync();
                throw new Exception(responseMessage.StatusCode + " - " + content);
            }
        }

        /// <summary>
        /// Polls once per frame while the ID provider is not ready or connectivity is still being
        /// checked, then re-enters ProccessRequest with the same arguments.
        /// </summary>
        private IEnumerator WaitForReady(string key, ActivatorRequestType requestType)
        {
            while (!IDProvider.Ready || ConnectivityChecker.Status == ConnectivityStatus.CHECKING)
            {
                yield return null;
            }
            ProccessRequest(key, requestType);
        }

        /// <summary>
        /// AccessViolationException signals an overlapping call; callers can check IsBusy to avoid
        /// it.
        /// </summary>
        public void CheckBusy()
        {
            if (IsBusy)
            {
                throw new AccessViolationException("Activator already busy!");
            }
        }
    }

    /// <summary>
    /// One signed request, built only through the two factory methods; RequestType selects both the
    /// endpoint and the post layout.
    /// </summary>
    class ActivatorRequestData
    {
        public string Key;
        public string Auth;
        public string AuthType;
        public string PackageName;
        public int ActivationID;

        public string EndPoint
        {
            get
            {
                if (RequestType == ActivatorRequestType.Activate)
                {
                    return "/Activate";
                }
                else
                {
                    return "/VerifyActivation";
                }
            }
        }

        public string NOnce { get; private set; }
        /// <summary>
        /// Signature of the most recently built post body.
        /// </summary>
        public string LastSignature { get; private set; }
        public ActivatorRequestType RequestType { get; private set; }



        /// <summary>
        /// Turns 4 random bytes into an int with the sign bit masked off, so the nonce is a
        /// non-negative decimal string; e.g. bytes reading as -5 (0xFFFFFFFB) become 2147483643.
        /// </summary>
        private ActivatorRequestData()
        {
            byte[] bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            NOnce = (BitConverter.ToInt32(bytes, 0) & int.MaxValue).ToString();
        }

        public static ActivatorRequestData CreateActivatationRequest(string key, string auth, IDProviders.PlatformIDType authType, string packageName)
        {
            var requestData = new ActivatorRequestData
            {
                Key = key,
                Auth = auth,
                PackageName = packageName,
                RequestType = ActivatorRequestType.Activate
            };
            requestData.MapIDType(authType);

            return requestData;
        }

        public static ActivatorRequestData CreateVerificationRequest(string auth, IDProviders.PlatformIDType authType, string packageName, int activationID)
        {
            var requestData = new ActivatorRequestData
            {
                Auth = auth,
                PackageName = packageName,
                ActivationID = activationID,
                RequestType = ActivatorRequestType.Verify
            };
            requestData.MapIDType(authType);

            return requestData;
        }

        /// <summary>
        /// Maps the platform ID type to the short code sent as authType; an unmapped type throws.
        /// </summary>
        private void MapIDType(PlatformIDType authType)
        {
            switch (authType)
            {
                case PlatformIDType.Edu_ID:
                    AuthType = "E_ID";
                    break;
                case PlatformIDType.Hardware_ID:
                    AuthType = "HW_ID";
                    break;
                case PlatformIDType.Instalation_ID:
                    AuthType = "INST_ID";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Given PlarforIDType not mapped yet, make sure to add it here!");
            }
        }

        /// <summary>
        /// Each call builds new content and signs it again, while the nonce stays fixed for the
        /// object's lifetime.
        /// </summary>
        public FormUrlEncodedContent GetPostData()
        {
            if (RequestType == ActivatorRequestType.Activate)
            {
                return GetActivationPostData();
            }
            else
            {
                return GetVerifyPostData();
            }
        }

        private FormUrlEncodedContent GetActivationPostData()
        {
            if (RequestType != ActivatorRequestType.Activate)
            {
                throw new Exception("Called wrong function for current request type");
            }
            // Activation signs key, auth, package, auth type and nonce, joined in this fixed order
            // with no separator; this differs from the posted field order.
            string[] seqs = { Key, Auth, PackageName, AuthType, NOnce };
            string signature = Sign(seqs);

            var nameValueCollection = new[]
            {
                new KeyValuePair<string, string>("key", Key),
                new KeyValuePair<string, string>("auth", Auth),
                new KeyValuePair<string, string>("authType", AuthType),
                new KeyValuePair<string, string>("package", PackageName),
                new KeyValuePair<string, string>("nonce", NOnce),
                new KeyValuePair<string, string>("signature", signature),
            };


            var content = new FormUrlEncodedContent(nameValueCollection);

            LastSignature = signature;

            return content;
        }

        private FormUrlEncodedContent GetVerifyPostData()
        {
            if (RequestType != ActivatorRequestType.Verify)
            {
                throw new Exception("Called wrong function for current request type");
            }
            // Verification signs package, auth type, auth, nonce and then the activation ID, an
            // order different from activation.
            string[] seqs = { PackageName, AuthType, Auth, NOnce, ActivationID.ToString() };

            string signature = Sign(seqs);

            var nameValueCollection = new[]
            {
                new KeyValuePair<string, string>("auth", Auth),
                new KeyValuePair<string, string>("authType", AuthType),
                new KeyValuePair<string, string>("package", PackageName),
                new KeyValuePair<string, string>("activationID", ActivationID.ToString()),
                new KeyValuePair<string, string>("nonce", NOnce),
                new KeyValuePair<string, string>("signature", signature),
            };


            var content = new FormUrlEncodedContent(nameValueCollection);

            LastSignature = signature;

            return content;
        }

        /// <summary>
        /// Plain concatenation, e.g. {"abc","12"} is signed as "abc12".
        /// </summary>
        private string Sign(string[] elements)
        {
            string packed = string.Join("", elements);
            var crypto = new Crypto();
            return crypto.SignActivation(packed, ProductConfig.getInstance().ACTIVATION_SECRET);
        }

        public override string ToString()
        {
            if (RequestType == ActivatorRequestType.Activate)
            {
                return "Activate - NOnce: " + NOnce;
            }
            else
            {
                return "Verify - NOnce: " + NOnce;
            }
        }
    }
}
