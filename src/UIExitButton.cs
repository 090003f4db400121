/*
 * Hides the assigned parent object when this object's OnClick runs. With no parent set, the click
 * does nothing.
 */
using UnityEngine;

public class UIExitButton : MonoBehaviour {

    public GameObject parent = null;

	void Start () {
	
	}
	
	void Update () {
	
	}

    private void OnClick()
    {
        if (parent)
        {
            parent.SetActive(false);
        }
    }
}
