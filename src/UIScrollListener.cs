/*
 * Scrolls the scroll view on this object by moveData when SwipeAdd runs and by the negative amount
 * when SwipeDel runs, but only while this component is active.
 */
using UnityEngine;

public class UIScrollListener : MonoBehaviour {

    private UIScrollView scrollView;
    public float moveData = 1;

	// Use this for initialization
	void Start () {
        scrollView = gameObject.GetComponent<UIScrollView>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void SwipeAdd()
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Scroll(moveData);
        }
    }

    void SwipeDel()
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Scroll(-moveData);
        }
    }
}
