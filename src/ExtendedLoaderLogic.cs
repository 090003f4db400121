/*
 * On the very first run, loads firstSceneName and records that run in the protected prefs.
 * Otherwise it marks the tutorial passed if needed and loads sceneName.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ExtendedLoaderLogic : MonoBehaviour {
    public string sceneName = null;
    public string firstSceneName = null;

    private void Start() {
        bool firstTime = ObscuredPrefs.GetInt("LOADER_LOGIC_FIRST_TIME", 0) == 0;
        if (firstTime && firstSceneName != null) {
            UnityHelpers.Delayed.Call(0, delegate() {
                // The flag is saved before loading, so every later launch takes the sceneName
                // path.
                ObscuredPrefs.SetInt("LOADER_LOGIC_FIRST_TIME", 1);
                ObscuredPrefs.Save();
                Application.LoadLevel(firstSceneName);
                System.GC.Collect();
            }, null);
        }
        else if (sceneName != null) {
            if (!TutorialManager.instance.TutorialPassed()) {
                TutorialManager.instance.ForcePassTutorial();
            }
            Application.LoadLevel(sceneName);
            System.GC.Collect();
        }
    }
}
