using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRio.Interface.InterfacePlayList
{
    /// <summary>
    /// The chapters' playlists, read on first use from Resources/PlayList.txt: one action a line,
    /// "chapter-number action-name subtype", e.g. "1 game3 VISUAL", in playing order.
    /// </summary>
    public static class ActionList
    {
        /// <summary>
        /// The chapter shown; the first one, since no menu before the chapter screen sets it.
        /// </summary>
        public static int currentChapterIndex = 0;

        private static List<Chapter> chapters;

        public static Chapter currentChapter
        {
            get
            {
                if (chapters == null)
                {
                    chapters = load();
                }
                return chapters[currentChapterIndex];
            }
        }

        private static List<Chapter> load()
        {
            List<Chapter> loaded = new List<Chapter>();
            string text = Resources.Load<TextAsset>("PlayList").text;
            foreach (string line in text.Split('\n'))
            {
                string[] parts = line.Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }
                int number = int.Parse(parts[0]);
                while (loaded.Count < number)
                {
                    loaded.Add(new Chapter(loaded.Count + 1));
                }
                ActionSubType subType = Enum.Parse<ActionSubType>(parts[2]);
                loaded[number - 1].addAction(new InterfaceAction(parts[1], subType));
            }
            return loaded;
        }
    }
}
