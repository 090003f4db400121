/*
 * Shows exactly one of five child objects for a checkpoint's visual state and returns how long
 * that state's animation lasts, so the caller can wait for it. SetCheckpointState hides all five
 * objects, enables the one that matches the state, and then reads sheduledDuration from a
 * CompleteCheckpointAnim on that object. Activating the object runs that component's OnEnable,
 * which computes sheduledDuration, so the activation has to come before the read.
 */
using System;
using UnityEngine;

public class CheckpointButton : MonoBehaviour
{
    [NonSerialized]
    public CheckpointData checkpointData;

    [NonSerialized]
    public bool recentlyUnlocked;

    [NonSerialized]
    public int checkpointIndex = -1;

    public GameObject locked;

    public GameObject unlockAnim;

    public GameObject unlocked;

    public GameObject completeAnim;

    public GameObject completed;

    /// <summary>
    /// Returns the scheduled duration of the state's animation, or 0 if it has none.
    /// </summary>
    public float SetCheckpointState(LocationSelector.CheckpointState state)
    {
        // All five are hidden first, so at most one stays visible afterwards. A state that matches
        // no case leaves every object hidden and returns 0.
        locked.SetActive(false);
        unlockAnim.SetActive(false);
        unlocked.SetActive(false);
        completeAnim.SetActive(false);
        completed.SetActive(false);

        switch (state)
        {
            case LocationSelector.CheckpointState.Locked:
                locked.SetActive(true);
                break;
            case LocationSelector.CheckpointState.UnlockAnim:
                unlockAnim.SetActive(true);
                break;
            case LocationSelector.CheckpointState.Unlocked:
                unlocked.SetActive(true);
                break;
            case LocationSelector.CheckpointState.CompleteAnim:
                completeAnim.SetActive(true);
                break;
            case LocationSelector.CheckpointState.Completed:
                completed.SetActive(true);
                break;
        }

        // This second switch runs after activation, so an enabled CompleteCheckpointAnim has
        // already scheduled its sequence and set its duration. An object without that component
        // yields null here and the method returns 0.
        CompleteCheckpointAnim anim = null;
        switch (state)
        {
            case LocationSelector.CheckpointState.Locked:
                anim = locked.GetComponent<CompleteCheckpointAnim>();
                break;
            case LocationSelector.CheckpointState.UnlockAnim:
                anim = unlockAnim.GetComponent<CompleteCheckpointAnim>();
                break;
            case LocationSelector.CheckpointState.Unlocked:
                anim = unlocked.GetComponent<CompleteCheckpointAnim>();
                break;
            case LocationSelector.CheckpointState.CompleteAnim:
                anim = completeAnim.GetComponent<CompleteCheckpointAnim>();
                break;
            case LocationSelector.CheckpointState.Completed:
                anim = completed.GetComponent<CompleteCheckpointAnim>();
                break;
        }
        if (anim != null)
        {
            return anim.sheduledDuration;
        }
        return 0f;
    }
}
