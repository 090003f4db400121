/*
 * Loading-screen driver: it saves ObscuredPrefs, refreshes the tip display, then loads sceneName
 * asynchronously with activation held back. Meanwhile it pushes progress to each active
 * RotateProcessBar in ProcessBarGroup. Once progress reaches 0.9 the bar is crept up to full, and
 * only then is the scene allowed to activate. After three seconds the bar shows no less than 0.9
 * while the load continues.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class AsyncLoader : MonoBehaviour {

	
	public string sceneName;
	
	   public List<GameObject> ProcessBarGroup = new List<GameObject>();
	
	
	public UIProgressBar processBar;
	public UILabel debugTxt;
	
	
	private float barPercent = 0f;

    void Start() {
        ObscuredPrefs.Save();

        if(UI_SomeTips.Instance) {
            UI_SomeTips.Instance.SomeTipsRefresh();
        }

        if(this.sceneName != null) {
		    StartCoroutine(LoadingCoroutine(this.sceneName));
        }
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnDestroy() {
        
    }

    /// <summary>
    /// Maps load progress to bar fraction one to one; every progress-based bar update passes
    /// through here.
    /// </summary>
    float _getBarPercent(float loadPercent) {
        return loadPercent;
    }
	
	/// <summary>
	/// Clamps to 0..1, stores the result in barPercent and forwards it to bars active in the
	/// hierarchy; null or inactive entries are skipped.
	/// </summary>
	void setProcessPercent(float percent) {
        if(percent > 1f) {
            percent = 1.0f;
        }

        if(percent < 0f) {
            percent = 0f;
        }

		barPercent = percent;
		
		if(debugTxt != null) {
        }
		
		if(processBar != null) {
		}
		
		foreach(GameObject bar in ProcessBarGroup)
        {
            if (bar != null && bar.gameObject.activeInHierarchy == true)
            {
                RotateProcessBar rotateBar = bar.GetComponent<RotateProcessBar>();
                if(rotateBar)
                    rotateBar.setPercent(barPercent);
            }
        }
	}
	
	IEnumerator LoadingCoroutine(string strSceneName) {
		
		// show image until load begin
		yield return new WaitForEndOfFrame();

		AsyncOperation operation = Application.LoadLevelAsync(strSceneName);
		// With activation held, progress stops at 0.9 and isDone stays false, so the loop below
		// exits through the progress check.
		operation.allowSceneActivation = false;
        float enterTime = Time.realtimeSinceStartup;

        while (!operation.isDone) {

            float currentTime = Time.realtimeSinceStartup - enterTime;

            // After three seconds of real time the bar jumps to at least 0.9; e.g. progress 0.4 at
            // 3.2 s shows 0.9, while before 3 s it shows 0.4.
            if (currentTime >= 3.0f)
            {
                float currentBarPercent = _getBarPercent(operation.progress);

                if (currentBarPercent < 0.9f)
                {
                    setProcessPercent(0.9f);
                
                }
                else
                {
                    setProcessPercent(currentBarPercent);
                
                }
            }
            else
            {
                float currentBarPercent = _getBarPercent(operation.progress);

                setProcessPercent(currentBarPercent);
            }

            if (operation.progress >= 0.9f)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        // Each frame adds a tenth of fixedDeltaTime; with fixedDeltaTime 0.02 that is 0.002 per
        // frame, so filling from 0.9 to 1.0 takes about 50 frames, and clamping in
        // setProcessPercent ends the loop at 1.
        if (barPercent < 0.99f)
        {
            while (barPercent < 1.0f)
            {
                barPercent += 0.1f * Time.fixedDeltaTime;
                setProcessPercent(barPercent);
                yield return new WaitForEndOfFrame();
            }
                
        }

        // Releasing activation lets the pending load switch scenes.
        operation.allowSceneActivation = true;
	}
}
