/*
 * Main menu controller. On wake it turns test mode off, refreshes the time stamp, sends start
 * requests and subscribes to the "OnSelectLevel" event until destroyed. It keeps a list of opened
 * panels as a back stack, loads scenes after resetting the score keeper, resets saved data and
 * currencies, and routes exit through the platform callback.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using UnityHelpers;





public class MainMenuLogic : MonoBehaviour {

    /// <summary>
    /// Back stack of opened panels; the last entry is the current one.
    /// </summary>
    private List<GameObject> panels = new List<GameObject>();

    public bool afterBack = false;

    GameObject exitPanel;

    // Use this for initialization
    void Awake() {
        UserPreferences.TestMode = false;
        MonoSingleton<GetTimeStamp>.instance.Refresh();
        NetLogic.Instance.SendStartRequests();

        EvtBase<EvtDelegate<int>>.Register("OnSelectLevel", this.onSelectLevel);
    }

    void OnStart() { }

    void OnDestroy() {
        EvtBase<EvtDelegate<int>>.Unregister("OnSelectLevel", this.onSelectLevel);
    }

    public void SetCurrentPanel(GameObject panel) {
        if (panel) {
            panels.Add(panel);
        }
    }

    public void OnBackToMainMenu(GameObject obj) {
        afterBack = true;
    }

    /// <summary>
    /// Hides the top panel but leaves it in the list; the return value is null in every case.
    /// </summary>
    public GameObject DeactivateCurrentPanel() {
        GameObject currentPanel = panels.Count > 0 ? panels[panels.Count - 1] : null;
        if (currentPanel) {
            currentPanel.SetActive(false);
        }
        return null;
    }

    public GameObject PopPreviousPanel() {
        GameObject currentPanel = panels.Count > 0 ? panels[panels.Count - 1] : null;
        // Needs at least two entries, otherwise nothing changes. Both the current and previous
        // entries are removed, so the returned panel is no longer in the list.
        GameObject previousPanel = panels.Count > 1 ? panels[panels.Count - 2] : null;
        if (previousPanel) {
            if (currentPanel) {
                currentPanel.SetActive(false);
            }
            panels.RemoveAt(panels.Count - 1);
            panels.RemoveAt(panels.Count - 1);
            return previousPanel;
        }
        return null;
    }

    /// <summary>
    /// Drops the top panel from the list and hides it.
    /// </summary>
    public GameObject ForgetCurrentPanel() {
        GameObject currentPanel = panels.Count > 0 ? panels[panels.Count - 1] : null;
        if (currentPanel) {
            panels.RemoveAt(panels.Count - 1);
            currentPanel.SetActive(false);
        }
        return null;
    }

    public void ResetAll() {
        // Wipes all PlayerPrefs and restores default currencies; the quit follows 0.3s later.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        UserPreferences.SoftCurrency = UserPreferences.defaultSoftCurrency;
        UserPreferences.HardCurrency = UserPreferences.defaultHardCurrency;

        Delayed.Call(0.3f, delegate {
            Application.Quit();
        });
    }

    public void ResetAllWithoutExit() {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        UserPreferences.SoftCurrency = UserPreferences.defaultSoftCurrency;
        UserPreferences.HardCurrency = UserPreferences.defaultHardCurrency;

    }

    public void AddMoney() {
        UserPreferences.SoftCurrency += 200000;
        UserPreferences.HardCurrency += 1000;
    }

    public void LoadLevel(string levelName) {
        DDebug.Log("Started loading level " + levelName);
        if (ScoreManager.Instance != null) {
            ScoreManager.Instance.Reset(false);
        }
        Application.LoadLevel(levelName);
        GC.Collect();
    }

    /// <summary>
    /// Handler for the "OnSelectLevel" event registered in Awake; passes the id on and loads the
    /// "ShipEndlessLoading" scene.
    /// </summary>
    public void onSelectLevel(int levelID) {
        if (ScoreManager.Instance != null) {
            ScoreManager.Instance.Reset(false);
        }
        Global.Instance.onEnterLevel(levelID);
        Application.LoadLevel("ShipEndlessLoading");
        GC.Collect();
    }

    public void ExitGame(GameObject exitPanel) {
        this.exitPanel = exitPanel;
        // The platform answers through OnExitCallBack, which shows the panel stored here when it
        // asks for the exit UI.
        Platform.Instance.CallExitGame(this.OnExitCallBack);
    }

    public void OnExitCallBack(string param) {
        // "show_exit_ui" shows the stored panel, "exitgame" quits, and any other answer is
        // ignored.
        switch (param) {
            case "show_exit_ui":
                exitPanel.SetActive(true);
                break;
            case "exitgame":
                Application.Quit();
                break;
            default:
                break;
        }
    }

    public void CancelExit(GameObject exitPanel) {
        exitPanel.SetActive(false);
    }

    public void RealExitGame() {
        Application.Quit();
    }
}
