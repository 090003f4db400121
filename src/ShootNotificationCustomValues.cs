/*
 * Moves the sibling ShootNotificationSetter's progress back and forth between minValue and
 * maxValue without end. It uses a sine-eased UpdateValue wrapped in RepeatForever, started on this
 * object and aborted on destroy.
 */
using UnityEngine;
using UnityHelpers;

public class ShootNotificationCustomValues : MonoBehaviour {
    public float maxValue = 2.0f;
    public float minValue = 1.0f;
    public float period = 1.0f;
    private RepeatForever repeat;

    private ShootNotificationSetter setter;

    public void Start() {
        setter = gameObject.GetComponent<ShootNotificationSetter>();
        // With no setter the animation never starts, so repeat stays null and OnDestroy skips
        // Abort.
        if (setter == null) {
            DDebug.LogError("Using shoot notification custom values on game object without shoot notification setter");
            return;
        }

        var update = new UpdateValue(minValue, maxValue, period, (timeRate) => {
            // Maps timeRate into the range, e.g. min 1, max 2 and rate 0.5 give 1.5.
            setter.SetProgress((maxValue - minValue)*timeRate + minValue);
        });
        var easeSine = new EaseSineInOut(update);
        repeat = new RepeatForever(easeSine);
        repeat.Start(gameObject);
    }

    void OnDestroy() {
        if (repeat != null) {
            repeat.Abort();
        }
    }
}
