/*
 * Main play button that uses its normal component once the game has been played, and before that
 * routes clicks to Play through a UIButtonMessageParam. Play records the first play in
 * ObscuredPrefs and resets the selected location, checkpoint and score. It then loads sceneName.
 */
using UnityEngine;
using UnityHelpers;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using ExtensionMethods;

public class ButtonMainPlay : MonoBehaviour {

    public MonoBehaviour originalComponent;

    public string sceneName = string.Empty;

    void OnEnable() {
		      // The playedFirstTime flag is read on each enable, so after Play the swap takes
		      // effect the next time the button is enabled.
		      if (IsPlayed ()) {
           originalComponent.enabled = true;
				   if(gameObject.GetComponent<UIButtonMessageParam>() != null)
              (gameObject.GetComponent<UIButtonMessageParam>() as UIButtonMessageParam).enabled = false;
			    } 
      else {
          originalComponent.enabled = false;
          UIButtonMessageParam button = gameObject.SafeComponent<UIButtonMessageParam>();
          button.enabled = true;
          // The message targets this object and component with the function name "Play".
          button.target = gameObject;
          button.componentName = GetType().Name;
          button.functionName = "Play";
      }
    }

    public void Play() {

        SetPlayed();

        UserPreferences.SelectedLocation = 0;
        UserPreferences.SelectedCheckpoint = 0;

        if (ScoreManager.Instance != null) {
            ScoreManager.Instance.Reset(false);
        }

		Application.LoadLevel(sceneName);
        // Requests a garbage collection right after the load call.
        GC.Collect();
    }

    void SetPlayed(){
      ObscuredPrefs.SetInt("playedFirstTime",1);
      ObscuredPrefs.Save();
    }
             
    bool IsPlayed(){
      return ObscuredPrefs.GetInt("playedFirstTime") > 0;
    }
}
