/*
 * Shows iconOn or iconOff according to isOn. Setting On refreshes the icons, but writing isOn
 * directly needs a call to UpdateIcon. Start removes the component if either icon is missing.
 */
using UnityEngine;

public class Toggle : MonoBehaviour 
{
	public GameObject iconOn;
	public GameObject iconOff;

	public bool isOn = false;

	public bool On
	{
		get 		 { return isOn; }
		set			 { isOn = value; UpdateIcon(); }
	}

	void Start () 
	{
		if(iconOn == null || iconOff == null)
		{
			Destroy(this);
		}
		else
			UpdateIcon ();
	}
	
	public void UpdateIcon()
	{
		if(isOn)
		{
			iconOn.SetActive(true);
			iconOff.SetActive(false);
		}
		else
		{
			iconOn.SetActive(false);
			iconOff.SetActive(true);
		}
	}
}
