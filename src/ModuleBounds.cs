/*
 * Provides a lazily fetched BoxCollider and adds a 20×10×20 trigger, centered 5 units up, when
 * none exists. The component removes its own GameObject in its first Update, so it lasts only
 * until its first frame runs.
 */
using UnityEngine;

public class ModuleBounds : MonoBehaviour {

    private BoxCollider _boxCollider;
    public BoxCollider boxCollider
    {
        get
        {
            if (_boxCollider == null)
            {
                _boxCollider = gameObject.GetComponent<BoxCollider>();
            }

            if (_boxCollider == null)
            {
                _boxCollider = gameObject.AddComponent<BoxCollider>();
                _boxCollider.center = new Vector3(0, 5, 0);
                _boxCollider.size = new Vector3(20, 10, 20);
                _boxCollider.isTrigger = true;
            }

            return _boxCollider;
        }
    }
	void Update () 
    {
        Destroy(gameObject);
	}
}
