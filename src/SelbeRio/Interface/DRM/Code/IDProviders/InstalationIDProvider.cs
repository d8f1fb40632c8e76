/*
 * Supplies a per-installation ID kept in PlayerPrefs, creating and saving a new one when no valid
 * one is stored, and reports it synchronously.
 */
using System;
using System.Text;
using UnityEngine;
namespace SelbeRio.Interface.DRM.Code.IDProviders
{
    /// <summary>
    /// Provides a random permanen loal ID for the instalation.
    /// Must be permanent and must be unique system to system
    /// </summary>
    class InstalationIDProvider : IDProviderBase
    {
        private const string INSTALATION_ID = "INST_ID";

        public override void RequestID()
        {
            string id = "";
            bool skipGeneration = false;
            if (PlayerPrefs.HasKey(INSTALATION_ID))
            {
                var stored = PlayerPrefs.GetString(INSTALATION_ID);
                if (stored == null)
                    stored = "";
                // Two default-format GUIDs joined by a hyphen give 36+1+36=73 characters; a stored
                // value of any other length is replaced.
                if (stored.Length == 73)
                {
                    skipGeneration = true;
                    id = stored;
                }
            }

            if (!skipGeneration)
            {
                id = string.Format("{0}-{1}", Guid.NewGuid(), Guid.NewGuid());
                PlayerPrefs.SetString(INSTALATION_ID, id);
                // Saving immediately lets later runs read the same ID.
                PlayerPrefs.Save();
                Debug.Log("Generated new instalation ID");
            }

            if (string.IsNullOrEmpty(id)){
                id = INVALID_ID;
            }

            // Dispatch happens inside RequestID, so listeners added beforehand receive the ID
            // before it returns.
            DispatchIDRecived(id);
        }


        public override PlatformIDType GetIDType()
        {
            return PlatformIDType.Instalation_ID;
        }
    }
}
