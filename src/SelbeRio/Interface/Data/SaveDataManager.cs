using SimpleJSON;
using System;
using System.Collections.Generic;
using SelbeRio.Data;
using SelbeRio.Sound;
using SelbeRio.Common;
using UnityEngine;
namespace SelbeRio.Interface.Data {
    /// <summary>
    /// Provides a simple interface for global persistent data.
    /// </summary>
    public class SaveDataManager : ISettings {
        /// <summary>
        /// Triggered when any settings are changed
        /// </summary>
        public event SettingsTypeDelegate SettingsChanged;

        /// <summary>
        /// Shows promt to update when game is opened
        /// </summary>
        public bool promptForUpdate {
            // Every setting is read from and written to the JSON save file under its SettingsType
            // name, so renaming an enum member leaves values already saved under the old name
            // unread.
            get { return saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool; }
            // Each setter stores the value, then applySettingsChange flushes the file and raises
            // SettingsChanged, so listeners read the new value back.
            set { saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool = value; applySettingsChange(SettingsType.PROMPT_FOR_UPDATE); }
        }

        /// <summary>
        /// Marks game activated by key
        /// </summary>
        public bool UsedKeyToActivate {
            get { return saveFile[SettingsType.USED_KEY.ToString()].AsBool; }
            set {saveFile[SettingsType.USED_KEY.ToString()].AsBool = value; applySettingsChange(SettingsType.USED_KEY);}
        }

        /// <summary>
        /// Marks science online status check optout
        /// </summary>
        public bool GGSAutoLogin
        {
            get { return saveFile[SettingsType.GGS_AUTO_LOGIN.ToString()].AsBool; }
            set { saveFile[SettingsType.GGS_AUTO_LOGIN.ToString()].AsBool = value; applySettingsChange(SettingsType.GGS_AUTO_LOGIN); }
        }

        /// <summary>
        /// Gets or sets the background sound volume for the game using SoundManager
        /// </summary>
        public float backgroundVolume
        {
            get
            {
                return saveFile[SettingsType.BACKGROUND_VOLUME.ToString()].AsFloat;
            }
            set
            {
                // The range is inclusive: 0f and 1f are accepted, while -0.1f or 1.01f throws
                // before anything is stored or flushed.
                if (value < 0f || value > 1f)
                {
                    throw new Exception("Invalid value, must be between 0f and 1f!");
                }

                // Listeners are raised before the BACKGROUND layer gets the new volume, so they
                // cannot read it from the layer yet. The SFX and VOICE setters below follow the
                // same order.
                saveFile[SettingsType.BACKGROUND_VOLUME.ToString()].AsFloat = value; applySettingsChange(SettingsType.BACKGROUND_VOLUME);
                SoundManager.getInstance().getLayerByName("BACKGROUND").Volume = value;
            }
        }

        /// <summary>
        /// Gets or sets the sfx sound volume for the game using SoundManager
        /// </summary>
        public float sfxVolume
        {
            get
            {
                return saveFile[SettingsType.SFX_VOLUME.ToString()].AsFloat;
            }
            set
            {
                if (value < 0f || value > 1f)
                {
                    throw new Exception("Invalid value, must be between 0f and 1f!");
                }

                saveFile[SettingsType.SFX_VOLUME.ToString()].AsFloat = value; applySettingsChange(SettingsType.SFX_VOLUME);
                SoundManager.getInstance().getLayerByName("SFX").Volume = value;
            }
        }

        /// <summary>
        /// Gets or sets the voice sound volume for the game using SoundManager
        /// </summary>
        public float voiceVolume
        {
            get
            {
                return saveFile[SettingsType.VOICE_VOLUME.ToString()].AsFloat;
            }
            set
            {
                if (value < 0f || value > 1f)
                {
                    throw new Exception("Invalid value, must be between 0f and 1f!");
                }

                saveFile[SettingsType.VOICE_VOLUME.ToString()].AsFloat = value; applySettingsChange(SettingsType.VOICE_VOLUME);
                SoundManager.getInstance().getLayerByName("VOICE").Volume = value;
            }
        }

        /// <summary>
        /// Gets or sets the movie volume for the game
        /// </summary>
        public float MovieVolume
        {
            get
            {
                return saveFile[SettingsType.MOVIE_VOLUME.ToString()].AsFloat;
            }
            set
            {
                if (value < 0f || value > 1f)
                {
                    throw new Exception("Invalid value, must be between 0f and 1f!");
                }

                // Unlike the other volumes, this is only stored and announced; no sound layer is
                // changed here.
                saveFile[SettingsType.MOVIE_VOLUME.ToString()].AsFloat = value; applySettingsChange(SettingsType.MOVIE_VOLUME);
            }
        }

