/*
 * Holds a list of module name strings. The modules property creates that list on first access if
 * serialization left it null, so callers never get null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ModuleContainer : ScriptableObject
{
    [SerializeField] public List<string> _modules;

    public List<string> modules
    {
        get
        {
            if (_modules == null)
            {
                _modules = new List<string>();
            }

            return _modules;
        }
    }
}
