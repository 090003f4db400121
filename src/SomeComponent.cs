/*
 * Items creates the list when it is null, so it never returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SomeComponent : MonoBehaviour
{
    [SerializeField]
    public List<GameObject> _items;

    public List<GameObject> Items
    {
        get { return (_items ?? (_items = new List<GameObject>())); }
    }
}
