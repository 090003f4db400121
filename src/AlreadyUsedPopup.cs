/*
 * Popup that fades its UIPanel in over 0.25 seconds when shown and fades it out before
 * deactivating when hidden. If no UIPanel is present, both steps just toggle the object. Show
 * wires the button's click handler to Hide through UpdateView.
 */
using UnityEngine;
using UnityHelpers;
using ExtensionMethods;

public class AlreadyUsedPopup : MonoBehaviour {
    public GameObject button;

    private UIPanel panel;

    void Awake() {
        panel = GetComponent<UIPanel>();
    }

    public void Show() {
        // The object is activated before UpdateView runs; a false result would undo this, though
        // UpdateView returns true.
        gameObject.SetActive(true);

        if(!UpdateView()) {
            gameObject.SetActive(false);
            return;
        }
        
        if(panel) {
            panel.alpha = 0.0f;
            FadeUIPanelTo fade = new FadeUIPanelTo(1.0f, 0.25f);
            fade.Start(gameObject);
        }
    }

    public void Hide() {
        if(panel) {
            // Alpha is reset to 1 so the fade-out starts from fully visible.
            panel.alpha = 1.0f;
            FadeUIPanelTo fade = new FadeUIPanelTo(0.0f, 0.25f);
            Call call = new Call(() => {
                gameObject.SetActive(false);
            });
            Sequence seq = new Sequence(new FiniteTimeAction[] { fade, call });
            seq.Start(gameObject);
        } else {
            gameObject.SetActive(false);
        }
    }

    private bool UpdateView() {
        button.SafeComponent<UIButtonDelegate>().onClickHandler = OnClick;

        return true;
    }

    void OnClick() {
        Hide();
    }
}
