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
        /// The product's activation secret is not part of this code, so it stays empty.
        /// </summary>
        public string ACTIVATION_SECRET = "";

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
