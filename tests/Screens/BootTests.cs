/*
 * Launches the Boot scene twice over the same data folder. It checks that the code DRM backend
 * logs its start-up steps in a fixed order, that the Interface screen opens without the full
 * version, and that the 73-character installation ID is generated only on the first launch and
 * kept afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeRio.Interface.Data;
using SelbeRio.Interface.DRM;
using SelbeRio.Interface.DRM.Code.IDProviders;
using UnityEngine;
using Xunit;

namespace Tests.Screens
{
    public class BootTests : SceneTest
    {
        private const string NewID = "Generated new instalation ID";

        [Fact]
        public void BootRunsTheCodeBackendInOrderAndOpensTheChapterScreenUnpaid()
        {
            List<string> log = new List<string>();
            Action<LogType, string> watch = (type, message) => log.Add(message);
            Debug.Logged += watch;

            Load("Boot");
            RunUntil(() => Scene == "Interface");
            Assert.False(SaveDataManager.getInstance().OwnsFullVersion);
            Assert.True(DRM.UsedBackend("CodeDRMBackend"));
            string[] steps = { "CodeDROM Init", NewID, "Checking if activation is supported!", "Activation process checking for status" };
            // Filtering the log down to the expected messages checks their order while ignoring
            // any other logging.
            Assert.Equal(steps, log.Where(steps.Contains));
            string id = IDConsumer.Instance.IDProvider.ID;
            Assert.Equal(73, id.Length);

            // a second launch over the same data folder keeps the installation ID
            log.Clear();
            // Reset clears the engine but keeps the data folder, which the test object deletes
            // only in Dispose.
            EngineHost.Reset();
            Load("Boot");
            RunUntil(() => Scene == "Interface");
            Debug.Logged -= watch;
            Assert.Equal(steps.Where(s => s != NewID), log.Where(steps.Contains));
            Assert.Equal(id, IDConsumer.Instance.IDProvider.ID);
        }
    }
}
