/*
 * Holds animation clips in a ScriptableObject, each tagged with an ordered list of state strings
 * and a random flag, and finds clips by matching a requested list of strings against those tags.
 * Three serialized lists run in parallel, so index i in each describes one entry, and every method
 * that adds, removes or reorders entries touches all three together. InitRuntime, run once, keeps
 * one clip at random from each group of random-flagged entries with matching tags. GetState
 * returns one clip with ties broken at random, while GetStates returns every matching clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class AnimationStateSet : ScriptableObject
{
    /// <summary>
    /// Marks an empty slot in a tag list; the lookups pad short tag lists with it, and GetState
    /// treats a stored Default as matching any requested string.
    /// </summary>
    public const string Default = " ";
    /// <summary>
    /// _complexStates, _states and _randoms must stay the same length and order; RepairRandomsCount
    /// pads _randoms with false when it is shorter.
    /// </summary>
    [SerializeField] private List<AnimationClip> _complexStates = new List<AnimationClip>();
    [SerializeField] private List<StringArray> _states = new List<StringArray>();
    [SerializeField] private List<bool> _randoms = new List<bool>();
    /// <summary>
    /// Not serialized, so it is false after every load and on each fresh instance, clones included,
    /// which therefore prune once on their own.
    /// </summary>
    [NonSerialized] bool inited = false;

    /// <summary>
    /// Copies the three lists into a new instance, so adding, removing or reordering entries on the
    /// clone leaves this set's lists unchanged.
    /// </summary>
    public AnimationStateSet Clone()
    {
        AnimationStateSet neo = ScriptableObject.CreateInstance<AnimationStateSet>();
        neo._complexStates = new List<AnimationClip>(_complexStates);
        neo._states = new List<StringArray>(_states);
        neo._randoms = new List<bool>(_randoms);
        return neo;
    }

    public void Destroy()
    {
        Destroy(this);
    }

    /// <summary>
    /// Runs once per instance: groups random-flagged entries whose tag lists CompareTo reports
    /// equal, keeps one member of each group, and removes the rest from all three lists. Entries
    /// without the random flag are never removed.
    /// </summary>
    public void InitRuntime()
    {
        if (inited)
            return;

        RepairRandomsCount();

        List<int> indexes = new List<int>();
        List<int> selected = new List<int>();
        for (int i = 0; i < _states.Count; i++)
        {
            int a = i;
            if (_randoms[a] && !selected.Contains(a))
            {
                List<int> diff = new List<int>();
                diff.Add(a);
                selected.Add(a);
                for (int b = i + 1; b < _states.Count; b++)
                {
                    int ai = a;
                    int bi = b;
                    if (_randoms[ai] == _randoms[bi] && _states[ai].CompareTo(_states[bi]))
                    {
                        diff.Add(bi);
                        selected.Add(bi);
                    }
                }
                if (diff.Count > 1)
                {
                    // For a group of three, Random.Range(0, 3) picks the survivor, say position 1,
                    // and positions 0 and 2 go to the removal list; a group of one is left alone.
                    int randomIndex = UnityEngine.Random.Range(0, diff.Count);
                    for (int z = 0; z < diff.Count; z++)
                    {
                        if (z != randomIndex)
                        {
                            indexes.Add(diff[z]);
                        }
                    }
                }
            }
        }
        // Removal runs from the end so earlier indexes stay valid, so the indexes are sorted into
        // ascending order first.
        indexes.Sort();
        for (int i = (indexes.Count - 1); i >= 0; i--)
        {
            int index = indexes[i];
            _complexStates.RemoveAt(index);
            _states.RemoveAt(index);
            _randoms.RemoveAt(index);
        }

        inited = true;
    }

    public void AddState(AnimationClip state, params string[] subStates)
    {
        AddState(state, new List<string>(subStates), -1);
    }

    /// <summary>
    /// Appends a new entry with the random flag off, or inserts it at atIndex in all three lists; a
    /// clip already present is refused with a warning, and a null clip or tag list logs an error
    /// and adds nothing.
    /// </summary>
    public void AddState(AnimationClip state, List<string> subStates, int atIndex = -1)
    {
        if (state == null || subStates == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("state or subStates is null");
            return;
        }

        int index = _complexStates.IndexOf(state);
        if (index == -1)
        {
            if (atIndex == -1)
            {
                _complexStates.Add(state);
                _states.Add(new StringArray(subStates));
                _randoms.Add(false);
            }
            else
            {
                _complexStates.Insert(atIndex, state);
                _states.Insert(atIndex, new StringArray(subStates));
                _randoms.Insert(atIndex, false);
            }
        }
        else
        {
            DDebug.LogWarning("State is already added: " + state);
        }
    }

    public void RemoveState(AnimationClip state)
    {
        // Removes the first entry with this clip from all three lists; an unknown clip only logs a
        // warning.
        int index = _complexStates.IndexOf(state);
        if (index >= 0)
        {
            _complexStates.RemoveAt(index);
            _states.RemoveAt(index);
            _randoms.RemoveAt(index);
        }
        else
        {
            DDebug.LogWarning("State does not exist: " + state);
        }
    }

    public AnimationClip GetState(params string[] order)
    {
        return GetState(new List<string>(order), false);
    }

    public AnimationClip GetState(string[] order, bool strictMatch = false)
    {
        return GetState(new List<string>(order), strictMatch);
    }

    /// <summary>
    /// Scores every entry against order position by position. A stored Default or an equal string
    /// passes, while any other string fails the entry and zeroes both its scores, so localMatch
    /// ends at order.Count or 0 and localMatchedCount counts exact equalities. With order Stand,
    /// Rifle: stored Stand, Default scores 2 and 1; stored Stand, Rifle scores 2 and 2.
    /// </summary>
    public AnimationClip GetState(List<string> order, bool strictMatch = false)
    {
        int complexity = order.Count;
        int matchedLength = 0;
        List<int> matchedIndex = new List<int>();
        int matchedCount = 0;
        List<int> matchedIndexLoose = new List<int>();
        for (int i = 0; i < _states.Count; i++)
        {
            List<string> observer = _states[i].array;
            int localMatch = 0;
            int localMatchedCount = 0;
            for (int j = 0, jmax = order.Count; j < jmax; j++)
            {
                string ss = order[j];
                // Pads the stored list itself with Default, so a lookup grows the saved tag lists
                // up to the requested length.
                while (observer.Count <= j)
                    observer.Add(Default); // hack: could not figure out proper way to add empty spots to List
                if (observer[j].Equals(Default) || ss.Equals(observer[j]))
                {
                    localMatch++;
                }
                else
                {
                    localMatch = 0;
                    localMatchedCount = 0;
                    break;
                }
                if (ss.Equals(observer[j])) localMatchedCount++;
            }
            // Entries tying the best score join the candidate list and a higher score restarts it;
            // when nothing matches, every entry ties at 0.
            if (localMatch > matchedLength)
            {
                matchedLength = localMatch;
                matchedIndex.Clear();
                matchedIndex.Add(i);
            }
            else if (localMatch == matchedLength)
            {
                matchedIndex.Add(i);
            }
            if (localMatchedCount > matchedCount)
            {
                matchedCount = localMatchedCount;
                matchedIndexLoose.Clear();
                matchedIndexLoose.Add(i);
            }
            else if (localMatchedCount == matchedCount)
            {
                matchedIndexLoose.Add(i);
            }
        }
        int foundRand = matchedIndex.Count > 0 ? matchedIndex[UnityEngine.Random.Range(0, matchedIndex.Count)] : -1;
        int foundRandLoose = matchedIndexLoose.Count > 0 ? matchedIndexLoose[UnityEngine.Random.Range(0, matchedIndexLoose.Count)] : -1;
        // Strict mode needs every requested string matched exactly, or else every position passed
        // through wildcards, and otherwise returns null. Non-strict mode prefers the best exact
        // count, then any wildcard match. In the example above both modes return the Stand, Rifle
        // clip.
        if (strictMatch)
        {
            if (complexity == matchedCount)
                return _complexStates[foundRandLoose]; // Loose list has more options, so user can combine them
            else if (complexity == matchedLength)
                return _complexStates[foundRand];
            else
                return null;
        }
        else
        {
            if (matchedCount > 0)
                return _complexStates[foundRandLoose];
            else if (matchedLength > 0)
                return _complexStates[foundRand];
            else
                return null;
        }
    }

    public List<AnimationClip> GetStates(string[] order, bool strictMatch = false)
    {
        return GetStates(new List<string>(order), strictMatch);
    }

    public delegate void SetRandom(bool random);

    public class StateData
    {
        public AnimationClip clip;
        public List<string> list;
        public bool random;
        public SetRandom setRandom;
        public StateData(AnimationClip c, List<string> l, bool r, SetRandom sr)
        {
            clip = c;
            list = l;
            random = r;
            setRandom = sr;
        }
    }

    /// <summary>
    /// Returns every non-null clip whose tag list fits order, in stored order. Strict mode needs an
    /// exact string at each requested position; otherwise a requested Default is the wildcard, the
    /// reverse of GetState, where the stored Default is. Stored lists are padded here too.
    /// </summary>
    public List<AnimationClip> GetStates(List<string> order, bool strictMatch = false)
    {
        List<AnimationClip> states = new List<AnimationClip>();
        for (int i = 0, imax = _states.Count; i < imax; i++)
        {
            List<string> observer = _states[i].array;
            while (observer.Count < order.Count)
                observer.Add(Default); // hack: could not figure out proper way to add empty spots to List
            bool matched = true;
            for (int j = 0, jmax = order.Count; j < jmax; j++)
            {
                string requested = order[j];
                string compare = observer[j];
                if (strictMatch)
                {
                    if (!requested.Equals(compare))
                    {
                        matched = false;
                        break;
                    }
                }
                else
                {
                    if (!requested.Equals(compare) && !requested.Equals(Default))
                    {
                        matched = false;
                        break;
                    }
                }
            }
            if (matched)
            {
                AnimationClip state = _complexStates[i];
                if (state)
                    states.Add(state);
            }
        }
        return states;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, or null for an unknown clip.
    /// </summary>
    public List<string> GetSetForAnim(AnimationClip state)
    {
        int index = _complexStates.IndexOf(state);
        if (index != -1)
        {
            return _states[index].array;
        }
        return null;
    }

    /// <summary>
    /// Pads every tag list to one more than the longest, so lengths 2 and 3 both become 4, leaving
    /// at least one Default slot at the end of each.
    /// </summary>
    public void Expand()
    {
        int maxlen = 0;
        foreach (StringArray stringArray in _states)
        {
            maxlen = Mathf.Max(maxlen, stringArray.array.Count);
        }
        maxlen++;
        foreach (StringArray stringArray in _states)
        {
            int count = maxlen - stringArray.array.Count;
            for (int j = 0; j < count; j++)
            {
                stringArray.array.Add(Default);
            }
        }
    }

    /// <summary>
    /// Pads _randoms with false until it is as long as _complexStates, so _randoms[i] is valid for
    /// every clip index.
    /// </summary>
    void RepairRandomsCount()
    {
        while (_complexStates.Count > _randoms.Count)
        {
            _randoms.Add(false);
        }
    }

    /// <summary>
    /// Each setRandom delegate writes the random flag of its own entry through a per-iteration copy
    /// of the index.
    /// </summary>
    public IEnumerable<StateData> AllStates()
    {
        RepairRandomsCount();
        for (int i = 0; i < _complexStates.Count; ++i)
        {
            int index = i;
            yield return new StateData(
                _complexStates[i],
                _states[i].array,
                _randoms[i],
                delegate (bool random) { _randoms[index] = random; });
        }
    }

    /// <summary>
    /// Orders entries by clip name. Array.Sort reorders a key array and an item array together, so
    /// one copy of the clips carries the tag lists and a second carries the random flags, both with
    /// the same comparer.
    /// </summary>
    public void Sort()
    {
        var statesArray = _complexStates.ToArray();
        var statesArrayForRandomKeys = _complexStates.ToArray(); // best workaround so far, because random keys order repetedly changed
        var valuesArray = _states.ToArray();
        var valuesArrayRandom = _randoms.ToArray();
        System.Array.Sort(statesArray, valuesArray, new AnimationClipComparer());
        System.Array.Sort(statesArrayForRandomKeys, valuesArrayRandom, new AnimationClipComparer());
        _complexStates = new List<AnimationClip>(statesArray);
        _states = new List<StringArray>(valuesArray);
        _randoms = new List<bool>(valuesArrayRandom);
    }

    /// <summary>
    /// Keeps each clip whose tag list contains any given weapon string; every other clip is nulled
    /// in the list and unloaded with Resources.UnloadAsset, while the entries stay so the three
    /// lists keep their lengths.
    /// </summary>
    public void UnloadAnimationsExcept(string[] weapons)
    {
        List<AnimationClip> safeList = new List<AnimationClip>();
        foreach (string weapon in weapons)
        {
            for (int i = 0; i < _states.Count; i++)
            {
                if (_states[i].array.Contains(weapon))
                {
                    safeList.Add(_complexStates[i]);
                }
            }
        }
        for (int i = 0; i < _complexStates.Count; i++)
        {
            var origin = _complexStates[i];
            if (!safeList.Contains(origin))
            {
                _complexStates[i] = null;
                Resources.UnloadAsset(origin);
            }
        }
    }

    public class AnimationClipComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            CaseInsensitiveComparer comparer = new CaseInsensitiveComparer(System.Globalization.CultureInfo.CurrentCulture);
            return comparer.Compare(((AnimationClip)x).name, ((AnimationClip)y).name);
        }
    }

    /// <summary>
    /// Reads every public field of each AnimState nested type through reflection; each must be a
    /// string constant, or type initialization fails.
    /// </summary>
    public static string[] Direction = Array.ConvertAll(typeof(AnimState.Direction).GetFields(), field => (string)field.GetRawConstantValue());
    public static string[] Moving = Array.ConvertAll(typeof(AnimState.Moving).GetFields(), field => (string)field.GetRawConstantValue());
    public static string[] Posture = Array.ConvertAll(typeof(AnimState.Posture).GetFields(), field => (string)field.GetRawConstantValue());
    public static string[] Action = Array.ConvertAll(typeof(AnimState.Action).GetFields(), field => (string)field.GetRawConstantValue());
    public static string[] Weapon = Array.ConvertAll(typeof(AnimState.Weapon).GetFields(), field => (string)field.GetRawConstantValue());
    public static string[] Kind = Array.ConvertAll(typeof(AnimState.Kind).GetFields(), field => (string)field.GetRawConstantValue());
}
