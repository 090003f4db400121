/*
 * Fades the UIWidget on this object in from zero to the configured opacity every time it is
 * enabled. Hide either fades it out over 0.3 seconds and then deactivates it, or deactivates it at
 * once. Both fades run as a Sequence whose final Call clears seq, so a non-null seq means a fade
 * is still running.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AlphaIntro : MonoBehaviour {
	
	public float opacity = 1;
	
	public bool fadeOutEnabled = false;

    /// <summary>
    /// Holds the running fade; OnDisable aborts it so a deactivated object leaves no sequence
    /// behind.
    /// </summary>
    private UnityHelpers.Sequence seq;
	
	void OnEnable() {
		FadeTo();
	}

    void OnDisable() {
        if(seq != null) {
            seq.Abort();
            seq = null;
        }
    }
	
	void FadeTo() {
		
		UIWidget uiWidget = this.gameObject.GetComponent<UIWidget>();
		// Starting at zero makes every enable replay the fade-in, even if the widget was left
		// fully visible.
		uiWidget.alpha = 0;



        UnityHelpers.FadeUIWidgetTo fade = new UnityHelpers.FadeUIWidgetTo(this.opacity, 0.3f);

        UnityHelpers.Call call = new UnityHelpers.Call(delegate() {
            this.seq = null;
        });
        this.seq = new UnityHelpers.Sequence(new UnityHelpers.FiniteTimeAction[] { fade, call });
        this.seq.Start(this.gameObject);
	}

    void FadeOut() {

        UnityHelpers.FadeUIWidgetTo fade = new UnityHelpers.FadeUIWidgetTo(0.0f, 0.3f);

        UnityHelpers.Call call = new UnityHelpers.Call(delegate() {
            this.seq = null;
            this.gameObject.SetActive(false);
        });
        this.seq = new UnityHelpers.Sequence(new UnityHelpers.FiniteTimeAction[] { fade, call });
        this.seq.Start(this.gameObject);
    }

    public void Hide() {

        // With fadeOutEnabled the object stays active for 0.3 seconds, and the sequence's Call
        // deactivates it.
        if(fadeOutEnabled) {
            FadeOut();


        } else {
            this.gameObject.SetActive(false);
        }
    }
}
