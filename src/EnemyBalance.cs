/*
 * Loads per-enemy-type balance coefficients from an XML resource into a table, then turns a
 * default stat into a level-scaled one for the current level. Init must run before the getters for
 * the table to hold entries, and resetValue must run first to cache the current level info. Until
 * resetValue has cached a level, every getter scales the caller's default instead: hit points and
 * hurt are doubled, and shot values are divided by three. When a level is cached, each getter
 * computes base + (level - 1) * multi from the type's table entry, or returns the default
 * unchanged if the type has no entry.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

/// <summary>
/// Coefficients for one enemy type, filled by Init; any field whose XML attribute is absent stays
/// 0.
/// </summary>
public class EnemyBalanceCfgInfo
{
	public string type = string.Empty;
		
	public float baseHP = 0;
	public float multiHP = 0;
	
	/// <summary>
	/// minShoot and maxShoot share the single increment shootMulti, so the gap between them stays
	/// the same at every level.
	/// </summary>
	public float minShoot = 0;
	public float maxShoot = 0;
	public float shootMulti = 0;
	
	public float baseHurt = 0;
	public float hurtMulti = 0;
}

public class EnemyBalance
{
    //<enemyType, enemyBalanceInfo>
    public Dictionary<string, EnemyBalanceCfgInfo> EnemyBalanceTable = new Dictionary<string, EnemyBalanceCfgInfo>();

    public EnemyBalance()
    {
    }

    /// <summary>
    /// Rebuilds EnemyBalanceTable from the enemys root element, making one entry for each child
    /// that has a type attribute and reading the hp, shoot and hurt children of that child.
    /// </summary>
    public bool Init()
    {
        // Clearing first makes a repeated Init replace the table rather than merge into it.
        EnemyBalanceTable.Clear();

        TextAsset level_x = (TextAsset)Resources.Load("Configs/level/default_enemy_balance_data", typeof(TextAsset));

        XmlDocument xml = new XmlDocument();
        try
        {
            // A missing resource or malformed XML throws here and lands in the catch below.
            xml.LoadXml(level_x.text);

            XmlNode rootNode = xml.SelectSingleNode("enemys");
            if (rootNode == null)
            {
                Debug.Log("EnemyBalance.init level, root element not found!");
                return false;
            }

            foreach (XmlNode levelNode in rootNode.ChildNodes)
            {
                // Children without a type attribute are skipped, and so are nodes with no
                // attribute collection, such as text or comment nodes.
                XmlNode typeNode = levelNode.Attributes == null ? null : levelNode.Attributes.GetNamedItem("type");
                if (typeNode != null)
                {
                    EnemyBalanceCfgInfo info = new EnemyBalanceCfgInfo();
                    info.type = typeNode.Value;
                    foreach (XmlNode node in levelNode)
                    {
                        if (node != null)
                        {
                            // Child names other than hp, shoot and hurt are ignored. The invariant
                            // culture makes a value such as "1.5" parse the same on any device
                            // locale.
                            if (node.Name == "hp")
                            {
                                XmlNode baseNode = node.Attributes.GetNamedItem("base");
                                if (baseNode != null)
                                {
                                    info.baseHP = float.Parse(baseNode.Value, CultureInfo.InvariantCulture);
                                }
                                baseNode = node.Attributes.GetNamedItem("multi");
                                if (baseNode != null)
                                {
                                    info.multiHP = float.Parse(baseNode.Value, CultureInfo.InvariantCulture);
                                }
                            }
                            else if (node.Name == "shoot")
                            {
                                XmlNode maxNode = node.Attributes.GetNamedItem("max_base");
                                if (maxNode != null)
                                {
                                    info.maxShoot = float.Parse(maxNode.Value, CultureInfo.InvariantCulture);
                                }
                                maxNode = node.Attributes.GetNamedItem("min_base");
                                if (maxNode != null)
                                {
                                    info.minShoot = float.Parse(maxNode.Value, CultureInfo.InvariantCulture);
                                }
                                maxNode = node.Attributes.GetNamedItem("multi");
                                if (maxNode != null)
                                {
                                    info.shootMulti = float.Parse(maxNode.Value, CultureInfo.InvariantCulture);
                                }
                            }
                            else if (node.Name == "hurt")
                            {
                                XmlNode hurtNode = node.Attributes.GetNamedItem("base");
                                if (hurtNode != null)
                                {
                                    info.baseHurt = float.Parse(hurtNode.Value, CultureInfo.InvariantCulture);
                                }
                                hurtNode = node.Attributes.GetNamedItem("multi");
                                if (hurtNode != null)
                                {
                                    info.hurtMulti = float.Parse(hurtNode.Value, CultureInfo.InvariantCulture);
                                }
                            }
                        }
                    }

                    // A repeated type attribute overwrites the entry stored earlier under that
                    // type.
                    EnemyBalanceTable[typeNode.Value] = info;
                }
            }
        }
        catch (System.Exception e)
        {
            // The table keeps whatever entries were stored before the failure, and execution falls
            // through to return true.
            UnityEngine.Debug.LogError("GunMisc.LoadDefaultConfig() Exception: " + e);
        }
        
        // Only a missing root element yields false; a load or parse exception still reports true.
        return true;
    }

    /// <summary>
    /// Stays null until resetValue runs, and that null selects the fallback branch in each getter.
    /// </summary>
    private LevelCfgInfo _curLevelCfgInfo = null;
    /// <summary>
    /// Caches the level info returned by the level manager, so it should be called again whenever
    /// the current level changes.
    /// </summary>
    public void resetValue()
    {
        _curLevelCfgInfo = Global.Instance.levelManager.getCurLevelInfo();
    }

    /// <summary>
    /// With baseHP 100, multiHP 20 and balance level 3, this returns 100 + 2 * 20 = 140. If no
    /// level is cached, a default of 50 returns 100.
    /// </summary>
    public float GetEnemyHp(string enemyType,float defaultValue)
    {
        if (_curLevelCfgInfo == null)
        {
            return defaultValue * 2;
        }

        float result = defaultValue;
        // The level is fetched even for types with no table entry, and those types then return
        // defaultValue as given.
        int level = _curLevelCfgInfo.getBalanceLevel(enemyType);

        if (EnemyBalanceTable.ContainsKey(enemyType))
        {
            EnemyBalanceCfgInfo cfg =EnemyBalanceTable[enemyType];
            // Level 1 yields baseHP alone, and level 0 would yield baseHP minus multiHP.
            result = cfg.baseHP + (level -1) * cfg.multiHP;
        }

        return result;
    }

    /// <summary>
    /// With minShoot 2, shootMulti 0.5 and level 4, this returns 2 + 3 * 0.5 = 3.5. If no level is
    /// cached, a default of 9 returns 3.
    /// </summary>
    public float GetContinueHitMin(string enemyType, float defaultValue)
    {
        if (_curLevelCfgInfo == null)
        {
            return defaultValue / 3;
        }

        float result = defaultValue;
        int level = _curLevelCfgInfo.getBalanceLevel(enemyType);

        if (EnemyBalanceTable.ContainsKey(enemyType))
        {
            EnemyBalanceCfgInfo cfg = EnemyBalanceTable[enemyType];
            result = cfg.minShoot + (level - 1) * cfg.shootMulti;
        }

        return result;
    }

    /// <summary>
    /// Uses the same level and shootMulti as GetContinueHitMin, so with maxShoot 5 and level 4 it
    /// returns 6.5.
    /// </summary>
    public float GetContinueHitMax(string enemyType,float defaultValue)
    {
        if (_curLevelCfgInfo == null)
        {
            return defaultValue / 3;
        }
        float result = defaultValue;
        int level = _curLevelCfgInfo.getBalanceLevel(enemyType);

        if (EnemyBalanceTable.ContainsKey(enemyType))
        {
            EnemyBalanceCfgInfo cfg = EnemyBalanceTable[enemyType];
            result = cfg.maxShoot + (level - 1) * cfg.shootMulti;
        }

        return result;
    }

    /// <summary>
    /// Start and continue values come from the same coefficients, so changing one formula changes
    /// both.
    /// </summary>
    public float GetStartHitMin(string enemyType, float defaultVal)
    {
        return GetContinueHitMin(enemyType, defaultVal);
    }

    public float GetStartHitMax(string enemyType, float defaultVal)
    {
        return GetContinueHitMax(enemyType, defaultVal);
    }

    /// <summary>
    /// Follows the same pattern as GetEnemyHp: with baseHurt 10, hurtMulti 2 and level 3, it
    /// returns 14.
    /// </summary>
    public float GetHurt(string enemyType, float defaultValue)
    {
        if (_curLevelCfgInfo == null)
        {
            return defaultValue * 2;
        }

        float result = defaultValue;
        int level = _curLevelCfgInfo.getBalanceLevel(enemyType);

        if (EnemyBalanceTable.ContainsKey(enemyType))
        {
            EnemyBalanceCfgInfo cfg = EnemyBalanceTable[enemyType];
            result = cfg.baseHurt + (level - 1) * cfg.hurtMulti;
        }

        return result;
    }
}
