/*
 * Shows a best-score number in a label, refreshing on enable, on Start and whenever the
 * scoresLoaded or scoresDidntLoaded events fire. The handlers are unregistered on disable. The
 * label only changes while ScoreManager.Instance exists.
 */
using UnityEngine;

public class BestScoreListener : MonoBehaviour {

	public UIText label;


    void OnEnable() {
        EvtBase<EvtDelegate>.Register("scoresLoaded", UpdateScore);
		EvtBase<EvtDelegate>.Register("scoresDidntLoaded", UpdateScore);
		UpdateScore();
    }

    void Start() {
        UpdateScore();
    }

    void OnDisable() {
        EvtBase<EvtDelegate>.Unregister("scoresLoaded", UpdateScore);
		EvtBase<EvtDelegate>.Unregister("scoresDidntLoaded", UpdateScore);
	}

	void UpdateScore() {
        ScoreManager sm = ScoreManager.Instance;
		if (sm != null) {
            // bannerWordsScore is fixed at zero, so the shown value is the larger of zero and the
            // completed task count.
            int bannerWordsScore = 0;
            int cmpTasksCount = Global.Instance.levelManager.getTotalCmpTaskCount();
            int bestScore = Mathf.Max(bannerWordsScore, cmpTasksCount);
            label.text = bestScore.ToString();
		}
	}
}
