using UnityEngine;

/// <summary>
/// The tips line of the loading screens: shows a fun fact each time a loader refreshes it.
/// </summary>
public class UI_SomeTips : MonoBehaviour {

	public static UI_SomeTips Instance;

	public UILabel tipsLabel;

	void Awake () {
		Instance = this;
	}

	void OnDestroy () {
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void SomeTipsRefresh () {
		if (tipsLabel != null)
		{
			tipsLabel.text = FunFacts.GetFunFact();
		}
	}
}
