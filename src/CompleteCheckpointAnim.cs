/*
 * Plays a checkpoint transition each time the object is enabled, built as one
 * UnityHelpers.Sequence. The next graphic drops in from 3x scale while fading in and shakes the
 * location panel; the previous graphic is hidden; the cracked pieces fly outward, spinning and
 * fading; and the stars pop in one by one. OnEnable adds up the queued time in sheduledDuration,
 * which CheckpointButton reads right after activating the object. Every sequence that is started
 * goes into abortOnDisable so OnDisable can stop it, and the onAbort handlers restore scale and
 * position for the next run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompleteCheckpointAnim : MonoBehaviour
{
    public bool animStars = true;

    public GameObject previous;

    public GameObject cracked;

    public GameObject next;

    public GameObject stars;

    public CheckpointButton checkpoint;

    /// <summary>
    /// Holds the sequences started during the current enable. Each is aborted and the list is
    /// cleared when the object is disabled.
    /// </summary>
    private List<UnityHelpers.Action> abortOnDisable = new List<UnityHelpers.Action>();

    private static UnityHelpers.Call.Delegate my;

    public float sheduledDuration { get; private set; }

    void OnDisable()
    {
        foreach (var action in abortOnDisable)
        {
            action.Abort();
        }
        abortOnDisable.Clear();
    }

    void OnEnable()
    {
        // Reset so that a run with nothing to animate reports 0.
        sheduledDuration = 0f;

        // Steps added here run in order. Call steps start nested sequences and return at once, so
        // the DelayTime steps after them hold the outer sequence for the length of the nested
        // animation.
        UnityHelpers.Sequence seq = new UnityHelpers.Sequence();

        if (next != null)
        {
            next.SetActive(true);

            float aDuration = 0.2f;
            // Captured at enable time so the tween settles at this scale, and so onAbort can
            // restore it if the object is disabled mid-animation.
            Vector3 originalScale = next.transform.localScale;
            Vector3 startScale = originalScale * 3f;
            seq.AddAction(new UnityHelpers.Call(() =>
            {
                next.transform.localScale = startScale;
                next.GetComponent<UISprite>().alpha = 0f;
                UnityHelpers.Simultaneity simul = new UnityHelpers.Simultaneity(
                    new UnityHelpers.ScaleTo(originalScale, aDuration, false),
                    new UnityHelpers.EaseExponentialOut(new UnityHelpers.FadeUISpriteTo(1f, aDuration))
                );
                UnityHelpers.Sequence seq2 = new UnityHelpers.Sequence(
                    simul,
                    new UnityHelpers.Call(() =>
                    {
						GameObject.Find("Panel - Select Location").SafeComponent<Shake>().StartShake(3.5f, 0.1f);
                    })
                );
                seq2.Start(next);
                seq2.onAbort = () =>
                {
                    next.transform.localScale = originalScale;
                };
                abortOnDisable.Add(seq2);
            }));
            seq.AddAction(new UnityHelpers.DelayTime(aDuration));
        }

        // previous stays visible from enable until its step is reached, which comes after next's
        // 0.2 s drop-in.
        if (previous != null)
        {
            previous.SetActive(true);
            seq.AddAction(new UnityHelpers.Call(() =>
            {
                previous.SetActive(false);
            }));
        }

        if (cracked != null)
        {
            cracked.SetActive(true);
            float pieceDuration = 1f;
            seq.AddAction(new UnityHelpers.Call(() =>
            {
                cracked.SetActive(true);
                foreach(Transform widget in cracked.transform)
                {
                    Vector3 originalPos = widget.localPosition;
                    Quaternion originalRot = widget.localRotation;

                    GameObject piece = widget.gameObject;
                    // Each piece flies 100 units away from the cracked object's position. For
                    // example, with cracked at the origin, a piece at (3, 4, 0) moves by (60, 80,
                    // 0).
                    Vector3 dir = widget.localPosition - cracked.transform.localPosition;
                    dir.Normalize();
                    dir *= 100f;
                    UnityHelpers.MoveLocalBy mov = new UnityHelpers.MoveLocalBy(dir, pieceDuration);
                    UnityHelpers.EaseExponentialOut eo = new UnityHelpers.EaseExponentialOut(mov);
                    // Each piece spins a random 30 to 180 degrees about the z axis.
                    UnityHelpers.RotateBy rot = new UnityHelpers.RotateBy(Vector3.forward * UnityEngine.Random.Range(30f, 180f), pieceDuration);
                    piece.GetComponent<UIWidget>().alpha = 1f;
                    UnityHelpers.FadeUISpriteTo fade = new UnityHelpers.FadeUISpriteTo(0, pieceDuration);
                    UnityHelpers.Simultaneity simul = new UnityHelpers.Simultaneity(eo, rot, fade);
                    
                    // After the flight the faded piece is snapped back to its original pose, so
                    // the pieces are in place for the next run.
                    UnityHelpers.Sequence seq2 = new UnityHelpers.Sequence(simul, new UnityHelpers.Call(() =>
                    {
                        piece.transform.localPosition = originalPos;
                        piece.transform.localRotation = originalRot;
                    }));
                    seq2.Start(piece);
                    seq2.onAbort = () =>
                    {
                        piece.transform.localPosition = originalPos;
                        piece.transform.localRotation = originalRot;
                    };
                    abortOnDisable.Add(seq2);
                }
            }));
            seq.AddAction(new UnityHelpers.DelayTime(pieceDuration));
            // cracked is hidden right after its step is queued, and stays hidden until that step
            // runs and turns it back on.
            cracked.SetActive(false);
        }

        if (next != null)
        {
            // When next is present, this adds a further 0.2 s pause after the pieces.
            seq.AddAction(new UnityHelpers.DelayTime(0.2f));
        }

        if (stars != null)
        {
            if (animStars)
            {
                stars.SetActive(false);
                // checkpoint must be assigned. The star count is read once, at enable time.
                int numStars = checkpoint.checkpointData.GetStarsCount();
                if (numStars > 0)
                {
                    seq.AddAction(new UnityHelpers.Call(() =>
                    {
                        stars.SetActive(true);

                        //set label
                        LabelNumber ln = stars.SafeComponent<LabelNumber>();
                        // SetIndex returns the label object for this count. Each child of that
                        // object is treated as a star and staggered by its child order.
                        GameObject theLabel = ln.SetIndex(numStars);
                        if (theLabel != null)
                        {
                            int counter = 0;
                            foreach (Transform child in theLabel.transform)
                            {
                                SheduleStar(child.gameObject, counter);
                                counter++;
                            }
                        }
                    }));
                    // Allows 0.2 s per star, so 3 stars wait 0.6 s. That matches the last star's
                    // 0.4 s delay plus its 0.2 s tween.
                    seq.AddAction(new UnityHelpers.DelayTime(numStars * 0.2f));
                }
            }
            else
            {
                // The non-animated path shows the star label for the count straight away.
                stars.SetActive(true);

                int numStars = checkpoint.checkpointData.GetStarsCount();
                LabelNumber ln = stars.SafeComponent<LabelNumber>();
                ln.SetIndex(numStars);
            }
        }

        // With next, cracked and three animated stars, the queued delays add up to 0.2 + 1 + 0.2 +
        // 0.6 = 2.0 s.
        sheduledDuration = seq.duration;
        // A sequence with no steps is neither started nor tracked. The outer sequence runs with a
        // null target because its steps only fire calls and waits.
        if (seq.amount > 0)
        {
            seq.Start(null);
            abortOnDisable.Add(seq);
        }
    }

    /// <summary>
    /// Each star starts at 3x scale, invisible, and offset 50 units up-left, up, or up-right for
    /// indices 0, 1 and 2; other indices start in place. After a wait of index × 0.2 s it scales,
    /// fades and eases back over 0.2 s, then shakes the panel. For example, index 2 waits 0.4 s and
    /// finishes at 0.6 s.
    /// </summary>
    private void SheduleStar(GameObject aStar, int index)
    {
        if (aStar != null)
        {
            Vector3 originalScale = aStar.transform.localScale;
            Vector3 originalPos =  aStar.transform.localPosition;

            Vector3 startScale = originalScale;
            startScale.Scale(Vector3.one * 3);

            float anim1Duration = 0.2f;
            aStar.transform.localScale = startScale;
            aStar.GetComponent<UISprite>().alpha = 0f;
            UnityHelpers.ScaleTo sizeTweener1 = new UnityHelpers.ScaleTo(originalScale, anim1Duration, false);
            UnityHelpers.FadeUISpriteTo fadeTweener = new UnityHelpers.FadeUISpriteTo(1f, anim1Duration);
            UnityHelpers.MoveLocalTo moveTo = new UnityHelpers.MoveLocalTo(originalPos, anim1Duration, false);
            UnityHelpers.EaseExponentialIn eIn = new UnityHelpers.EaseExponentialIn(moveTo);
            Vector3 startPos = originalPos;
            switch(index)
            {
                case 0:
                    startPos += (Vector3.left + Vector3.up) * 50f;
                    break;
                case 1:
                    startPos += Vector3.up * 50f;
                    break;
                case 2:
                    startPos += (Vector3.right + Vector3.up) * 50f;
                    break;
            }
            aStar.transform.localPosition = startPos;
            UnityHelpers.Simultaneity simul = new UnityHelpers.Simultaneity(
                sizeTweener1,
                fadeTweener,
                eIn
            );
            UnityHelpers.Call call = new UnityHelpers.Call(() =>
            {
				GameObject.Find("Panel - Select Location").SafeComponent<Shake>().StartShake(2.0f, 0.1f);
            });
            float delay = index * anim1Duration;
            UnityHelpers.DelayTime delayTime = new UnityHelpers.DelayTime(delay);
            UnityHelpers.Sequence seq2 = new UnityHelpers.Sequence(delayTime, simul, call);
            seq2.Start(aStar);
            // An abort restores scale and position only; alpha is left wherever the fade stopped.
            seq2.onAbort = () =>
            {
                aStar.transform.localScale = originalScale;
                aStar.transform.localPosition = originalPos;
            };
            abortOnDisable.Add(seq2);
        }
    }
}
