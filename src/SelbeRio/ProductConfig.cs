using System;
using System.Security.Cryptography;

namespace SelbeRio
{
    /// <summary>
    /// The product's fixed settings: package name, activation secret and save file names.
    /// </summary>
    public class ProductConfig
    {
        private static ProductConfig instance;

        public string PACKAGE_NAME = "minigames";

        /// <summary>
        /// The product's activation secret is not part of this code: a value drawn at random (from
        /// a cryptographic source) when the program starts stands in for it, so only what this run
        /// signed verifies.
        /// </summary>
        public string ACTIVATION_SECRET = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));

        public string SAVEFILE_FOLDER_NAME = "SaveData";
        public string SETTINGS_FILE_NAME = "settings.json";
        public bool ActivatorVerboseLoging = false;

        public static ProductConfig getInstance()
        {
            if (instance == null)
            {
                instance = new ProductConfig();
            }
            return instance;
        }
    }
}
