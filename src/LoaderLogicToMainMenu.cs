/*
 * Chooses what to load from the stage result stored on Global. Failed retry reloads the current
 * level, success next moves to the following level, and every other result loads sceneName as a
 * plain loader would. Stage loads wait one second, reset ScoreManager if present, register the
 * level through onEnterLevel and then load ShipEndlessLoading.
 */
using System.Collections;
using UnityEngine;

public class LoaderLogicToMainMenu : MonoBehaviour {
	public bool IsWaiting = false;
	public string sceneName;
	
	// Use this for initialization
	void Start () {
		PlayerPrefs.Save();
        
		switch(Global.Instance.selectResultInStage)
		{
		case Global.SelectInStageResult.SelectInStageResult_Failed_Menu:
			_loadNormal();
			break;
		case Global.SelectInStageResult.SelectInStageResult_Failed_Retry:
			int levelIDForFailed = Global.Instance.levelManager.getCurrentLevel();
			StartCoroutine(IEWaitingLoadStageLevel(levelIDForFailed));
			break;
		case Global.SelectInStageResult.SelectInStageResult_Success_Menu:
			_loadNormal();
			break;
		case Global.SelectInStageResult.SelectInStageResult_Success_Next:
			int currentLevelID = Global.Instance.levelManager.getCurrentLevel();
			// When the current level already equals the maximum count, nothing is loaded. For
			// example, with a maximum of 20, level 19 leads to 20, but level 20 leads nowhere.
			if(currentLevelID < Global.Instance.levelManager.getMaxLevelCount())
			{
				StartCoroutine(IEWaitingLoadStageLevel(currentLevelID + 1));
			}
			break;
		default:
			_loadNormal();
			break;
		}
	}
	
	void _loadNormal()
	{
		// A null sceneName leaves the scene unchanged.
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
	
	IEnumerator IEWaitingLoadStageLevel (int levelID) {

		if(UI_SomeTips.Instance)
		{
			UI_SomeTips.Instance.SomeTipsRefresh();
		}
		
		yield return new WaitForSeconds(1f);
		if (ScoreManager.Instance != null) 
		{
			ScoreManager.Instance.Reset(false);
		}
		
		Global.Instance.onEnterLevel(levelID);
        Application.LoadLevel("ShipEndlessLoading");
        System.GC.Collect();
		
	}
}
