/*
 * Wraps a string list so it can be serialized; CompareTo returns true only for equal counts and
 * element-wise equal strings, so ["a"] against ["a","b"] gives false.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class StringArray {
    public List<string> array;

	public StringArray( List<string> newArray ) {
		array = newArray;
	}
	
	public bool CompareTo( StringArray other ) {
        if (array.Count == other.array.Count)
        {
		    for(int i = 0; i < array.Count; i++) {
			    if(!array[i].Equals(other.array[i])) return false;
		    }
		    return true;
        }
        return false;
	}
}
