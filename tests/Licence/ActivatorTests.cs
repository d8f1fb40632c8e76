/*
 * Tests the licence activator against a local HTTP licence server, against no server, and through
 * the signed activation result file. A module initializer picks a free loopback port and sets the
 * activation address before any test runs, because the activator reads that address only once.
 * Tests that want a server start one on that port. The requests are real HTTP on background tasks,
 * so WaitFor pumps engine frames with short real sleeps until the ActivationResultRecived handler
 * stores a result.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using LicenceServer;
using SelbeRio;
using SelbeRio.Data;
using SelbeRio.Data.Connectivity;
using SelbeRio.Interface.DRM.Code.Activation;
using SelbeRio.Interface.DRM.Code.IDProviders;
using UnityEngine;
using Xunit;
using Activator = SelbeRio.Interface.DRM.Code.Activation.Activator;

namespace Tests.Licence
{
    /// <summary>
    /// The activator reads ACTIVATION_API_URL once, so the address is fixed before any test runs:
    /// a free loopback port, on which a test starts the licence-server stand-in when it wants one.
    /// </summary>
    internal static class LicencePort
    {
        public static int Port;

        [ModuleInitializer]
        internal static void Choose()
        {
            // Binding to port 0 lets the system choose a free port; stopping the listener at once
            // leaves that port free for a test's server to bind later.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("ACTIVATION_API_URL", "http://127.0.0.1:" + Port);
        }
    }

    public class ActivatorTests : SceneTest
    {
        private const string Key = "ab1-cd2-ef3";
        /// <summary>
        /// Set by the event handler; xUnit makes a new test object for each test, so it starts null
        /// every time.
        /// </summary>
        private ActivationResult result;

        private Activator NewActivator()
        {
            Activator activator = new Activator("minigames");
            activator.ActivationResultRecived += r => result = r;
            return activator;
        }

        /// <summary>
        /// Frames on real time as well: the requests are real HTTP on background tasks.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            // Up to 3000 polls with a 5 ms sleep each, about 15 seconds of real time, before the
            // assertion fails.
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < 3000, "not reached in 15 s");
                EngineHost.Frame();
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void TheStandInRefusesAWellFormedKeyAndVerifyWithNothingSavedHasNoData()
        {
            using (LicenceServerStandIn.Start(LicencePort.Port))
            {
                // the status is kept for the process: an earlier test may have left it NOT_CONNECTED
                ConnectivityChecker.CheckInternet();
                // CHECKING is the in-progress state; waiting past it lets the next assertion read
                // the final outcome.
                WaitFor(() => ConnectivityChecker.Status != ConnectivityStatus.CHECKING);
                Assert.Equal(ConnectivityStatus.CONNECTED, ConnectivityChecker.Status);
                Activator activator = NewActivator();

                // With no saved result, Verify reports NO_DATA_LOCAL, and the file read back
                // reports the same.
                activator.Verify();
                WaitFor(() => result != null);
                Assert.Equal(ActivationResultMetadata.NO_DATA_LOCAL, result.Metadata);
                Assert.Equal(ActivationResultMetadata.NO_DATA_LOCAL, ActivationResult.ReadFromFile().Metadata);

                // Cleared so that the wait below sees only the activation's own result.
                result = null;
                activator.Activate(Key);
                // Verify throws while the activation request is still running, which also shows
                // that Activate returns before the server answers.
                Assert.Throws<AccessViolationException>(() => activator.Verify());
                WaitFor(() => result != null);
                Assert.True(result.Error);
                Assert.Equal(ActivationResultMetadata.CONNECTION_ERROR_LOCAL, result.Metadata);
                Assert.Equal(ActivatorStatus.ERROR, activator.Status);
                // The request carried the installation ID as its AUTH metadata.
                Assert.Equal(IDConsumer.Instance.IDProvider.ID, Activator.LastRequestMetadata["AUTH"]);
                // The refusal logs exactly one error; clearing it keeps the empty-error check in
                // Dispose from failing the test.
                Assert.StartsWith("Activation failed:Forbidden", Assert.Single(Errors));
                Errors.Clear();
            }
        }

        [Fact]
        public void WithNoServerActivationEndsInAnOfflineError()
        {
            // Nothing listens on the chosen port here, so the check ends NOT_CONNECTED and
            // activation fails at the internet check rather than at the request.
            ConnectivityChecker.CheckInternet();
            WaitFor(() => ConnectivityChecker.Status != ConnectivityStatus.CHECKING);
            Assert.Equal(ConnectivityStatus.NOT_CONNECTED, ConnectivityChecker.Status);
            Activator activator = NewActivator();
            activator.Activate(Key);
            WaitFor(() => result != null);
            Assert.Equal(ActivationResultMetadata.INTERNET_CHECK_FAIL_LOCAL, result.Metadata);
            Assert.Equal(ActivatorStatus.ERROR, activator.Status);
        }

        [Fact]
        public void ABadlyFormedKeyFailsLocallyAndReActivateWithNothingSavedAsksNothing()
        {
            Activator activator = NewActivator();
            // With nothing saved, ReActivate sends nothing: a frame later there is still no result
            // and the activator is not busy.
            activator.ReActivate();
            EngineHost.Run(1);
            Assert.Null(result);
            Assert.False(activator.IsBusy);

            // A key one character short fails the format check at once, so the result is already
            // set with no frames run.
            activator.Activate("ab1-cd2-ef");
            Assert.Equal(ActivationResultMetadata.KEY_FORMAT_FAIL_LOCAL, result.Metadata);
            Assert.Equal(ActivatorStatus.ERROR, activator.Status);
        }

        [Fact]
        public void ASavedResultReadsBackVerifiedFailsOnceAlteredAndExpiresAfterAWeek()
        {
            // A saved result read back keeps its error flag and its metadata and passes its
            // signature check.
            ActivationResult.CreateNew(true, ActivationResultMetadata.NO_DATA_LOCAL).Save();
            ActivationResult read = ActivationResult.ReadFromFile();
            Assert.True(read.Error);
            Assert.Equal(ActivationResultMetadata.NO_DATA_LOCAL, read.Metadata);
            Assert.True(read.Verify());

            JSONSaveFile file = new JSONSaveFile("SaveData", "user_info");
            // Changing one stored field without signing it again makes Verify fail.
            file["Metadata"] = "UNKNOWN";
            file.flush();
            Assert.False(ActivationResult.ReadFromFile().Verify());

            // A result signed with another secret, as by an earlier run or by hand, fails too.
            read.Save();
            Assert.True(ActivationResult.ReadFromFile().Verify());
            // Clearing the ProductConfig singleton makes the next read build a new instance, under
            // which the file saved just before no longer verifies.
            typeof(ProductConfig).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.False(ActivationResult.ReadFromFile().Verify());

            // 86400 is the number of seconds in a day: a result six days old is not expired, and
            // one eight days old is.
            read.Timestamp = DateTimeOffset.Now.ToUnixTimeSeconds() - 6 * 86400;
            Assert.False(read.IsExpired());
            read.Timestamp -= 2 * 86400;
            Assert.True(read.IsExpired());
        }
    }
}
