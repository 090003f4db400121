/*
 * Serializable pair of a string key and a GameObject prefab, editable in Unity.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EverdayAchieveData
{
    public string ItemKey; // 用key索引得到对应的物品prefab
    public GameObject Prefab;
}