        /// <summary>
        /// Gets or sets the unity quality level for the game using Unity QualitySettings.
        /// </summary>
        public int QualityLevel
        {
            get
            {
                return saveFile[SettingsType.QUALITY.ToString()].AsInt;
            }
            set
            {
                // Valid levels run from 0 to names.Length - 1. With six quality levels, 6 throws.
                if (value < 0 || value >= QualitySettings.names.Length)
                {
                    throw new Exception("Invalid value, must be between 0 and " + QualitySettings.names.Length + "!");
                }

                // Only stored; Unity's active quality level is not changed here.
                saveFile[SettingsType.QUALITY.ToString()].AsInt = value; applySettingsChange(SettingsType.QUALITY);
            }
        }

        /// <summary>
        /// Gets the name of the quality level (read-only).
        /// </summary>
        /// <value>The name of the quality level.</value>
        public string QualityLevelName
        {
            get
            {
                // Relies on the stored level being a valid index into QualitySettings.names.
                return QualitySettings.names[QualityLevel];
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [played intro].
        /// </summary>
        /// <value><c>true</c> if [played intro]; otherwise, <c>false</c>.</value>
        public bool playedIntro { get { return saveFile[SettingsType.PLAYED_INTRO.ToString()].AsBool; } set { saveFile[SettingsType.PLAYED_INTRO.ToString()].AsBool = value; applySettingsChange(SettingsType.PLAYED_INTRO); } }

        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        /// <value>The resolution.</value>
        public Resolution resolution
        {
            get
            {
                // Stored as a string, so StringUtils.resolutionToString and stringToResolution
                // must stay in step.
                return StringUtils.stringToResolution(saveFile[SettingsType.RESOLUTION.ToString()]);
            }
            set
            {
                saveFile[SettingsType.RESOLUTION.ToString()] = StringUtils.resolutionToString(value); applySettingsChange(SettingsType.RESOLUTION);
            }
        }

        /// <summary>
        /// Gets or sets if video will be saved
        /// </summary>
        public bool OfflineVideoStorage
        {
            get
            {
                return saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool;
            }
            set
            {
                saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool = value; applySettingsChange(SettingsType.OFFLINE_VIDEO);
            }
        }

        /// <summary>
        /// Gets or sets if state will be loaded.
        /// </summary>
        public bool GGSAskState
        {
            get
            {
                return saveFile[SettingsType.GGS_ASK_STATE.ToString()].AsBool;
            }
            set
            {
                saveFile[SettingsType.GGS_ASK_STATE.ToString()].AsBool = value; applySettingsChange(SettingsType.GGS_ASK_STATE);
            }
        }

        /// <summary>
        /// Gets or sets whethe privacy policy was accepted.
        /// </summary>
        public bool AcceptedPrivacyPolicy {
            get { return saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool; }
            set { saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool = value; applySettingsChange(SettingsType.ACCEPTED_PRIVACY_POLICY); }
        }


        /// <summary>
        /// Sample setter so that we don't change which variable we write to.
        /// This should NOT be called externally ever, ownership is determind by flags on specific builds and NOT per user
        /// </summary>
        public bool OwnsFullVersion {
            get { 
                // Ownership lives only in memory. It is never read from or written to the save
                // file, so it starts false on each launch.
                return ownsGames;
            }
            set {
                // Raises the event only on an actual change, and does not flush because nothing is
                // saved.
                if (value != ownsGames)
                {
                    ownsGames = value;
                    if (SettingsChanged != null) {
                        SettingsChanged(SettingsType.OWNS_FULL_VERSION);
                    }
                }
            }
        }

        /// <summary>
        /// Stores if game should be running in full screen
        /// </summary>
        public bool isFullScreen {
            get { return _isFullScreen; }
            set { _isFullScreen = value;}
        }

        /// <summary>
        /// Not persisted; this is true again on every launch.
        /// </summary>
        private bool _isFullScreen = true;
        /// <summary>
        /// Don't directly call, use SaveDataManager.getInstance() instead, will be initialized automatically
        /// </summary>
        private SaveDataManager()
        {
            // Assigned before the file is opened, so a getInstance() call made while constructing
            // returns this object instead of building another.
            instance = this;

            saveFile = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, ProductConfig.getInstance().SETTINGS_FILE_NAME, true, false);

            //if new file populate from scratch data.
            if (saveFile.newSaveFile)
            {
                // Defaults for a fresh file. Resolution and quality come from the current screen
                // and Unity level. VERSION is stamped current, so the upgrade check below skips a
                // new file.
                saveFile[SettingsType.RESOLUTION.ToString()] = StringUtils.resolutionToString(getActualCurrentResolution());
                saveFile[SettingsType.BACKGROUND_VOLUME.ToString()].AsFloat = 0.126f;
                saveFile[SettingsType.SFX_VOLUME.ToString()].AsFloat = 0.7f;
                saveFile[SettingsType.VOICE_VOLUME.ToString()].AsFloat = 1f;
                saveFile[SettingsType.MOVIE_VOLUME.ToString()].AsFloat = 1f;
                saveFile[SettingsType.QUALITY.ToString()].AsInt = QualitySettings.GetQualityLevel();
                saveFile[SettingsType.PLAYED_INTRO.ToString()].AsBool = false;
                saveFile[SettingsType.GGS_ASK_STATE.ToString()].AsBool = true;
                saveFile[SettingsType.GGS_AUTO_LOGIN.ToString()].AsBool = true;
                saveFile[SettingsType.OWNS_FULL_VERSION.ToString()].AsBool = false;
                saveFile[SettingsType.USED_KEY.ToString()].AsBool = false;
                saveFile[SettingsType.VERSION.ToString()].AsInt = SETTINGS_FILE_VERSION;
                saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool = true;
                saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool = false;
                saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool = false;
                // A single flush covers all the defaults.
                saveFile.flush();
            }

            //if file went through offline version update.
            if(saveFile[SettingsType.VERSION.ToString()].AsInt < SETTINGS_FILE_VERSION)
            {
                updateSaveFile();
            }
        }

        /// <summary>
        /// Gets current fullscreen resolution
        /// </summary>
        /// <returns></returns>
        public Resolution getActualCurrentResolution() {
            // Uses the current window size, not the display's native resolution; the refresh rate
            // is left at its default.
            Resolution res = new Resolution();
            res.width = Screen.width;
            res.height = Screen.height;
            return res;
        }


        /// <summary>
        /// Flushes on every change, so each setter costs one file write.
        /// </summary>
        private void applySettingsChange(SettingsType type) {
            saveFile.flush();
            if (SettingsChanged != null)
            {
                SettingsChanged(type);
            }
        }

        /// <summary>
        /// Resets the settings changed event.
        /// </summary>
        public void resetSettingsChangedEvent()
        {
            // Drops every subscriber, including handlers that other objects registered.
            SettingsChanged = null;
        }

        /// <summary>
        /// Steps run in ascending order against the version stored on entry. For example, a version
        /// 5 file gets PROMPT_FOR_UPDATE true and ACCEPTED_PRIVACY_POLICY false, then is stamped 8.
        /// </summary>
        private void updateSaveFile()
        {
            // Each step sets its key regardless of the value already there, so an earlier user
            // choice for that key is replaced.
            if(saveFile[SettingsType.VERSION.ToString()].AsInt < 2)
            {
                saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool = false;           
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 3)
            {
                saveFile[SettingsType.GGS_ASK_STATE.ToString()].AsBool = true;
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 4)
            {
                saveFile[SettingsType.GGS_AUTO_LOGIN.ToString()].AsBool = true;
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 4)
            {
                saveFile[SettingsType.OWNS_FULL_VERSION.ToString()].AsBool = true;
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 5)
            {
                saveFile[SettingsType.USED_KEY.ToString()].AsBool = false;
            }


            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 6)
            {
                saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool = true;
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 8)
            {
                saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool = false;
            }


            // Stamped and flushed only after all steps, so an interrupted upgrade runs again on
            // the next launch.
            saveFile[SettingsType.VERSION.ToString()].AsInt = SETTINGS_FILE_VERSION;
            saveFile.flush();
            Debug.Log("Performed SaveFileUpdate");
        }
        #region Feel Free to ignore the code below
        private static SaveDataManager instance;
        /// <summary>
        /// Raise this together with a new step in updateSaveFile; fresh files are stamped with it.
        /// </summary>
        private const int SETTINGS_FILE_VERSION = 8;
        private JSONSaveFile saveFile;
        /// <summary>
        /// Backing field for OwnsFullVersion.
        /// </summary>
        private bool ownsGames;
        /// <summary>
        /// Initializes and/or returns a singleton instance of this class.
        /// </summary>
        /// <returns></returns>
        public static SaveDataManager getInstance()
        {
            if (instance == null)
            {
                // The constructor assigns instance itself, so the result of new is not kept here.
                new SaveDataManager();
            }
            return instance;
        }
        /// <summary>
        /// Sets the custom flag value.
        /// Custom flags are saved between game starts and are accesible from any scene, therefore they should be used for flags which don't need to be passed between levels manually.
        /// Default flags allocated to the SettingsType enumeration can be found in the selbeRio_actual/eduUtil/Settings/ folder in this project.
        /// The method needs to specify the type for the custom flag, this can be string, int, bool, or float. It can't have the same name as default flags or other custom flags!
        /// 
        /// Example for how to use SetCustom for storing customLevel value in custom flag, where loadLevel is a string with value of 1:
        /// saveDataManager.SetCustom<int>("customLevel", loadLevel);
        /// </summary>
        /// <param name="name">Name of the custom flag.</param>
        /// <param name="value">value stored in the custom flag.</param>
        public void SetCustom<T>(string name, T value)
        {
            // The comparison is exact and case-sensitive: "quality" is allowed, "QUALITY" is
            // rejected.
            foreach (SettingsType flagName in Enum.GetValues(typeof(SettingsType)))
            {
                if (name == flagName.ToString())
                {
                    throw new Exception("Invalid custom flag name, cannot be the same as a flag name defined in SettingsType!");
                }
            }

            int number;

            // Any name Int32.TryParse accepts is rejected, such as "42" or "-7"; "4.2" passes.
            if (Int32.TryParse(name, out number))
            {
                throw new Exception("Custom flag name cannot be number.");
            }

            if (!CheckType<T>())
            {
                throw new Exception("Invalid type for custom flag, it can be string, int, bool or float!");
            }

            // Exactly one branch matches, because CheckType has already limited T to these four
            // types.
            if (typeof(T) == typeof(string))
            {
                saveFile[name] = value as string;
            }
            if (typeof(T) == typeof(int))
            {
                saveFile[name].AsInt = Convert.ToInt32(value);
            }
            if (typeof(T) == typeof(bool))
            {
                saveFile[name].AsBool = Convert.ToBoolean(value);
            }
            if (typeof(T) == typeof(float))
            {
                // Goes through double; a float widens and narrows back unchanged.
                saveFile[name].AsFloat = (float)Convert.ToDouble(value);
            }

            // Every custom write flushes the file but raises no SettingsChanged event.
            saveFile.flush();
        }

