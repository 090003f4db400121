/*
 * Loads level, chapter and misc configuration from XML resources and tracks level progress. init
 * reads level_cfg first, building each LevelCfgInfo with a matching LevelCSaveInfo. It then reads
 * chapter_cfg, which links each chapter to levels already in levelCfgInfoTable by ID, then the
 * module table and misc key/value pairs, and last seeds persisted level states. Task counts come
 * from the TaskManager's level mission manager through each level's mission name. Lock, unlock and
 * pass states live in ObscuredPrefs under LEVEL_STATE_ plus the level ID, and setCurrentLevel and
 * onCurrentLevelPassed move progress on from the current level ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Static configuration for one level parsed from level_cfg; spriteName keeps its default when the
/// icon attribute is absent.
/// </summary>
public class LevelCfgInfo
{
    public int ID;
    public int waveCount;
    public List<string> taskIDList = new List<string>();
    public Dictionary<string, EnemyBalanceRange> enemyBalanceRange = new Dictionary<string,EnemyBalanceRange>();
    public string startInstruct = string.Empty;
    public string endInstruct = string.Empty;
    public string moduleCfg = string.Empty;

    public string missionName = string.Empty;
    public string spriteName = "level_1_1";
    public int chapterID;

    /// <summary>
    /// Counts the tasks of the mission named missionName in the level mission manager: has counts
    /// the done ones, total all non-null ones, and both stay 0 when the manager or mission is
    /// missing. Example: three tasks with two done gives has 2, total 3.
    /// </summary>
    public void getTotalTaskCount(out int has, out int total)
    {
        has = 0;
        total = 0;
        if (UnityHelpers.MonoSingleton<TaskManager>.instance.getLevelMissionMgr() != null)
        {
            Mission mission = UnityHelpers.MonoSingleton<TaskManager>.instance.getLevelMissionMgr().getMission(missionName);
            if (mission)
            {
                foreach (Task t in mission.tasks)
                {
                    if (t)
                    {
                        if (t.IsDone())
                            ++has;
                        ++total;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks a random level in the configured range for that enemy type; the int overload of
    /// Random.Range excludes its upper bound, so max + 1 makes max reachable. Example: min 2, max 4
    /// yields 2, 3 or 4. Types with no entry get 1.
    /// </summary>
    public int getBalanceLevel(string enemyType)
    {
        if (enemyBalanceRange.ContainsKey(enemyType))
        {
            EnemyBalanceRange range = enemyBalanceRange[enemyType];
            int levelRandom = Random.Range(range.min, range.max + 1);
            return levelRandom;
        }

        return 1;
    }
}

/// <summary>
/// Initial save state for one level; taskStateList gets one false per task id read from level_cfg,
/// so its length matches taskIDList.
/// </summary>
public class LevelCSaveInfo
{
    public int ID;
    public GameConsts.LevelState state;
    public List<bool> taskStateList = new List<bool>();

    public int getCmpTaskCount()
    {
        int count = 0;
        for (int i = 0; i < taskStateList.Count; ++i)
        {
            if (taskStateList[i])
                ++count;
        }

        return count; 
    }
}

public class LevelCMgr
{
    public Dictionary<int, ChapterCfgInfo> chapterCfgTable = new Dictionary<int, ChapterCfgInfo>();
    public Dictionary<int, LevelCSaveInfo> levelSaveInfoTable = new Dictionary<int, LevelCSaveInfo>();
    public Dictionary<int, LevelCfgInfo> levelCfgInfoTable = new Dictionary<int, LevelCfgInfo>();
    /// <summary>
    /// Raw misc strings by key; the typed getters parse them on each read.
    /// </summary>
    Dictionary<string, string> LevelMiscTable = new Dictionary<string, string>();
    public LevelModuleTable levelModuleTable = new LevelModuleTable();

    public LevelCMgr()
    {
    }

    /// <summary>
    /// Set only by setCurrentLevel; until then it is 0, which matches a level only if level_cfg
    /// defines ID 0.
    /// </summary>
    int _currentLevelID = 0;

    /// <summary>
    /// Order matters: chapters resolve level IDs against levelCfgInfoTable, and initSaveData writes
    /// the states held in levelSaveInfoTable, so both need levels loaded first. Returns false as
    /// soon as a step reports failure, and later steps do not run.
    /// </summary>
    public bool init()
    {
        if (!_loadLevelCfg())
            return false;

        if (!_loadChapterCfg())
            return false;

        if (!levelModuleTable.init())
            return false;

        if (!_loadLevelMiscInfo())
            return false;

        initSaveData();

        return true;
    }

    /// <summary>
    /// Sums completed tasks over every chapter through getChapterTaskInfo, so levels not linked to
    /// any chapter are not counted.
    /// </summary>
    public int getTotalCmpTaskCount()
    {
        int total = 0;
        foreach (var kvp in chapterCfgTable)
        {
            int cmp = 0;
            int all = 0;
            getChapterTaskInfo(kvp.Value.ID, out cmp, out all);
            total += cmp;
        }

        return total;
    }

    /// <summary>
    /// Adds up each ChapterCfgInfo's own task count rather than the mission data used by
    /// getChapterTaskInfo.
    /// </summary>
    public int getTotalTaskCount()
    {
        int total = 0;

        foreach (var kvp in chapterCfgTable)
        {
            total += kvp.Value.getTotalTaskCount();
        }

        return total;
    }

    /// <summary>
    /// Both outputs stay 0 for an unknown level ID.
    /// </summary>
    public void getLevelTaskInfo(int levelID, out int cmp, out int total)
    {
        cmp = 0;
        total = 0;

        if (levelCfgInfoTable.ContainsKey(levelID))
        {
            LevelCfgInfo info = levelCfgInfoTable[levelID];
            info.getTotalTaskCount(out cmp, out total);
        }
    }

    /// <summary>
    /// Adds up getLevelTaskInfo over the levels linked to the chapter. Example: levels at 1 of 3
    /// and 2 of 2 give has 3, total 5. An unknown chapter gives 0 and 0.
    /// </summary>
    public void getChapterTaskInfo(int ChapterID, out int has, out int total)
    {
        has = 0;
        total = 0;

        if (chapterCfgTable.ContainsKey(ChapterID))
        {
            ChapterCfgInfo chapterCfg = chapterCfgTable[ChapterID];
            int hasTmp = 0;
            int totalTmp = 0;
            foreach (var kvp in chapterCfg.levelCfgTables)
            {
                getLevelTaskInfo(kvp.Value.ID, out hasTmp, out totalTmp);
                has += hasTmp;
                total += totalTmp;
            }
        }
    }

    /// <summary>
    /// Same sums as getChapterTaskInfo, accumulated across every chapter.
    /// </summary>
    public void getAllChapterTaskInfo(out int has, out int total)
    {
        has = 0;
        total = 0;
        foreach (var kvp in chapterCfgTable)
        {
            int hasTmp = 0;
            int totalTmp = 0;
            getChapterTaskInfo(kvp.Value.ID, out hasTmp, out totalTmp);
            has += hasTmp;
            total += totalTmp;
        }
    }

    /// <summary>
    /// Rebuilds chapterCfgTable from chapter_cfg. A chapter needs id, title and min_task_count,
    /// nodes missing any are skipped, and a repeated ID keeps the last one. Level ids are read from
    /// the children of the chapter node's first child, and ids absent from levelCfgInfoTable are
    /// dropped without a message.
    /// </summary>
    bool _loadChapterCfg()
    {
        chapterCfgTable.Clear();
        TextAsset gConfigs = (TextAsset)Resources.Load("Configs/level/chapter_cfg", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        try
        {
            xmlDoc.LoadXml(gConfigs.text);
            XmlNode root = xmlDoc.SelectSingleNode("Chapters");
            // Only a missing root element makes this loader fail.
            if (root == null)
            {
                Debug.Log("LevelCMgr.init chapter, root element not found!");
                return false;
            }
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlNode chapterIDItem = node.Attributes.GetNamedItem("id");
                XmlNode chapterTitleItem = node.Attributes.GetNamedItem("title");
                XmlNode chapterMinTaskCountItem = node.Attributes.GetNamedItem("min_task_count");

                if (chapterIDItem != null && chapterTitleItem != null && chapterMinTaskCountItem != null)
                {
                    ChapterCfgInfo info = new ChapterCfgInfo();
                    info.ID = int.Parse(chapterIDItem.Value);
                    info.title = chapterTitleItem.Value;
                    info.minTaskCount = int.Parse(chapterMinTaskCountItem.Value);
                    chapterCfgTable[info.ID] = info;

                    XmlNode childXmlNode = node.FirstChild;
                    if (childXmlNode != null)
                    {
                        foreach (XmlNode childNode in childXmlNode)
                        {
                            if(childNode != null)
                            {
                                XmlNode levelIDItem = childNode.Attributes.GetNamedItem("id");
                                if(levelIDItem != null)
                                {
                                    int levelID = int.Parse(levelIDItem.Value);
                                    if (levelCfgInfoTable.ContainsKey(levelID))
                                    {
                                        info.levelCfgTables[levelID] = levelCfgInfoTable[levelID];
                                    }
                                }
                                
                                
                            }
                        }
                    }
                }
            }
        }

        catch (System.Exception e)
        {
            // Load or parse exceptions are logged and the method still returns true, so init goes
            // on with whatever was read before the exception.
            Debug.LogError("GunMisc.LoadDefaultConfig() Exception: " + e);
        }

        return true;
    }

    /// <summary>
    /// Rebuilds levelCfgInfoTable and levelSaveInfoTable together from level_cfg. A level needs id,
    /// start_instruct, end_instruct, module_cfg, wave_count and mission_cfg; icon is optional.
    /// </summary>
    bool _loadLevelCfg()
    {
		levelCfgInfoTable.Clear();
        levelSaveInfoTable.Clear();
        TextAsset gConfigs = (TextAsset)Resources.Load("Configs/level/level_cfg", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        try
        {
            xmlDoc.LoadXml(gConfigs.text);
            XmlNode root = xmlDoc.SelectSingleNode("levels");
            if (root == null)
            {
                Debug.Log("LevelCMgr.init level, root element not found!");
                return false;
            }
            // Counts accepted levels only, so the first complete level node in document order
            // starts unlocked and all later ones locked, whatever their IDs.
            int index = 0;
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlNode designIDItem = node.Attributes.GetNamedItem("id");
                XmlNode startTipItem = node.Attributes.GetNamedItem("start_instruct");
                XmlNode endTipItem = node.Attributes.GetNamedItem("end_instruct");
                XmlNode moduleItem = node.Attributes.GetNamedItem("module_cfg");
                XmlNode waveCountItem = node.Attributes.GetNamedItem("wave_count");
                XmlNode missionNameItem = node.Attributes.GetNamedItem("mission_cfg");
                XmlNode spriteNameItem = node.Attributes.GetNamedItem("icon");

                if (designIDItem != null && startTipItem != null && endTipItem != null && moduleItem != null && waveCountItem != null && missionNameItem != null )
                {
                    LevelCfgInfo info = new LevelCfgInfo();
                    LevelCSaveInfo saveInfo = new LevelCSaveInfo();
                    info.ID = int.Parse(designIDItem.Value);
                    info.startInstruct = startTipItem.Value;
                    info.endInstruct = endTipItem.Value;
                    info.moduleCfg = moduleItem.Value;
                    info.waveCount = int.Parse(waveCountItem.Value);

                    info.missionName = missionNameItem.Value;

                    saveInfo.ID = info.ID;
                    if (index == 0)
                        saveInfo.state = GameConsts.LevelState.ELS_UNLOCK;
                    else
                        saveInfo.state = GameConsts.LevelState.ELS_LOCK;

                    if(spriteNameItem != null)
                    {
                        info.spriteName = spriteNameItem.Value;
                    }

                    // Task ids come from the children of the level node's first child; each adds a
                    // task id and a matching false state.
                    XmlNode childXmlNode = node.FirstChild;

                    if (childXmlNode != null)
                    foreach (XmlNode taskNode in childXmlNode)
                    {
                        if(taskNode != null)
                        {
                            XmlNode taskIDItem = taskNode.Attributes.GetNamedItem("id");

                            if(taskIDItem != null)
                            {
                                info.taskIDList.Add(taskIDItem.Value);
                                saveInfo.taskStateList.Add(false);
                            }
                        }
                    }

                    // A later entry with the same type replaces an earlier one in
                    // enemyBalanceRange.
                    XmlNode enemyBalanceNode = node.SelectSingleNode("enemy_balance");
                    if (enemyBalanceNode != null)
                    {
                        foreach (XmlNode balanceTypeNode in enemyBalanceNode.ChildNodes)
                        {
                            if (balanceTypeNode != null)
                            {
                                XmlNode typeItem = balanceTypeNode.Attributes.GetNamedItem("type");
                                XmlNode maxLevelItem = balanceTypeNode.Attributes.GetNamedItem("max_level");
                                XmlNode minLevelItem = balanceTypeNode.Attributes.GetNamedItem("min_level");

                                if (typeItem != null && maxLevelItem != null && minLevelItem != null)
                                {
                                    EnemyBalanceRange range = new EnemyBalanceRange();
                                    range.min = int.Parse(minLevelItem.Value);
                                    range.max = int.Parse(maxLevelItem.Value);
                                    range.type = typeItem.Value;
                                    info.enemyBalanceRange[typeItem.Value] = range;
                                }
                            }
                        }

                    }

                    // A repeated level ID replaces the earlier entry in both tables.
                    levelCfgInfoTable[info.ID] = info;
                    levelSaveInfoTable[saveInfo.ID] = saveInfo;

                    ++index;
                }
            }
        }

        catch (System.Exception e)
        {
            Debug.LogError("GunMisc.LoadDefaultConfig() Exception: " + e);
        }

        return true;

    }

    public int getChapterCount()
    {
        return chapterCfgTable.Count;
    }

    public ChapterCfgInfo getChapterCfgInfo(int chapterID)
    {
        if(chapterCfgTable.ContainsKey(chapterID))
            return chapterCfgTable[chapterID];

        return null;
    }

    public LevelCfgInfo getLevelCfgInfo(int levelID)
    {
        if (levelCfgInfoTable.ContainsKey(levelID))
            return levelCfgInfoTable[levelID];

        return null;
    }

    public int getCmpTaskCount(int levelID)
    {
        if (levelCfgInfoTable.ContainsKey(levelID))
        {
            int cmpCount = 0;
            int totalCount = 0;
            levelCfgInfoTable[levelID].getTotalTaskCount(out cmpCount, out totalCount);
            return cmpCount;
        }

        return 0;

    }

    public LevelCSaveInfo getLevelSaveInfo(int levelID)
    {
        if (levelSaveInfoTable.ContainsKey(levelID))
            return levelSaveInfoTable[levelID];

        return null;
    }

    /// <summary>
    /// Reads the persisted state rather than levelSaveInfoTable, which only holds the defaults
    /// taken from level_cfg.
    /// </summary>
    public GameConsts.LevelState getLevelState(int levelID)
    {
        int key = ObscuredPrefs.GetInt(GameConsts.LEVEL_STATE_ + levelID.ToString());

        return (GameConsts.LevelState)key;
    }

    public int getCurrentLevel()
    {
        return _currentLevelID;
    }

    public int getMaxLevelCount()
    {
        return levelCfgInfoTable.Count;
    }

    /// <summary>
    /// Persists the ID under CURRENT_LEVEL. When the level is configured and a level mission
    /// manager exists, it also starts that level's mission so task counts follow this level.
    /// </summary>
    public void setCurrentLevel(int levelID)
    {
        ObscuredPrefs.SetInt(GameConsts.CURRENT_LEVEL, levelID);
        _currentLevelID = levelID;

        LevelCfgInfo info = getLevelCfgInfo(levelID);
        if(info != null)
        {
            if (UnityHelpers.MonoSingleton<TaskManager>.instance.getLevelMissionMgr() != null)
            {
                UnityHelpers.MonoSingleton<TaskManager>.instance.getLevelMissionMgr().InitCurrentMission(info.missionName);
            }
        }
    }

    /// <summary>
    /// Returns null when there is no config for the current level; otherwise returns the module
    /// list keyed by the level's module_cfg.
    /// </summary>
    public List<string> getCurLevelModule()
    {
        if (levelModuleTable != null)
        {
            LevelCfgInfo info = getCurLevelInfo();
            if (info != null)
            {
                return levelModuleTable.getModuleList(info.moduleCfg);
            }
        }

        return null;
    }

    public LevelCfgInfo getCurLevelInfo()
    {
        return getLevelCfgInfo(_currentLevelID);
    }

    bool _loadLevelMiscInfo()
    {
        LevelMiscTable.Clear();
        TextAsset gConfigs = (TextAsset)Resources.Load("Configs/level/level_misc_cfg", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        try
        {
            xmlDoc.LoadXml(gConfigs.text);
            XmlNode root = xmlDoc.SelectSingleNode("misc_values");
            if (root == null)
            {
                Debug.Log("LevelCMgr.init misc, root element not found!");
                return false;
            }
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlNode keyItem = node.Attributes.GetNamedItem("key");
                XmlNode valueItem = node.Attributes.GetNamedItem("value");
                if (keyItem != null && valueItem != null )
                {
                    LevelMiscTable[keyItem.Value] = valueItem.Value;
                }
            }
        }

        catch (System.Exception e)
        {
            Debug.LogError("levelmgr._loadLevelMiscInfo() Exception: " + e);
        }

        return true;
    }

    /// <summary>
    /// Missing keys yield an empty string.
    /// </summary>
    public string getMiscStringValue(string key)
    {
        if (LevelMiscTable.ContainsKey(key))
        {
            return LevelMiscTable[key];
        }

        return string.Empty;
    }

    /// <summary>
    /// Missing keys give 0; int.Parse throws on text that is not an integer.
    /// </summary>
    public int getMiscIntValue(string key)
    {
        string value = getMiscStringValue(key);
        if (value.Equals(string.Empty))
            return 0;

        return int.Parse(value);
    }

    /// <summary>
    /// Same rules as getMiscIntValue. The value is read with a dot as the decimal separator.
    /// </summary>
    public float getMiscFloatValue(string key)
    {
        string value = getMiscStringValue(key);
        if (value.Equals(string.Empty))
            return 0;

        return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Runs once per saved profile: HAS_LOAD_LEVELDATA is set before the states are written, and
    /// once it is set, later calls return at once and leave the persisted states untouched.
    /// </summary>
    public void initSaveData()
    {
        bool hasLoad = ObscuredPrefs.GetBool(GameConsts.HAS_LOAD_LEVELDATA);
        if (hasLoad)
            return;
        else
            ObscuredPrefs.SetBool(GameConsts.HAS_LOAD_LEVELDATA, true);

        foreach (var kvp in levelSaveInfoTable)
        {
            ObscuredPrefs.SetInt(GameConsts.LEVEL_STATE_+kvp.Key.ToString(), (int)kvp.Value.state);
        }

        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Takes the next level to be the current ID + 1. When that level is configured, an UNLOCK
    /// current level becomes PASS and a LOCK next level becomes UNLOCK; when it is not, neither
    /// state changes. Example: passing level 5 with level 6 locked leaves 5 at PASS and 6 at
    /// UNLOCK. The star upload request is sent in every case.
    /// </summary>
    public void onCurrentLevelPassed()
    {
        int state = ObscuredPrefs.GetInt(GameConsts.LEVEL_STATE_ + _currentLevelID.ToString());

        int nextLevelID = _currentLevelID + 1;

        LevelCfgInfo nextLevelCfg = getLevelCfgInfo(nextLevelID);
        if (nextLevelCfg != null)
        {
            int nextState = ObscuredPrefs.GetInt(GameConsts.LEVEL_STATE_ + nextLevelID.ToString());
            // Only UNLOCK moves to PASS, so replaying a passed level changes nothing.
            if (state == (int)GameConsts.LevelState.ELS_UNLOCK)
                ObscuredPrefs.SetInt(GameConsts.LEVEL_STATE_ + _currentLevelID.ToString(), (int)GameConsts.LevelState.ELS_PASS);

            if (nextState == (int)GameConsts.LevelState.ELS_LOCK)
                ObscuredPrefs.SetInt(GameConsts.LEVEL_STATE_ + nextLevelID.ToString(), (int)GameConsts.LevelState.ELS_UNLOCK);
        }

		NetLogic.Instance.SendUploadLevelStarRequest(null);
        // One channel identity also uploads stars through the platform layer.
        if (Platform.CHANNEL_IDENTITY_YIXIN == Platform.ChannelIdentity)
        {
            Platform.Instance.SendUploadStarsRequest();
        }
    }

    /// <summary>
    /// Returns the key of the first chapter that links the level, or 1 when none does.
    /// </summary>
    public int getChapterIDByLevel(int levelID)
    {
        foreach (var kvp in chapterCfgTable)
        {
            if (kvp.Value.levelCfgTables.ContainsKey(levelID))
            {
                return kvp.Key;
            }
        }

        return 1;
    }

    /// <summary>
    /// True when every level linked to the chapter has PASS persisted. A chapter with no linked
    /// levels counts as all passed, and an unknown chapter returns false.
    /// </summary>
    public bool isAllLevelPassed(int chapterID)
    {
        if (chapterCfgTable.ContainsKey(chapterID))
        {
            ChapterCfgInfo chapterCfg = chapterCfgTable[chapterID];
            int passCount = 0;
            if (chapterCfg != null)
            {
                foreach (var kvp in chapterCfg.levelCfgTables)
                {
                    int stateTmp = ObscuredPrefs.GetInt(GameConsts.LEVEL_STATE_ + kvp.Key.ToString());
                    if (stateTmp == (int)GameConsts.LevelState.ELS_PASS)
                    {
                        ++passCount;
                    }
                }
            }
            else
            {
                return false;
            }

            return passCount == chapterCfg.levelCfgTables.Count;
        }

        return false;
    }
}
