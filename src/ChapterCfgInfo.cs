/*
 * Holds one chapter's settings and its levels keyed by level ID, and derives the chapter's task
 * total from those levels.
 */
using System;
using System.Collections.Generic;

public class ChapterCfgInfo
{
    public int ID;
    public int minTaskCount;
    public string title = String.Empty;
    public Dictionary<int, LevelCfgInfo> levelCfgTables = new Dictionary<int, LevelCfgInfo>();
    public int getTotalTaskCount()
    {
        int chapterTotalTaskCount = 0;
        foreach(KeyValuePair<int, LevelCfgInfo> kv in levelCfgTables)
        {
            int first = 0;
            int second = 0;
            // Only each level's second out value is added to the total; the first is discarded.
            kv.Value.getTotalTaskCount(out first, out second);
            chapterTotalTaskCount += second;
        }
        return chapterTotalTaskCount;
    }
    public LevelCfgInfo getLevelCfgInfo(int levelID)
    {
        // An unknown level ID yields null rather than throwing.
        if (levelCfgTables.ContainsKey(levelID))
            return levelCfgTables[levelID];
        else
            return null;
    }
}