        /// <summary>
        /// Gets the value of a custom flag.
        /// Custom flags are saved between game starts and are accesible from any scene, therefore they should be used for flags which don't need to be passed between levels manually.
        /// Default flags allocated to the SettingsType enumeration can be found in the selbeRio_actual/eduUtil/Settings/ folder in this project.
        /// 
        /// Example for how to use GetCustom for retrieving loaded Level, where loadedLevel is int:
        /// int loadedLevel;
        /// saveDataManager.GetCustom<int>("customLevel", out loadedLevel);
        /// </summary>
        /// <param name="name">Name of the custom flag.</param>
        /// <param name="value">value stored in the custom flag, or default value if the flag is not defined.</param>
        public bool GetCustom<T>(string name, out T result)
        {
            if (!CheckType<T>())
            {
                throw new Exception("Invalid type for custom flag, it can be string, int, bool or float!");
            }

            // A missing flag yields "", 0, false or 0f, logs a warning and returns false. The out
            // value must still be assigned on every path.
            if (!saveFile.HasFlag(name))
            {
                if (typeof(T) == typeof(string))
                {
                    result = (T)Convert.ChangeType("", typeof(T));
                }
                else if (typeof(T) == typeof(int))
                {
                    result = (T)Convert.ChangeType(0, typeof(T));
                }
                else if (typeof(T) == typeof(bool))
                {
                    result = (T)Convert.ChangeType(false, typeof(T));
                }
                else
                {
                    result = (T)Convert.ChangeType(0f, typeof(T));
                }

                Debug.LogWarning("Custom flag was not defined, returning null/0/false");
                return false;
            }
            else if (typeof(T) == typeof(string))
            {
                result = (T)Convert.ChangeType(((string)saveFile[name]).ToString(), typeof(T));
            }
            else if (typeof(T) == typeof(int))
            {
                result = (T)Convert.ChangeType(saveFile[name].AsInt, typeof(T));
            }
            else if (typeof(T) == typeof(bool))
            {
                result = (T)Convert.ChangeType(saveFile[name].AsBool, typeof(T));
            }
            else
            {
                result = (T)Convert.ChangeType(saveFile[name].AsFloat, typeof(T));
            }
            return true;
        }

        /// <summary>
        /// Exact type match only, so double or long is rejected.
        /// </summary>
        private bool CheckType<T>() {
            List<Type> allowedTypesList = new List<Type>();
            allowedTypesList.Add(typeof(string));
            allowedTypesList.Add(typeof(int));
            allowedTypesList.Add(typeof(bool));
            allowedTypesList.Add(typeof(float));

            foreach (Type allowedType in allowedTypesList) {
                if (typeof(T) == allowedType) {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Sets ownership without raising SettingsChanged, unlike OwnsFullVersion.
        /// </summary>
        public void SetOwnershipNotify(bool ownsGame) {
            this.ownsGames = ownsGame;
        }

        
        #endregion
    }
}
