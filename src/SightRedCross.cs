using UnityEngine;
using System.Collections.Generic;

public class SightRedCross : MonoBehaviour {
	public List<UISightCrossItem> corssItemGroup = new List<UISightCrossItem>();
	// Use this for initialization
	void Start () {
		// Unity's bool check skips unset or destroyed items.
		foreach(UISightCrossItem item in corssItemGroup) {
			if(item) {
				item.reset();
			}
		}
	}
	
	/// <summary>
	/// Forwards to every live cross item.
	/// </summary>
	public void add() {
		foreach(UISightCrossItem item in corssItemGroup) {
			if(item) {
				item.add();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
