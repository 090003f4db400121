/*
 * ScriptableObject asset holding an editable list of text strings.
 */
using UnityEngine;

[System.Serializable]
public class RandomBossTexts : ScriptableObject
{
    public string[] texts;
}
