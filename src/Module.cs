/*
 * Records one level module's contents as lists of prefabs and their saved transforms for regular,
 * bonus and letter objects, along with randomizer data and bounds. The static paths point to
 * module assets under Assets/Resources/Info/Modules. The variant without the Assets/Resources
 * prefix uses the alternate separator. GetList reads a list field by name through the GetValue and
 * SetValue helpers. TransformData captures and reapplies a transform, and RandomizeInfo records
 * where a prefab instance sits in a randomizer hierarchy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class Module : ScriptableObject
{
    public static readonly char sep = Path.DirectorySeparatorChar;
    public static readonly char alt = Path.AltDirectorySeparatorChar;

    public static readonly string ResourcesPath =
        "Assets" + sep + "Resources" + sep;

    public static readonly string ModulesPath =
        "Info" + sep + "Modules" + sep;

    public static readonly string AssetDatabasePath =
        ResourcesPath + ModulesPath;

    public static readonly string ModulesPathForResources =
        "Info" + alt + "Modules" + alt;
    
    [SerializeField] public int Group;
    [SerializeField] public List<GameObject> _prefabs;
    [SerializeField] public List<TransformData> _transforms;
    [SerializeField] public List<GameObject> _bonusPrefabs;
    [SerializeField] public List<TransformData> _bonusTransforms;
    [SerializeField] public List<int> _lettersSetsIndices;
    [SerializeField] public List<GameObject> _lettersPrefabs;
    [SerializeField] public List<TransformData> _lettersTransforms;
    [SerializeField] public bool boss;
    [SerializeField] public bool bonus;
    [SerializeField] public List<RandomizeInfo> _randoms;
    [SerializeField] public List<float> _randomizers;
    [SerializeField] public List<int> _randomAmounts;
    [SerializeField] public List<int> _ranges;
    [SerializeField] public Vector3 boundsCenter = Vector3.zero;
    [SerializeField] public Vector3 boundsSize = Vector3.zero;

    #region Reflection

    public List<T> GetList<T>(string prop)
    {
        // Callers pass the name without the leading underscore, so "prefabs" resolves to the
        // _prefabs field.
        prop = "_" + prop;
        
        List<T> list = this.GetValue<List<T>>(prop);

        // A null field gets a new empty list, which is passed to SetValue so it can be stored on
        // the field.
        if (list == null)
        {
            list = new List<T>();

            this.SetValue(prop, list);
        }

        return list;
    }

    #endregion

    #region Serialize
    
    [Serializable]
    public class TransformData
    {
        [SerializeField] public Vector3 position;
        [SerializeField] public Vector3 scale;
        [SerializeField] public Quaternion rotation;

        public TransformData(Transform transform)
        {
            position = transform.position;
            // Scale is captured in world space but restored as local scale, so the two agree only
            // when the target has no scaled parent.
            scale = transform.lossyScale;
            rotation = transform.rotation;
        }

        public void Apply(GameObject obj)
        {
            Transform tr = obj.transform;
            tr.position = position;
            tr.localScale = scale;
            tr.rotation = rotation;
        }
    }

    [Serializable]
    public class RandomizeInfo
    {
        [SerializeField] public int randomizerIndex;
        [SerializeField] public int groupIndex;

        public RandomizeInfo()
        {
            randomizerIndex = 0;
            groupIndex = 0;
        }

        /// <summary>
        /// Expects the instance to sit three levels deep (randomizer, group, spawner, instance). A
        /// shallower hierarchy leaves a parent null and throws.
        /// </summary>
        public RandomizeInfo(GameObject prefabInstance)
        {
            Transform spawner = prefabInstance.transform.parent;
            Transform group = spawner.parent;
            Transform randomizer = group.parent;

            List<GameObject> groups = new List<GameObject>();

            foreach (Transform g in group)
            {
                groups.Add(g.gameObject);
            }

            List<GameObject> randomizers = new List<GameObject>();

            foreach (Transform g in randomizer)
            {
                if (g.GetComponent<StaticRandomizer>() != null)
                {
                    randomizers.Add(g.gameObject);
                }
            }

            // Indices are 1-based. If group is the second StaticRandomizer child, the index is 2;
            // if it lacks that component, IndexOf gives -1 and the index becomes 0.
            randomizerIndex = randomizers.IndexOf(group.gameObject) + 1;
            groupIndex = groups.IndexOf(spawner.gameObject) + 1;
        }
    }

    #endregion
}
