/*
 * Flips the visibility of content on each Toggle call, and calls Toggle once at Start when
 * toggledOnStart is set. Showing always activates the content. Hiding calls AlphaIntro.Hide if
 * content has that component, and deactivates the content otherwise.
 */
using UnityEngine;

public class Decoration : MonoBehaviour {
	public GameObject content;
	public bool toggledOnStart = false;
	bool toggled;

	// Use this for initialization
	public void Start () {		
		if(toggledOnStart)
			Toggle();
	}
	
	public void Toggle()
	{
		toggled = !toggled;
		if(toggled==false)
		{
			if (content.GetComponent<AlphaIntro>())
				content.GetComponent<AlphaIntro>().Hide(); 
			else
				content.SetActive(toggled);
		}
		else
		{
			content.SetActive(toggled);
		}
	}
}
