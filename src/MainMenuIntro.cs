/*
 * Each time the object is enabled, every element is pushed 2000 units off its resting spot and
 * then slides back in, one after another, with a sound cue.
 */
using UnityEngine;
using UnityHelpers;

public class MainMenuIntro : MonoBehaviour {

    public GameObject[] elements;

    public int[] sides;

    public AudioClip sound;

    private bool soundPlayed = false;

    private Vector3[] orgPositions;

    void OnEnable() {
        // Arrays of different lengths skip the intro entirely.
        if (elements.Length != sides.Length) {
            return;
        }

        // Resting positions are captured only on the first enable, so later enables return to the
        // same spots even if an earlier slide was cut short.
        if (orgPositions == null) {
            orgPositions = new Vector3[elements.Length];
            // Init
            for (int i = 1; i <= elements.Length; i++) {
                GameObject go = elements[i - 1];
                orgPositions[i - 1] = go.transform.localPosition;
            }
        }

        float prize = 0.2f;
        float addPrize = 0.1f;
        for (int i = 1; i <= elements.Length; i++) {
            int side = sides[i - 1];
            GameObject go = elements[i - 1];
            Vector3 orgPosition = orgPositions[i - 1];
            Vector3 dir = Vector3.up;
            // sides[i] picks where elements[i] starts: 1 above, 2 below, 3 left, 4 right; any
            // other value leaves it above.
            switch (side) {
                case 1:
                    dir = Vector3.up;
                    break;
                case 2:
                    dir = Vector3.down;
                    break;
                case 3:
                    dir = Vector3.left;
                    break;
                case 4:
                    dir = Vector3.right;
                    break;
            }
            go.transform.localPosition += dir * 2000;
            // Element i, counted from 1, waits 0.2 + 0.1*i seconds, e.g. 0.3s for the first and
            // 0.4s for the second, then eases home in 0.3s.
            var delayTime = new DelayTime(prize + addPrize*i);
            var moveTo = new MoveLocalTo(orgPosition, 0.3f, true);
            var eased = new EaseExponentialOut(moveTo);
            var soundAction = new Call(
            delegate {
                // The clip plays 0.2s later when one is assigned and the flag is clear; the flag
                // flips on each element's call.
                if (!soundPlayed && !!sound) {
                    Delayed.Call(0.2f, delegate {
                        NGUITools.PlaySound(sound);
                    });
                }
                soundPlayed = !soundPlayed;
            }
            );
            var action = new Sequence(
                delayTime,
                soundAction,
                eased
            );
            action.Start(go);
        }
    }
}
