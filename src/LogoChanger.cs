/*
 * Shows gameObjectToEnable once, about one second after start: 0.5s through Delayed.Call, then a
 * 0.5s DelayTime run on firstLogo. When lowRamPopup is set, its RAM check runs first and Update
 * polls its ready flag, while _started makes later polls do nothing.
 */
using UnityEngine;

using UnityHelpers;

public class LogoChanger : MonoBehaviour {
    public GameObject firstLogo;
    public GameObject gameObjectToEnable;
    public LowRamPopup lowRamPopup;
    private bool _started;
    public float duration = 0.3f;

    
    // Use this for initialization
    void Start () {
        if (lowRamPopup != null) {
            lowRamPopup.CheckRam();
        } else {
            StartLogoChanging();
        }
	}

    void Update() {
        if (lowRamPopup != null && lowRamPopup.ready) {
            StartLogoChanging();
        }
    }
	
    private void StartLogoChanging() {
        if (_started) {
            return;
        }
        _started = true;
        Delayed.Call(0.5f, delegate {

            Call callShowUp = new Call(delegate {
                gameObjectToEnable.SetActive(true);
            });
            Sequence seq = new Sequence (
                new DelayTime(0.5f),
                callShowUp
            );
            seq.Start(firstLogo);
        }, gameObject);

    }

}
