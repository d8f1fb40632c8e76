using System;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace SelbeRio.Data
{
    /// <summary>
    /// A JSON object kept in the file Application.persistentDataPath/folder/fileName.
    /// </summary>
    public class JSONSaveFile
    {
        /// <summary>
        /// True when there was no readable file, so the content started empty.
        /// </summary>
        public bool newSaveFile { get; private set; }

        public JSONNode curSaveFile { get; private set; }

        private readonly string path;

        /// <summary>
        /// The two flags change nothing. Their only caller, SaveDataManager, passes true
        /// (the persistent path, where every file is kept anyway) and false, whose meaning the code
        /// does not show.
        /// </summary>
        public JSONSaveFile(string folder, string fileName, bool persistent = true, bool unusedFlag = false)
        {
            path = Path.Combine(Application.persistentDataPath, folder, fileName);
            newSaveFile = true;
            try
            {
                string text = File.ReadAllText(path);
                if (text.TrimStart().StartsWith("{"))
                {
                    curSaveFile = JSONNode.Parse(text);
                    newSaveFile = false;
                }
            }
            catch (Exception)
            {
                // Missing or unreadable: start empty.
            }

            if (newSaveFile)
            {
                curSaveFile = JSONNode.Parse("{}");
            }
        }

        public JSONNode this[string key]
        {
            get { return curSaveFile[key]; }
            set { curSaveFile[key] = value; }
        }

        public bool HasFlag(string key)
        {
            return curSaveFile.HasKey(key);
        }

        public void flush()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, curSaveFile.ToString());
        }
    }
}
