/*
 * Saves PlayerPrefs, then loads sceneName either at once or after refreshing the tips display and
 * waiting one second. A garbage collection is forced after each load call, and a null sceneName
 * loads nothing.
 */
using System.Collections;
using UnityEngine;

public class LoaderLogic : MonoBehaviour {
	public bool IsWaiting = false;
	public string sceneName;
	
	// Use this for initialization
	void Start () {
		PlayerPrefs.Save();
        
		if (sceneName != null)
		{
			if(IsWaiting)
			{
				StartCoroutine(IEWaitingLoadLevel());
			}
			else
			{
				Application.LoadLevel(sceneName);
	            System.GC.Collect();
			}
		}
	}
	
	IEnumerator IEWaitingLoadLevel () {

		if(UI_SomeTips.Instance)
		{
			UI_SomeTips.Instance.SomeTipsRefresh();
		}
		
		yield return new WaitForSeconds(1f);

		Application.LoadLevel(sceneName);
        System.GC.Collect();
		
	}
}
