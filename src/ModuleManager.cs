/*
 * Builds the level as a strip of module sets placed end to end toward negative x, with four slots
 * where each new set pushes the oldest one out. Init reads the location settings, fills object
 * pools from the container's module list, then builds the first sets. Each later OrderNewModule
 * calls NextModule, which returns the oldest set's objects to the pools and shifts the slots. It
 * then places pooled copies of the chosen module's prefabs and butts the new set against the
 * previous one. FixedUpdate activates deferred objects one at a time, and Update drives the
 * growing objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExtensionMethods;
using UnityEngine;
using UnityHelpers;
using Random = UnityEngine.Random;

public class ModuleManager : MonoSingleton<ModuleManager>
{
    /// <summary>
    /// Number of set slots: sets[0] is the oldest set and gets recycled next, and sets[amountOfSets
    /// - 1] receives each newly built set.
    /// </summary>
    public static readonly int amountOfSets = 4;
    /// <summary>
    /// During Init, every NextModule call at or after this loop index runs with logic enabled.
    /// </summary>
    public static readonly int centerModule = 1;
    /// <summary>
    /// FixedUpdate activates one deferred object every this many fixed steps.
    /// </summary>
    private static readonly int frames = 5;

    /// <summary>
    /// Sets built with logic enabled, in creation order; PopLastAdded takes them from the front.
    /// </summary>
    private readonly List<GameObject> lastAdded = new List<GameObject>();
    private readonly GameObject[] sets = new GameObject[amountOfSets];
    /// <summary>
    /// Objects from stretched NextModule calls that wait here inactive until FixedUpdate switches
    /// them on one by one.
    /// </summary>
    private readonly List<GameObject> toActive = new List<GameObject>();
    private Module[] allModules;
    private bool batchStatic;
    private ModuleContainer container;
    private int framesCounter;
    private bool firstTime = true;
    /// <summary>
    /// Growing objects that Update advances each frame; entries are removed when their object goes
    /// back to the pool.
    /// </summary>
    private readonly List<GrowingObject> growingObjects = new List<GrowingObject>();
    private LocationInfo locationInfo;
    /// <summary>
    /// Module name handed in through the "modulesInitialization" callback; the next NextModule uses
    /// it instead of the normal pick, then clears it.
    /// </summary>
    private string moduleInjection = null;
    public int _twojaDodatkowaZmienna;

    private GameObject ObjectsPool;

    private Dictionary<GameObject, List<GameObject>> poolOfUnused; //inactive objects
    private Dictionary<GameObject, List<GameObject>> poolOfUsed; //active objects
    private Dictionary<GameObject, GameObject> prefabsLinkage; //all instantiated objects with their prefabs
    private ModuleRandomizer randomizer;
    private GameObject Static;
    private Transform playerTransform;
    private int testIndex;

    /// <summary>
    /// Incremented by OrderNewModule; only DecreaseCurrentModuleIndexAfterTutorial lowers it.
    /// </summary>
    public int Current { get; private set; }

    /// <summary>
    /// Returns the oldest set still queued in lastAdded and removes it, or null when none is
    /// queued.
    /// </summary>
    public GameObject PopLastAdded()
    {
        if (lastAdded == null || lastAdded.Count == 0) return null;
        var go = lastAdded[0];
        lastAdded.RemoveAt(0);

        return go;
    }

    public void DecreaseCurrentModuleIndexAfterTutorial()
    {
        --Current;
    }

    /// <summary>
    /// Order matters: pools and allModules must exist before the first NextModule, because it reads
    /// poolOfUnused, prefabsLinkage and the randomizer.
    /// </summary>
    public override void Init()
    {
        for (var i = 0; i < amountOfSets; i++)
            sets[i] = null;
        // Reuses a scene object named "Static" if there is one; the pool root and every set are
        // parented under it.
        Static = GameObject.Find("Static") ?? new GameObject("Static");
        poolOfUnused = new Dictionary<GameObject, List<GameObject>>();
        poolOfUsed = new Dictionary<GameObject, List<GameObject>>();
        prefabsLinkage = new Dictionary<GameObject, GameObject>();

        ObjectsPool = GameObject.Find("ObjectsPool") ?? new GameObject("ObjectsPool");
        ObjectsPool.transform.parent = Static.transform;

        // The level object named by PlayerManager._levels must carry a LocationInfo, which
        // supplies the batching flag and the module container.
        var levelParent = GameObject.Find(PlayerManager._levels);
        locationInfo = levelParent.GetComponent<LocationInfo>();
        batchStatic = locationInfo.batchStatic;
        container = locationInfo.moduleContainer;
        // When the level manager provides a module list for the current level, it replaces the
        // container's list before any module is loaded.
        var levelModules = Global.Instance.levelManager.getCurLevelModule();
        if (levelModules != null)
            container._modules = levelModules;

        PreparePool();

        // Pushes a null module first, then builds amountOfSets - 1 = 3 sets, leaving sets[0] empty
        // so the first OrderNewModule has nothing to recycle.
        PlayerManager.instance.PushNewModule(null);
        for (var i = 0; i < amountOfSets - 1; i++)
        {
            // Before the second set is built, listeners get a callback that can name a module; if
            // it sets moduleInjection, the next NextModule call uses that module.
            if(i == 1) {
                Evt<Action<string>>.Dispatch("modulesInitialization", (string requiredModule) => {
                    moduleInjection = requiredModule;
                });
            }

            // i = 0 builds without logic; i = 1 and 2 run with logic, so those sets are queued in
            // lastAdded and load their path scenes.
            NextModule(i >= centerModule, false, false, false);
        }
    }

    private void Start()
    {
        // The camera controller owner's transform is the reference passed to every GrowingObject.
        playerTransform = PlayerManager.instance.CameraControllerOwner.transform;
    }

    /// <summary>
    /// Skips ahead by headStart.Level: for example, level 3 adds 60 to the distance and 3 times the
    /// average level score to the stage score.
    /// </summary>
    public void ApplyHeadStart(HeadStartItem headStart)
    {
        ScoreManager.Instance.DistancePassed(headStart.Level * 20f);
        ScoreManager.Instance.AddToStageScore(headStart.Level * headStart.AverageScoreForOneLevel);
    }

    /// <summary>
    /// Returns, for each prefab, twice its highest count within any single module. For example, a
    /// prefab used 3 times in one module and 5 in another maps to 10.
    /// </summary>
    public static Dictionary<GameObject, int> ComputeMaxAmountOfInstances(ModuleContainer moduleContainer,
        Module[] _allModules = null)
    {
        var output = new Dictionary<GameObject, int>();
        // With the default null module array the result is empty, so callers must pass the loaded
        // modules.
        if (moduleContainer == null || _allModules == null)
            return output;
        var len = moduleContainer.modules.Count;
        for (var i = 0; i < len; i++)
        {
            var localInfo = new Dictionary<GameObject, int>();
            var module = GetModuleStatic(i, moduleContainer, _allModules);
            if (module == null)
                continue;
            var prefabs = module.GetList<GameObject>("prefabs");
            // Null entries are logged and not counted.
            for (var j = 0; j < prefabs.Count; j++)
            {
                var go = prefabs[j];
                if (go == null)
                {
                    TestFlightUnity.PassCheckpointWithLogError("NULL prefab has been found in module " +
                                                               module.name + " at index " + j);
                    continue;
                }
                if (!localInfo.ContainsKey(go))
                    localInfo.Add(go, 0);
                localInfo[go]++;
            }

            foreach (var pair in localInfo)
            {
                if (!output.ContainsKey(pair.Key))
                    output.Add(pair.Key, 0);
                // Keeps the maximum over modules rather than the sum.
                output[pair.Key] = Mathf.Max(output[pair.Key], pair.Value * 2);
            }
        }
        return output;
    }

    /// <summary>
    /// Fills the pools in two passes: objects already under ObjectsPool that carry a PrefabLink are
    /// adopted as unused instances, then each prefab is topped up with new clones to the computed
    /// maximum.
    /// </summary>
    private void PreparePool()
    {
        foreach (var t in ObjectsPool.transform)
        {
            var trans = (Transform) t;
            var go = trans.gameObject;
            var link = go.GetComponent<PrefabLink>();
            var prefab = link == null ? null : link.prefab;
            if (prefab != null)
            {
                ExpandPool(prefab);
                prefabsLinkage.Add(go, prefab);
                poolOfUnused[prefab].Add(go);
                StoreMesh(go);
            }
        }

        // allModules is still null here, so each GetModule call loads its module from Resources;
        // logic is false, so no path scene is loaded.
        var _allModules = new Module[container.modules.Count];
        for (var i = 0; i < _allModules.Length; i++)
        {
            _allModules[i] = GetModule(i);
        }
        allModules = _allModules;

        randomizer = new ModuleRandomizer(locationInfo, container, allModules);
        randomizer.Init(locationInfo, container, allModules);

        var computedAmounts = ComputeMaxAmountOfInstances(container, allModules);

        foreach (var pair in computedAmounts)
        {
            ExpandPool(pair.Key);
            // poolOfUsed is empty this early, so each prefab gets its full computed count of
            // clones.
            var amount = pair.Value - poolOfUsed[pair.Key].Count;
            for (var i = 0; i < amount; i++)
            {
                var clone = Instantiate(pair.Key) as GameObject;
                if (clone != null)
                {
                    prefabsLinkage.Add(clone, pair.Key);
                    poolOfUnused[pair.Key].Add(clone);

                    clone.transform.parent = ObjectsPool.transform;

                    StoreMesh(clone);
                }
            }
        }

        // The pool root and all its children end inactive; SetActiveRecursive leaves objects with
        // an ObjectExplosion, and their subtrees, untouched.
        ObjectsPool.SetActive(false);
        SetActiveRecursive(ObjectsPool, false);
    }

    /// <summary>
    /// Creates the empty used and unused lists for a prefab the first time it is seen, so later
    /// lookups by that prefab do not throw.
    /// </summary>
    private void ExpandPool(GameObject prefab)
    {
        if (!poolOfUsed.ContainsKey(prefab))
            poolOfUsed.Add(prefab, new List<GameObject>());
        if (!poolOfUnused.ContainsKey(prefab))
            poolOfUnused.Add(prefab, new List<GameObject>());
    }

    /// <summary>
    /// Advances the randomizer, then returns the container module at testIndex, clamped to the last
    /// entry, and moves testIndex on by one.
    /// </summary>
    private Module GetRandomModule(bool logic = false, bool bAsync = true)
    {
        var rndIndex = randomizer.GetRandomIndex(); //first there is next call to update masks

        if (testIndex >= container._modules.Count)
            testIndex = container._modules.Count - 1;
        var module = getModuleByIndex(testIndex, logic, bAsync);
        ++testIndex;
        return module;
    }

    /// <summary>
    /// Loads a module by name from Resources; when one is found, its ".modulePaths" scene is loaded
    /// in a coroutine.
    /// </summary>
    private Module GetModule(string moduleName, bool bAsync = true) {
        var module = Resources.Load(Module.ModulesPathForResources + moduleName + ".module") as Module;

        if(module != null) {
            this.StartCoroutine(LoadModulePathAsync(moduleName + ".modulePaths"));
        }

        return module;
    }

    /// <summary>
    /// Uses the cached allModules entry once it exists, otherwise loads from Resources; the path
    /// scene is loaded only when logic is set.
    /// </summary>
    private Module GetModule(int index, bool logic = false, bool bAsync = true)
    {

        var levelName = container.modules[index];
        var module = allModules == null
            ? Resources.Load(Module.ModulesPathForResources + levelName + ".module") as Module
            : allModules[index];
        if (logic && module != null)
        {
            this.StartCoroutine(LoadModulePathAsync(levelName + ".modulePaths"));
        }


        return module;
    }

    /// <summary>
    /// Same as GetModule(int) but clamps an index past the end to the last module. For example,
    /// index 7 with 5 modules reads module 4.
    /// </summary>
    private Module getModuleByIndex(int index, bool logic = false, bool bAsync = true)
    {
        if (index >= container.modules.Count)
            index = container.modules.Count - 1;

        var levelName = container.modules[index];
        var module = allModules == null
            ? Resources.Load(Module.ModulesPathForResources + levelName + ".module") as Module
            : allModules[index];
       if (logic && module != null)
            StartCoroutine(LoadModulePathAsync(levelName + ".modulePaths"));
        return module;
    }

    /// <summary>
    /// Waits until the end of the current frame, then starts an additive async load of the named
    /// scene.
    /// </summary>
    IEnumerator LoadModulePathAsync(string levelPath) {
        yield return new WaitForEndOfFrame();
        // Load new level
        Application.LoadLevelAdditiveAsync(levelPath);
    }

    /// <summary>
    /// Static form of the index lookup for callers without an instance; the cached array wins over
    /// Resources when it is given.
    /// </summary>
    public static Module GetModuleStatic(int index, ModuleContainer cnt,
        Module[] _allModules)
    {
        var levelName = cnt.modules[index];
        var module = _allModules == null
            ? Resources.Load(Module.ModulesPathForResources + levelName + ".module") as Module
            : _allModules[index];
        return module;
    }

    /// <summary>
    /// Also dispatches "ModuleOrderedEvent" first, then builds a set with logic, deferred
    /// activation and growth.
    /// </summary>
    public void OrderNewModule()
    {
        ++Current;
        Evt.Dispatch("ModuleOrderedEvent");

        NextModule(true, true, true);
    }

    /// <summary>
    /// logic queues the set in lastAdded and loads path scenes; stretchInTime defers activation of
    /// non-static objects to FixedUpdate; grow starts GrowingObjects at once, and only when
    /// activation is not deferred.
    /// </summary>
    private void NextModule(bool logic = false, bool stretchInTime = false, bool grow = false, bool bAsync = true)
    {
        // Recycles the oldest set: every child goes back from the used to the unused pool under
        // ObjectsPool, and the empty set root is destroyed.
        if (sets.Length > 0 && sets[0] != null)
        {
            var current = sets[0];
            SetActiveRecursive(current, false);
            // Children are copied to a list first because reparenting them under ObjectsPool
            // changes the transform's child list during the loop.
            var children = new List<Transform>();
            for (var i = 0; i < current.transform.childCount; i++)
                children.Add(current.transform.GetChild(i));
            foreach (var item in children)
            {
                GameObject original = null;
                if (prefabsLinkage.ContainsKey(item.gameObject))
                    original = prefabsLinkage[item.gameObject];
                else
                    TestFlightUnity.PassCheckpointWithLogError("Instance not available in prefabs!");
                poolOfUsed[original].Remove(item.gameObject);
                poolOfUnused[original].Add(item.gameObject);
                item.parent = ObjectsPool.transform;

                var growth = item.gameObject.GetComponent<GrowingObject>();

                if (growth != null)
                    growingObjects.Remove(growth);
            }
            Destroy(current);
            sets[0] = null;
        }

        // Shifts every slot down by one, so sets[1] becomes sets[0] and so on, and renames each
        // moved set with its previous slot index.
        for (var i = 1; i < amountOfSets; i++)
        {
            var a = i - 1;
            sets[a] = sets[i];
            if (sets[a] == null)
                continue;
            sets[a].name = NameForSet(i, null, sets[a].name);
           
            if (i == 1 && firstTime)
            {
                firstTime = false;
            }
            else if (i == 1 || i > 3)
                continue;
        }

        // An injected module name takes priority for exactly one call and is cleared right after.
        var module = string.IsNullOrEmpty(moduleInjection)? GetRandomModule(logic, bAsync) : GetModule(moduleInjection, bAsync);
        moduleInjection = null;
        if (module == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Module is null");
            return;
        }

        // The new set goes into the last slot; sets[amountOfSets - 2] now holds the set built by
        // the previous call.
        var set = NewSetForModule(module);
        sets[amountOfSets - 1] = set;
        var prefabs = module.GetList<GameObject>("prefabs");            
        var transforms = module.GetList<Module.TransformData>("transforms");
        var randomRules = module.GetList<Module.RandomizeInfo>("randoms");
        var randomRates = module.GetList<float>("randomizers");
        var randomAmounts = module.GetList<int>("randomAmounts");

        // mask[r][g] tells whether slot g of randomizer r is placed this time; it is built only
        // when all three randomization lists are present and non-empty.
        bool[][] mask = null;
        if (randomRules != null && 
            randomRates != null &&
            randomAmounts != null && 
            randomRules.Count > 0 && 
            randomRates.Count > 0 &&
            randomAmounts.Count > 0
            )
        {
            //means that at least in some cases it is important to eliminate instantiating of some objects
            mask = new bool[randomRates.Count][];
            // Places floor(rate) slots plus one more with probability equal to the fractional
            // part, capped at the slot count. For example, rate 2.3 with 5 slots places 2 slots,
            // or 3 with chance 0.3, chosen from 0..4 without repeats.
            for (int i = 0; i < randomRates.Count; i++)
            {
                mask[i] = new bool[randomAmounts[i]];
                float mz = randomRates[i];
                int friend = Mathf.FloorToInt(mz);
                int block = (Random.Range(0.0f, 1.0f) < mz - Mathf.Floor(mz)) ? 1 : 0;
                int amount = friend + block;
                amount = Mathf.Min(amount, randomAmounts[i]);

                List<int> available = new List<int>();

                for (int j = 0; j < randomAmounts[i]; j++)
                {
                    mask[i][j] = false;
                    available.Add(j);
                }

                for (int j = 0; j < amount; j++)
                {
                    int xpc = Random.Range(0, available.Count);
                    mask[i][available[xpc]] = true;
                    available.RemoveAt(xpc);
                }
            }
        }

        // randomRules, transforms and prefabs are read with the same index, so they must be the
        // same length.
        for (var i = 0; i < prefabs.Count; i++)
        {
            if (prefabs[i] == null)
            {
                TestFlightUnity.PassCheckpointWithLogError("prefab is null");
                continue;
            }
            // Prefabs named "drop_coin" are never placed by this loop.
            if (prefabs[i].name == "drop_coin")
                continue;
            ExpandPool(prefabs[i]);

            if(mask != null)
            {
                // Rule indices are 1-based; 0 or less means the prefab is always placed. Indices
                // past the mask's bounds skip the prefab.
                int range = randomRules[i].randomizerIndex - 1;
                int group = randomRules[i].groupIndex - 1;
                if (range >= 0 && group >= 0)
                {
                    if (range >= mask.Length)
                        continue;
                    if (group >= mask[range].Length)
                        continue;
                }
                if (range >= 0 && group >= 0 && !mask[range][group])
                    continue;
            }

            GameObject go;
            // Reuses the first unused instance, or instantiates a new one and links it to its
            // prefab when the pool is empty.
            var stack = poolOfUnused[prefabs[i]];
            if (stack.Count > 0)
            {
                go = stack[0];
                stack.RemoveAt(0);
            }
            else
            {
                go = Instantiate(prefabs[i]) as GameObject;
                if (go == null)
                    TestFlightUnity.PassCheckpointWithLogError("[Pool] instantiated object is null" + prefabs[i].name);
                else
                {
                    prefabsLinkage.Add(go, prefabs[i]);
                    StoreMesh(go);
                }
            }
            poolOfUsed[prefabs[i]].Add(go);
            // Static objects are always activated at once, even when activation is deferred.
            if (stretchInTime && !go.isStatic)
                toActive.Add(go);
            else
                SetActiveRecursive(go, true);

            var trans = transforms[i];
            var scale = trans.scale;
            go.transform.position = trans.position;
            // A scale within 0.01 of 1 on every axis is snapped to exactly one. For example,
            // (1.004, 0.998, 1) becomes (1, 1, 1).
            if (scale.x >= 0.99f && scale.x <= 1.01f
                && scale.y >= 0.99f && scale.y <= 1.01f
                && scale.z >= 0.99f && scale.z <= 1.01f)
                scale = Vector3.one;
            go.transform.localScale = scale;
            go.transform.rotation = trans.rotation;

            go.transform.parent = set.transform;
            // Restores the mesh saved by StoreMesh before the set may be combined again.
            RevertOriginalMesh(go);
        }

        // The first set sits at the origin; later ones keep the previous set's y and z.
        var previous = sets[amountOfSets - 2];
        if (previous == null)
        {
            set.transform.position = Vector3.zero;
        }
        else
        {
            var oldBB = previous.GetComponent<ModuleBB>();
            var newBB = set.GetComponent<ModuleBB>();

            if (oldBB.size.x <= 0.0f ||
                oldBB.size.y <= 0.0f ||
                oldBB.size.z <= 0.0f)
                TestFlightUnity.PassCheckpointWithLogError("Module with 0 size found! " + oldBB.gameObject.name);
            if (newBB.size.x <= 0.0f ||
                newBB.size.y <= 0.0f ||
                newBB.size.z <= 0.0f)
                TestFlightUnity.PassCheckpointWithLogError("Module with 0 size found! " + newBB.gameObject.name);

            // Aligns the new bounds' high-x face with the previous set's low-x face. For example,
            // previous at x = 0 with size 20 and center 0 has its edge at -10; a new set of size
            // 30 and center 5 goes to -10 - 15 - 5 = -30.
            var position = previous.transform.position;
            position.x -= oldBB.size.x * 0.5f - oldBB.center.x;
            position.x -= newBB.size.x * 0.5f + newBB.center.x;
            set.transform.position = position;
        }

        // With deferred activation, growth starts instead in FixedUpdate when each object is
        // switched on.
        if (!stretchInTime && grow)
            foreach (Transform item in set.transform)
            {
                var growth = item.gameObject.GetComponent<GrowingObject>();
                if (growth != null)
                {
                    growth.Begin(playerTransform);
                    growingObjects.Add(growth);
                }
            }

        // Combines the static children under the set root into static batches.
        if (batchStatic)
            StaticBatchingUtility.Combine(set);

        if (logic)
            lastAdded.Add(set);

        // Reports every new set with its final position, whether or not it was built with logic.
        BonusManager.instance.AddModule(module, set.transform.position);
    }

    private void FixedUpdate()
    {
        // The counter cycles 1, 2, 3, 4, 0, so one deferred object is activated every fifth fixed
        // step. For example, 12 queued objects take 60 fixed steps.
        framesCounter = (framesCounter + 1) % frames;
        if (framesCounter == 0 && toActive.Count > 0)
        {
            var o = toActive[0];

            SetActiveRecursive(o, true);
            toActive.RemoveAt(0);

            var g = o.GetComponent<GrowingObject>();
            if (g != null)
            {
                g.Begin(playerTransform);
                growingObjects.Add(g);
            }
        }
    }

    /// <summary>
    /// The count is read once before the loop; null entries and objects that have not started are
    /// skipped.
    /// </summary>
    private void Update()
    {
        var count = growingObjects.Count;
        for (var i = 0; i < count; i++)
        {
            var go = growingObjects[i];
            if (go == null || !go.Started)
                continue;
            go.UpdateGrowing(playerTransform);
        }
    }

    /// <summary>
    /// Creates an empty root named for the last slot, with a ModuleBB holding the module's bounds
    /// for placement.
    /// </summary>
    private GameObject NewSetForModule(Module module)
    {
        var go = new GameObject(NameForSet(amountOfSets, module.name));
        var bb = go.AddComponent<ModuleBB>();

        bb.size = module.boundsSize;
        bb.center = module.boundsCenter;

        go.transform.parent = Static.transform;
        return go;
    }

    /// <summary>
    /// With a new name, returns "Objects-&lt;index&gt;: &lt;name&gt;". With only oldName, replaces
    /// its first "Objects-&lt;digit&gt;: " prefix, so "Objects-4: bridge" at index 3 becomes
    /// "Objects-3: bridge". A name without the prefix is returned unchanged.
    /// </summary>
    private string NameForSet(int index, string n, string oldName = null)
    {
        var result = "Objects-" + index + ": ";
        if (n == null && oldName != null)
        {
            const string pattern = "Objects-\\d\\: ";
            var match = System.Text.RegularExpressions.Regex.Match(oldName, pattern);
            if (match.Length > 0)
                oldName = oldName.Replace(match.Value, result);
            return oldName;
        }
        return result + n;
    }

    /// <summary>
    /// With batching on, saves a static object's MeshFilter mesh into its PrefabLink so
    /// RevertOriginalMesh can put it back.
    /// </summary>
    private void StoreMesh(GameObject obj)
    {
        if (batchStatic && obj.isStatic)
        {
            var mesh = obj.GetComponentOnSelfOrInChilds<MeshFilter>();
            var link = obj.GetComponentOnSelfOrInChilds<PrefabLink>();
            link.mesh = mesh.mesh;
        }
    }

    private void RevertOriginalMesh(GameObject obj)
    {
        if (batchStatic && obj.isStatic)
        {
            var mesh = obj.GetComponentOnSelfOrInChilds<MeshFilter>();
            var link = obj.GetComponentOnSelfOrInChilds<PrefabLink>();
            mesh.mesh = link.mesh;
        }
    }

    /// <summary>
    /// An object with an ObjectExplosion is skipped together with its whole subtree.
    /// </summary>
    private void SetActiveRecursive(GameObject go, bool active)
    {
        if (go == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Object in SetActiveRecursive is null!");
            return;
        }

        if (go.GetComponent<ObjectExplosion>() != null)
            return;

        go.SetActive(active);
        foreach (Transform item in go.transform)
            SetActiveRecursive(item.gameObject, active);
    }

    /// <summary>
    /// Returns the last container entry with ".module" appended, or an empty string when the
    /// container has no modules.
    /// </summary>
    public string getLastModuleName()
    {
        if (container.modules.Count > 0)
        {
            var levelName = container.modules[container.modules.Count - 1];
            return levelName + ".module";
        }
       
        return string.Empty;
    }
}
