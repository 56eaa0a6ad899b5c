/*
 * Reads the chapter and level setup from the "Config/chapters" JSON resource and finds a level by
 * chapter and level id. The file is parsed on the first read of SharedConfig, and that result is
 * kept for the life of the process.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Config
{
    [Serializable]
    public class ChapterConfig
    {
        private static ChapterConfig sharedConfig;
        public static ChapterConfig SharedConfig
        {
            get
            {
                if (sharedConfig == null)
                {
                    TextAsset data = Resources.Load<TextAsset>("Config/chapters");
                    sharedConfig = JsonUtility.FromJson<ChapterConfig>(data.text);
                }
                return sharedConfig;
            }
        }

        public List<Chapter> chapters;

        public Level getLevelByChapterAndLevelIds(string chapterId, string levelId)
        {
            // List.Find returns null when nothing matches. An unknown chapter id therefore throws
            // at .levels, and an unknown level id returns null.
            return chapters.Find(c => c.id == chapterId).levels.Find(l => l.id == levelId);
        }
    }

    [Serializable]
    public class Chapter
    {
        public string id;
        public List<Level> levels;
    }
}
