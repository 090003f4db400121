/*
 * Asset that holds pairs of UIFont references, each a font with its fontMini counterpart.
 */
using UnityEngine;
[System.Serializable]
public class FontPair : ScriptableObject
{
    [System.Serializable]
    public class Pair
    {
        public UIFont font;
        public UIFont fontMini;
    }

    [SerializeField]
    public Pair[] pairs;

}
