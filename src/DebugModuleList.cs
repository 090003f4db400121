/*
 * Debug panel that lists the module names from moduleContainer as checkboxes and remembers which
 * ones are ticked. Start builds one toggle per module in the grid, sorted with "init" and "start"
 * names moved to the front, and ticks the names saved earlier. Toggle changes edit debugModules,
 * which OnDisable saves as JSON in PlayerPrefs under "debugModuleList". The static GetList reads
 * that key back and reorders the names the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugModuleList : MonoBehaviour
{
    public UIGrid grid;

    public GameObject checkboxPrefab;

    public ModuleContainer moduleContainer;

    private List<string> debugModules = new List<string>();

    void Start()
    {
        List<string> loaded = GetList();
        // Sorts a copy, so the container's own list keeps its order.
        List<string> all = new List<string>(moduleContainer.modules);
		// Sorted, then names containing "init" are swapped to index 0 and "start" to index 1 (only
		// when there are at least two).
		all.Sort();
		// PUT Init and Start first !!! 
		for ( int i=0 ; i < all.Count; i++ )
		{	
			// For example, sorted ["a", "init", "start"]: at i=1 "init" swaps to index 0, giving
			// ["init", "a", "start"]; at i=2 "start" swaps to index 1, giving ["init", "start",
			// "a"].
			if( all[i].ToLower().Contains("init") )
			{
				string s=all[0];
				all[0]=all[i];
				all[i]=s;				
			}
			if( all.Count > 1 && all[i].ToLower().Contains("start") )
			{
				string s=all[1];
				all[1]=all[i];
				all[i]=s;				
			}		
		}
		
        int counter = 0;
        foreach(string moduleName in all)
        {
            // Each handler captures its own copy of the name.
            string _moduleName = moduleName;

            GameObject prefab = Instantiate(checkboxPrefab) as GameObject;
            // Four-digit zero padding (0 → chkbx_0000, 12 → chkbx_0012) makes the object names
            // sort in list order.
            prefab.name = "chkbx_" + counter.ToString("D4");
            counter++;
            prefab.transform.parent = grid.transform;
            prefab.transform.localScale = checkboxPrefab.transform.localScale;

			GameObject objLabel = prefab.FindGameObjectWithNameInChilds("label");
			objLabel.GetComponent<UILabel>().text = moduleName.ToLower();
			
			
			
            UIToggle toggle = prefab.GetComponent<UIToggle>();
            EventDelegate.Add(toggle.onChange, () =>
            {
                if (UIToggle.current.value)
                {
                    debugModules.Add(_moduleName);
                }
                else
                {
                    debugModules.Remove(_moduleName);
                }
            });
            // Saved names are matched case-sensitively against the module names.
            if (loaded != null && loaded.Contains(moduleName))
            {
                toggle.value = true;
            }
        }
        grid.Reposition();
    }

    void OnEnable()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector4 pos = panel.clipRange;
            // Each time the panel is enabled, its clip position is reset to (0, -50) and the clip
            // size is kept.
            pos.x = 0;
            pos.y = -50;
            panel.clipRange = pos;
        }
    }

    void OnDisable()
    {
        // Writes the ticked names as a JSON array and flushes PlayerPrefs to disk.
        string serialized = TPMiniJSON.Json.Serialize(debugModules);
        PlayerPrefs.SetString("debugModuleList", serialized);
        PlayerPrefs.Save();
    }

    public static List<string> GetList()
    {
        List<string> debugModules = null;
        // Returns null when nothing has been saved or the saved list is empty. Otherwise it
        // returns the saved names with any init and start names moved first, logging each one.
        if (PlayerPrefs.HasKey("debugModuleList"))
        {

            string serialized = PlayerPrefs.GetString("debugModuleList");
            List<object> list = TPMiniJSON.Json.Deserialize(serialized) as List<object>;
            if (list.Count > 0)
            {
                debugModules = new List<string>(list.Count);
            }
            foreach(object item in list)
            {
                debugModules.Add((string)item);
            }
	        if ( debugModules != null )
	        {
				for ( int i=0 ; i < debugModules.Count; i++ )
				{	
	    			if( debugModules[i].ToLower().Contains("init") )
					{
						string s=debugModules[0];
						debugModules[0]=debugModules[i];
						debugModules[i]=s;				
					}
		   			if( debugModules.Count > 1 && debugModules[i].ToLower().Contains("start") )
					{
						string s=debugModules[1];
						debugModules[1]=debugModules[i];
						debugModules[i]=s;				
					}		
				}
	            for ( int i=0 ; i < debugModules.Count; i++ )
	            {
	                DDebug.Log("debugModuleList: " + i + "/" + debugModules.Count + ": " + debugModules[i]);
	            }
	        }
        }
        return debugModules;
    }
}
