/*
 * Builds a random name by joining a random "tag" entry and a random "title" entry, tag first, from
 * the "random_name" CSV table that Start loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomNameMgr : MonoBehaviour
{
    protected CSVInfo _nameTable = new CSVInfo();

    List<string> _titleList;
    List<string> _tagList;

	void Start ()
    {
        _nameTable.Init("random_name");

        _titleList = _nameTable.getStringGroup("title");
        _tagList = _nameTable.getStringGroup("tag"); ;
	}

    public string getRandomName()
    {
        string title = string.Empty;
        string tag = string.Empty;

        int index = Random.Range(0, _titleList.Count);
        // Random.Range with int arguments excludes the maximum and returns 0 for an empty list, so
        // this check fails and that part stays empty.
        if (index < _titleList.Count)
        {
            title = _titleList[index];
        }

        index = Random.Range(0, _tagList.Count);
        if (index < _tagList.Count)
        {
            tag = _tagList[index];
        }

        return tag + title;
    }

	void Update ()
    {
        string str = getRandomName();
        Debug.Log(str);
	}
}
