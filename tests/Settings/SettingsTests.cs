/*
 * Tests the settings manager and how it persists its values. Each test reopens the manager and the
 * sound manager by clearing their singletons, so both are rebuilt from the settings file in the
 * test's own data folder, as on a new launch. The tests cover defaults written on first run,
 * changes read back and applied to the sound layers, refused values, custom flags, upgrading an
 * old file and a broken file read as new.
 */
using System;
using System.IO;
using System.Reflection;
using SelbeRio.Interface.Data;
using SelbeRio.Sound;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Tests.Settings
{
    public class SettingsTests : SceneTest
    {
        private static string SettingsFile => Path.Combine(Application.persistentDataPath, "SaveData", "settings.json");

        /// <summary>
        /// A new launch: the settings and sound managers are made again from the file in the
        /// current data folder.
        /// </summary>
        private static SaveDataManager Reopen()
        {
            // Both singletons are cleared, so the next getInstance calls build new ones; the layer
            // checks after a reopen then show volumes taken from the file.
            typeof(SaveDataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(SoundManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return SaveDataManager.getInstance();
        }

        private static float Layer(string name) => SoundManager.getInstance().getLayerByName(name).Volume;

        private static (float, float, float) Layers() => (Layer("BACKGROUND"), Layer("SFX"), Layer("VOICE"));

        [Fact]
        public void DefaultsAreWrittenOnFirstRunAndChangesReadBackOnTheNext()
        {
            SaveDataManager settings = Reopen();
            // The file exists straight after the first getInstance, so the defaults are written
            // when the manager is created, not on the first change.
            Assert.True(File.Exists(SettingsFile));
            Assert.Equal(0.126f, settings.backgroundVolume);
            Assert.Equal(0.7f, settings.sfxVolume);
            Assert.Equal(1f, settings.voiceVolume);
            Assert.Equal((0.126f, 0.7f, 1f), Layers());
            Assert.Equal("Ultra", settings.QualityLevelName);
            Assert.Equal(1920, settings.resolution.width);
            Assert.True(settings.promptForUpdate);

            settings.backgroundVolume = 0.3f;
            settings.sfxVolume = 0.5f;
            settings.voiceVolume = 0.4f;
            // Setting a volume changes the matching sound layer at once.
            Assert.Equal((0.3f, 0.5f, 0.4f), Layers());
            // Quality level 0 reads back as Very Low; the default level 5 is Ultra, and 6 is out
            // of range.
            settings.QualityLevel = 0;
            settings.resolution = new Resolution { width = 800, height = 600 };

            // Reopening reads the changes back, so each setter stored its value in the file; the
            // movie volume, never set, stays 1.
            settings = Reopen();
            Assert.Equal((0.3f, 0.5f, 0.4f, 1f), (settings.backgroundVolume, settings.sfxVolume, settings.voiceVolume, settings.MovieVolume));
            Assert.Equal((0.3f, 0.5f, 0.4f), Layers());
            Assert.Equal("Very Low", settings.QualityLevelName);
            Assert.Equal(600, settings.resolution.height);
        }

        [Fact]
        public void OutOfRangeValuesThrowAndStoreNothing()
        {
            SaveDataManager settings = Reopen();
            // A refused value changes neither the sound layer nor the file, as the reopen below
            // shows.
            Assert.Throws<Exception>(() => settings.backgroundVolume = -0.1f);
            Assert.Throws<Exception>(() => settings.QualityLevel = 6);
            Assert.Equal(0.126f, Layer("BACKGROUND"));

            settings = Reopen();
            Assert.Equal((0.126f, 0.7f, 1f, 1f), (settings.backgroundVolume, settings.sfxVolume, settings.voiceVolume, settings.MovieVolume));
            Assert.Equal(5, settings.QualityLevel);
        }

        [Fact]
        public void CustomFlagsKeepTheirValuesAndRefuseBadNamesAndTypes()
        {
            SaveDataManager settings = Reopen();
            settings.SetCustom("name", "Ana");
            settings.SetCustom("level", 3);
            settings.SetCustom("seen", true);
            settings.SetCustom("speed", 1.5f);
            // Refused: the name QUALITY, the all-digit name 42, and a double value, while a float
            // value is accepted.
            Assert.Throws<Exception>(() => settings.SetCustom("QUALITY", 0));
            Assert.Throws<Exception>(() => settings.SetCustom("42", 1));
            Assert.Throws<Exception>(() => settings.SetCustom("ratio", 0.5));

            settings = Reopen();
            // Using & rather than && makes every lookup run, so all four out variables are
            // definitely assigned for the comparison below.
            Assert.True(settings.GetCustom("name", out string name) & settings.GetCustom("level", out int level)
                & settings.GetCustom("seen", out bool seen) & settings.GetCustom("speed", out float speed));
            Assert.Equal(("Ana", 3, true, 1.5f), (name, level, seen, speed));
            // The refused key was never stored, so the lookup fails and its out value is the
            // default 0.
            Assert.False(settings.GetCustom("ratio", out float ratio));
            Assert.Equal(0f, ratio);
            // The refused QUALITY custom value left the quality level at 5.
            Assert.Equal(5, settings.QualityLevel);
        }

        [Fact]
        public void AnOldSettingsFileIsUpgraded()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            // A version 3 file whose values differ from the defaults in several places.
            File.WriteAllText(SettingsFile, "{\"VERSION\": 3, \"SFX_VOLUME\": 0.25, \"GGS_ASK_STATE\": false, \"GGS_AUTO_LOGIN\": false,"
                + " \"USED_KEY\": true, \"PROMPT_FOR_UPDATE\": false, \"ACCEPTED_PRIVACY_POLICY\": true}");
            SaveDataManager settings = Reopen();
            // The upgrade keeps the effects volume and the ask state reads false, while auto
            // login, used key, update prompt and privacy acceptance read true, false, true and
            // false.
            Assert.Equal(0.25f, settings.sfxVolume);
            Assert.False(settings.GGSAskState);
            Assert.True(settings.GGSAutoLogin);
            Assert.False(settings.UsedKeyToActivate);
            Assert.True(settings.promptForUpdate);
            Assert.False(settings.AcceptedPrivacyPolicy);
            // The upgraded file is written back at version 8.
            Assert.Equal(8, JSONNode.Parse(File.ReadAllText(SettingsFile))["VERSION"].AsInt);
        }

        [Fact]
        public void ABrokenSettingsFileReadsAsNewAndGetsTheDefaults()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            // JSON cut off in the middle, which cannot be parsed.
            File.WriteAllText(SettingsFile, "{\"SFX_VOLUME\": ");
            Assert.Equal(0.7f, Reopen().sfxVolume);
            // A second reopen reads the default again from whatever the first reopen left in the
            // file.
            Assert.Equal(0.7f, Reopen().sfxVolume);
        }
    }
}
