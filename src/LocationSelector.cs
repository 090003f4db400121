/*
 * Drives a location and checkpoint picker. A SwitchNavigator pages between location graphics, and
 * for the current location the checkpoint buttons under checkpointsPanel are bound to
 * CheckpointData from a CheckpointDataContainer loaded from Resources. UpdateView recomputes each
 * button's state, the progress bar and the first locked checkpoint, and while doing so
 * UpdateCheckpointButton queues animation sequences in checkpointsToComplete for checkpoints just
 * completed or unlocked. UpdateNextAction runs those sequences one at a time in index order and
 * locks swipes and button handlers while they play. Unlock and use presses go through
 * UserPreferences purchases, and a used checkpoint loads the location's preload scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityHelpers;
using ExtensionMethods;
using Object = UnityEngine.Object;
using Action = UnityHelpers.Action;

public class LocationSelector : MonoBehaviour {
    public GameObject checkpointsPanel;
    public List<GameObject> locations;
    public List<string> scenePreloadNames;
    public AudioClip selectLocationSound;
    public AudioClip swipeSound;
    private SwitchNavigator navigator;
    private List<GameObject> checkpoints;
    private List<CheckpointDataContainer> containers;
    private UISlider slider;
    private bool swipeIsLocked = false;
    private GameObject unlockButton;
    private GameObject useButton;
    private GameObject checkpointsGO;
    private GameObject currentChoosenCheckpoint;
    /// <summary>
    /// Number of progress bar steps: a completed checkpoint at index i puts the slider at i/5, so
    /// index 2 gives 0.4.
    /// </summary>
    private static readonly float progressPart = 5f;
    /// <summary>
    /// Pending animation sequences, keyed by checkpoint index; UpdateNextAction starts the lowest
    /// key and removes it once that sequence calls back.
    /// </summary>
    private Dictionary<int, Action> checkpointsToComplete = new Dictionary<int, Action>();
    /// <summary>
    /// Started actions are recorded here so OnDisable can abort them.
    /// </summary>
    private List<Action> abortOnDisable = new List<Action>();
    private bool started;
    /// <summary>
    /// Index of the lowest locked checkpoint in the current location, or -1 when all are unlocked;
    /// set by UpdateView.
    /// </summary>
    private int firstLocked = -1;
    /// <summary>
    /// Fade currently running on the checkpoints panel, aborted before a new swipe starts another.
    /// </summary>
    private Action currentCheckpointsPanelAction;

    // Use this for initialization
    void Awake() {
        // Location 0 is unlocked on each load so the first location can be played.
        PersistentDataAccessors.UnlockLocation(0);
    }

    void OnDisable() {
        // Stops running sequences, tweens and fades so none keeps acting while disabled; pending
        // sequences are dropped and swipes re-enabled, and OnEnable rebuilds the view from the
        // stored data.
        foreach (Action action in abortOnDisable) {
            action.Abort();
        }

        abortOnDisable.Clear();
        swipeIsLocked = false;
        checkpointsToComplete.Clear();
    }

    void OnEnable() {
        // Skipped before Start, because Start does the first refresh itself and the navigator,
        // slider and checkpoint list are not set up yet.
        if (started) {
            UpdateView();
            UpdateNextAction(true);
        }
    }

    void Start() {
        navigator = GetComponent<SwitchNavigator>();
        navigator.Init();
        // Each finished location switch rebinds the checkpoints to the new location's data and
        // starts any queued animation.
        navigator.onSwitchEnd = () => {
            UpdateView();
            UpdateNextAction(true);
        };
        navigator.onSwitchImmediatelly = () => { };
        navigator.itemsGraphics = locations;
        navigator.StretchItems();
        int startItem = -1;
        if (startItem != -1) {
            for (int i = 0; i < startItem; i++) {
                navigator.SwitchToLeft(1, true, true);
            }
        }

        unlockButton = checkpointsPanel.FindGameObjectWithNameInChilds("unlockButton");
        useButton = checkpointsPanel.FindGameObjectWithNameInChilds("useButton");

        // Both panel buttons send their click to this component by method name, so
        // UnlockButtonClicked and UseButtonClicked must keep these names.
        UIButtonMessageParam unlockComponent = unlockButton.SafeComponent<UIButtonMessageParam>();
        unlockComponent.target = gameObject;
        unlockComponent.componentName = GetType().Name;
        unlockComponent.functionName = "UnlockButtonClicked";

        UIButtonMessageParam useComponent = useButton.SafeComponent<UIButtonMessageParam>();
        useComponent.target = gameObject;
        useComponent.componentName = GetType().Name;
        useComponent.functionName = "UseButtonClicked";

        unlockButton.SetActive(false);
        useButton.SetActive(false);

        containers = new List<CheckpointDataContainer>();
        int checkpointContainerCounter = 0;
        // Loads "Info/CheckpointContainer", then "Info/CheckpointContainer 1", " 2" and so on,
        // stopping at the first name that does not load, so a gap in the numbering cuts off later
        // containers.
        while (true) {
            string cptContPath = "Info/CheckpointContainer" +
                                 ((checkpointContainerCounter == 0)
                                     ? string.Empty
                                     : " " + checkpointContainerCounter);
            CheckpointDataContainer checkpointContainer =
                Resources.Load(cptContPath) as CheckpointDataContainer;
            if (checkpointContainer != null) {
                containers.Add(checkpointContainer);
            } else {
                break;
            }
            checkpointContainerCounter++;
        }

        // After sorting, containers[i] serves as the data for location index i, so their order has
        // to match the navigator's items.
        containers.Sort(new CheckpointDataContainerComparer());

        slider = checkpointsPanel.FindGameObjectWithNameInChilds("progressBar").GetComponent<UISlider>();
        slider.sliderValue = 0f;

        checkpointsGO = checkpointsPanel.FindGameObjectWithNameInChilds("checkpoints");
        checkpoints = new List<GameObject>();
        int counter = 0;
        // A checkpoint's index is its child position under "checkpoints", so sibling order decides
        // which CheckpointData each button gets.
        foreach (Transform child in checkpointsGO.transform) {
            GameObject checkpoint = child.gameObject;
            checkpoints.Add(checkpoint);

            CheckpointButton button = checkpoint.GetComponent<CheckpointButton>();
            button.checkpointIndex = counter;

            counter++;
        }

        // UpdateView fills the animation queue that UpdateNextAction(true) then starts, so this
        // order matters.
        UpdateCheckpointsData();
        UpdateView();
        UpdateNextAction(true);

        started = true;
    }

    /// <summary>
    /// Rebinds each button to the current location's data; buttons beyond that container's list get
    /// null.
    /// </summary>
    private void UpdateCheckpointsData() {
        for (int i = 0; i < checkpoints.Count; i++) {
            GameObject checkpoint = checkpoints[i];
            CheckpointButton button = checkpoint.GetComponent<CheckpointButton>();
            button.checkpointData = GetCheckpointData(i);
        }
    }

    private CheckpointData GetCheckpointData(int checkpointIndex) {
        CheckpointDataContainer container = containers[GetCurrentLocationIndex()];
        // Returns null instead of throwing when the container has fewer entries than there are
        // buttons.
        return container.CheckpointsData.Count > checkpointIndex ? container.CheckpointsData[checkpointIndex] : null;
    }

    private bool IsCheckpointUnlocked(GameObject checkpoint) {
        bool locUnloked = PersistentDataAccessors.IsLocationUnlocked(GetCurrentLocationIndex());
        int checkpointIndex = checkpoint.GetComponent<CheckpointButton>().checkpointIndex;
        CheckpointData data = GetCheckpointData(checkpointIndex);
        bool unlocked = data != null ? data.IsUnlocked() : false;
        // The first checkpoint of an unlocked location counts as unlocked even if never bought,
        // and that is written back to its data.
        if (!unlocked && checkpointIndex == 0 && locUnloked) {
            unlocked = true;
            if (data != null) {
                data.SetUnlocked();
            }
        }

        return unlocked;
    }

    private void UpdateCheckpointButton(GameObject checkpoint) {
        UIButtonMessageParam buttonMessage = checkpoint.SafeComponent<UIButtonMessageParam>();
        buttonMessage.target = gameObject;
        buttonMessage.componentName = GetType().Name;
        buttonMessage.functionName = "CheckpointTouched";
        buttonMessage.ParamGameObject = checkpoint;

        CheckpointDataContainer container = containers[GetCurrentLocationIndex()];
        int checkpointIndex = checkpoint.GetComponent<CheckpointButton>().checkpointIndex;
        CheckpointData data = GetCheckpointData(checkpointIndex);
        // A missing data entry shows the button as locked and reports an error naming the required
        // checkpoint count.
        if (data == null) {
            SetCheckpointState(checkpoint, CheckpointState.Locked);
            TestFlightUnity.PassCheckpointWithLogError("Brakuje checkpointa w lokacji!!! Dodaj wiecej checkpointow, musi byc " + checkpoints.Count + ".  Data is null. checkpointIndex=" + checkpointIndex);
            return;
        }

        bool unlocked = IsCheckpointUnlocked(checkpoint);
        bool recentlyUnlocked = unlocked && checkpoint.GetComponent<CheckpointButton>().recentlyUnlocked;
        bool completed = data != null ? data.IsCompleted() : false;
        bool recentlyCompleted = data != null ? data.IsRecentlyCompleted() : false;

        // Runs for each completed checkpoint in index order, so the bar ends at the highest
        // completed one, e.g. index 3 gives 0.6.
        if (completed) {
            slider.sliderValue = (1f / progressPart) * checkpointIndex;
        }

        // Builds the sequence for a checkpoint completed since the last view: completion
        // animation, bar growth from i/5 to (i+1)/5, then the next checkpoint's unlock animation
        // and unlock, and finally clearing the recent flag and advancing the queue.
        if (completed && recentlyCompleted) {
            int nextCheckpointIndex = checkpointIndex + 1;
            float fromValue = (1f / progressPart) * checkpointIndex;
            float toValue = (1f / progressPart) * nextCheckpointIndex;
            var seq = new Sequence();
            float sliderDuration = 1f;
            float sliderThreshold = 0.3f;
            var delayBeforeProgress = new DelayTime(0f);
            var delayAfterProgress = new DelayTime(0f);
            // Animation lengths are known only once the state is set, so the delays start at zero
            // length, are filled in here, and seq.duration grows by the same amounts. With
            // sliderDuration 1 and threshold 0.3, a 1s completion animation gives 0.7s before the
            // bar starts and 0.4s after, so the bar begins 0.3s before the animation ends; a 0.2s
            // animation gives 0s and 0.3s.
            var callCompleteAnim = new Call(delegate {
                float CompleteAnimDur = SetCheckpointState(checkpoint, CheckpointState.CompleteAnim);
                float delayBeforeProgressDur = Mathf.Max(0f, CompleteAnimDur - sliderDuration * sliderThreshold);
                float delayAfterProgressDur = CompleteAnimDur - delayBeforeProgressDur + 0.1f;
                if (delayBeforeProgressDur > 0f) {
                    delayBeforeProgress.duration = delayBeforeProgressDur;
                    seq.duration += delayBeforeProgressDur;
                }
                if (delayAfterProgressDur > 0f) {
                    delayAfterProgress.duration = delayAfterProgressDur;
                    seq.duration += delayAfterProgressDur;
                }
            });
            seq.AddAction(callCompleteAnim);
            seq.AddAction(delayBeforeProgress);

            var callCompleted = new Call(
                delegate {
                    SetCheckpointState(checkpoint, CheckpointState.Completed);
                }
                );

            // Last step: clears the recent flag so the animation does not replay, and lets
            // UpdateNextAction drop this sequence and start the next.
            var callRecentlyCompleted = new Call(
                delegate {
                    data.SetRecentlyCompleted(false);
                    UpdateNextAction();
                }
                );


            if (checkpoints.Count > nextCheckpointIndex) {
                // If a sequence is already queued under the next index, no steps are added here
                // and the check further down keeps the queued one.
                if (!checkpointsToComplete.ContainsKey(nextCheckpointIndex)) {
                    var callProgress = new Call(
                        delegate {
                            // The bar tween runs 1.6s from i/5 to (i+1)/5, e.g. index 1 goes from
                            // 0.2 to 0.4; it is added to abortOnDisable so disabling stops it.
                            var updateValue = new UpdateValue(fromValue, toValue, sliderDuration * 1.6f, delegate (float val) {
                                slider.sliderValue = val;
                            }, false);
                            updateValue.Start();
                            abortOnDisable.Add(updateValue);
                        }
                        );
                    // Waits the remaining 70% of sliderDuration, 0.7s, before the next
                    // checkpoint's unlock animation begins.
                    var delayOfSlider = new DelayTime(sliderDuration * (1 - sliderThreshold));
                    var delayOfUnlockAnim = new DelayTime(0f);
                    var callUnlockAnim = new Call(
                        delegate {
                            float UnlockAnimDur = SetCheckpointState(checkpoints[nextCheckpointIndex], CheckpointState.UnlockAnim);
                            if (UnlockAnimDur > 0f) {
                                delayOfUnlockAnim.duration += UnlockAnimDur;
                                seq.duration += UnlockAnimDur;
                            }

                        }
                        );
                    var callUnlocked = new Call(
                        delegate {
                            SetCheckpointState(checkpoints[nextCheckpointIndex], CheckpointState.Unlocked);
                            // Reads from the container captured when the sequence was built, not
                            // the one for whatever location is current, and persists the next
                            // checkpoint's unlock.
                            CheckpointData data2 = container.CheckpointsData.Count > nextCheckpointIndex ? container.CheckpointsData[nextCheckpointIndex] : null;
                            if (data2 != null) {
                                data2.SetUnlocked();
                            }
                        }
                        );

                    seq.AddAction(callProgress);
                    seq.AddAction(delayAfterProgress);
                    seq.AddAction(callCompleted);
                    seq.AddAction(delayOfSlider);
                    seq.AddAction(callUnlockAnim);
                    seq.AddAction(delayOfUnlockAnim);
                    seq.AddAction(callUnlocked);
                    seq.AddAction(callRecentlyCompleted);
                }
            } else {
                // For the last checkpoint there is nothing to unlock in this location; instead the
                // next location is unlocked right away, when the view is built rather than when
                // the sequence plays.
                seq.AddAction(callCompleted);
                seq.AddAction(callRecentlyCompleted);
                PersistentDataAccessors.UnlockLocation(GetCurrentLocationIndex()+1);
            }
            // The sequence is queued under the next checkpoint's index, so it ranks after any
            // pending entry with a lower index.
            if (!checkpointsToComplete.ContainsKey(nextCheckpointIndex)) {
                checkpointsToComplete.Add(nextCheckpointIndex, seq);
            }
        } else if (recentlyUnlocked) {
            // A purchased checkpoint gets a shorter sequence: unlock animation, then its Unlocked
            // state, clearing recentlyUnlocked and advancing the queue.
            if (!checkpointsToComplete.ContainsKey(checkpointIndex)) {
                var seq = new Sequence();
                var delayOfUnlockAnim = new DelayTime(0f);
                var callUnlockAnim = new Call(
                    delegate {
                        float UnlockAnimDur = SetCheckpointState(checkpoint, CheckpointState.UnlockAnim);
                        if (UnlockAnimDur > 0f) {
                            delayOfUnlockAnim.duration += UnlockAnimDur;
                            seq.duration += UnlockAnimDur;
                        }

                    }
                    );

                var callComplete = new Call(
                    delegate {
                        checkpoint.GetComponent<CheckpointButton>().recentlyUnlocked = false;
                        SetCheckpointState(checkpoint, CheckpointState.Unlocked);
                        UpdateNextAction();
                    }
                    );

                seq.AddAction(callUnlockAnim);
                seq.AddAction(delayOfUnlockAnim);
                seq.AddAction(callComplete);

                checkpointsToComplete.Add(checkpointIndex, seq);
            }
        }

        // Sets the resting state now, and a queued sequence later plays the animation states over
        // it; an unlocked, recently completed checkpoint shows Unlocked until its sequence
        // switches it to Completed.
        if (!unlocked) {
            SetCheckpointState(checkpoint, CheckpointState.Locked);
        } else if (completed && !recentlyCompleted) {
            SetCheckpointState(checkpoint, CheckpointState.Completed);
        } else {
            SetCheckpointState(checkpoint, CheckpointState.Unlocked);
        }

        // A fresh purchase starts its unlock sequence at once instead of waiting for a location
        // switch.
        if (recentlyUnlocked) {
            UpdateNextAction(true);
        }
    }

    /// <summary>
    /// Repeated taps restart the pop: running actions on the object are aborted and the scale reset
    /// to 1 before scaling to 1.3 over 0.9s.
    /// </summary>
    private void AnimObject(GameObject go, float time = 0.9f, float scale = 1.3f) {
        ActionManager.AbortTarget(go);
        go.transform.localScale = Vector3.one;
        Action a = new EaseExponentialOut(new EaseSineInOut(new ScaleTo(go.transform.localScale * scale, time, false)));
        a.Start(go);
    }

    private void UnlockCheckpoint(GameObject checkpointGo) {
        CheckpointButton checkpoint = checkpointGo.GetComponent<CheckpointButton>();
        CheckpointData data = checkpoint.checkpointData;
        // State changes only if the purchase succeeds; when the lowest locked checkpoint is index
        // 0, the location itself is unlocked too. UpdateView then sees recentlyUnlocked and plays
        // the unlock sequence.
        if (UserPreferences.PurchaseCheckpoint(data)) {
            checkpoint.recentlyUnlocked = true;
            data.SetUnlocked();
            if (firstLocked == 0) {
                PersistentDataAccessors.UnlockLocation(GetCurrentLocationIndex());
            }
            UpdateView();
        }
    }

    private void UseCheckpoint(GameObject checkpoint) {

        CheckpointButton checkpointButton = checkpoint.GetComponent<CheckpointButton>();
        CheckpointData data = checkpointButton.checkpointData;
        // The level loads only when paying for the use succeeds.
        if (UserPreferences.PurchaseCheckpointUsage(data)) {
            LoadLevel(checkpoint.GetComponent<CheckpointButton>().checkpointIndex);
        }
    }

    public void UnlockButtonClicked() {
        // These handlers ignore input while a queued animation holds swipeIsLocked.
        if (swipeIsLocked) {
            return;
        }
        AnimObject(unlockButton);
        // Acts only when some checkpoint is locked; currentChoosenCheckpoint is the one
        // ShowUnlockButton last placed the button over.
        if (firstLocked != -1) {
            UnlockCheckpoint(currentChoosenCheckpoint);
        }
    }

    public void UseButtonClicked() {
        if (swipeIsLocked) {
            return;
        }
        AnimObject(useButton);
        UseCheckpoint(currentChoosenCheckpoint);
    }

    /// <summary>
    /// Returns the duration the button reports for the state's animation, which the sequences use
    /// to size their delays, and refreshes the NGUI panel so the change is drawn.
    /// </summary>
    private float SetCheckpointState(GameObject checkpoint, CheckpointState state) {
        float ret = checkpoint.GetComponent<CheckpointButton>().SetCheckpointState(state);
        NGUIHelpers.RefreshPanelForGameObject(checkpoint);
        return ret;
    }

    /// <summary>
    /// With first set, the lowest pending sequence is started and swipes locked. Without it, as
    /// called by a finished sequence, the lowest entry is taken as that sequence, removed and
    /// swipes unlocked, and the loop goes on to start the next one. E.g. keys 2 and 3: the first
    /// call starts 2; its end removes 2 and starts 3; the end of 3 removes 3 and leaves swipes
    /// unlocked.
    /// </summary>
    private void UpdateNextAction(bool first = false) {
        bool firstFinded = false;
        for (int i = 0; i < checkpoints.Count; i++) {
            if (checkpointsToComplete.ContainsKey(i)) {
                if (!first && !firstFinded) {
                    firstFinded = true;
                    swipeIsLocked = false;
                    checkpointsToComplete.Remove(i);
                } else {
                    swipeIsLocked = true;
                    checkpointsToComplete[i].Start();
                    abortOnDisable.Add(checkpointsToComplete[i]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resets the bar to 0 so only completed checkpoints of the current location raise it again,
    /// then finds the lowest locked checkpoint and moves the unlock button over it, or hides the
    /// button when none is locked.
    /// </summary>
    private void UpdateView() {
        UpdateCheckpointsData();
        slider.sliderValue = 0;
        firstLocked = -1;
        for (int i = 0; i < checkpoints.Count; i++) {
            GameObject checkpoint = checkpoints[i];
            bool unlocked = IsCheckpointUnlocked(checkpoint);
            if (firstLocked == -1 && !unlocked) {
                firstLocked = i;
            }
            UpdateCheckpointButton(checkpoint);
        }
        if (firstLocked == -1) {
            unlockButton.SetActive(false);
        } else {
            ShowUnlockButton(checkpoints[firstLocked]);
        }
    }

    public enum CheckpointState {
        Locked,
        UnlockAnim,
        Unlocked,
        CompleteAnim,
        Completed
    };

    /// <summary>
    /// Keeps the button's height and depth and takes only the checkpoint's x; without data the
    /// button is hidden.
    /// </summary>
    private void ShowUnlockButton(GameObject checkpoint) {
        currentChoosenCheckpoint = checkpoint;
        unlockButton.SetActive(true);
        useButton.SetActive(false);
        Vector3 position = unlockButton.transform.position;
        CheckpointButton button = checkpoint.GetComponent<CheckpointButton>();
        CheckpointData data = button.checkpointData;
        if (data != null) {
            position.x = checkpoint.transform.position.x;
            unlockButton.transform.position = position;
            unlockButton.FindGameObjectWithNameInChilds("label").GetComponent<UILabel>().text = "#" + data.unlockCost;
        } else {
            unlockButton.SetActive(false);
        }
    }

    /// <summary>
    /// Selecting a checkpoint for use hides the unlock button, and a second tap on the same
    /// checkpoint then uses it directly.
    /// </summary>
    private void ShowUseButton(GameObject checkpoint) {
        currentChoosenCheckpoint = checkpoint;
        unlockButton.SetActive(false);
        useButton.SetActive(true);
        Vector3 position = useButton.transform.position;
        CheckpointButton button = checkpoint.GetComponent<CheckpointButton>();
        CheckpointData data = button.checkpointData;
        if (data != null) {
            position.x = checkpoint.transform.position.x;
            useButton.transform.position = position;
            useButton.FindGameObjectWithNameInChilds("label").GetComponent<UILabel>().text = "^" + data.useCost;
        }
    }

    private void SwipeRightDetected() {
        if (swipeIsLocked) {
            return;
        }


        // Only a switch that actually happened plays the sound and fades the panel in: alpha drops
        // to 0, then after 0.1s eases to 1 over 0.5s, replacing any fade still running.
        if (navigator.SwitchToRight(1, false, true, 1f)) {
            NGUITools.PlaySound(swipeSound);
            if (currentCheckpointsPanelAction != null) {
                currentCheckpointsPanelAction.Abort();
                currentCheckpointsPanelAction = null;
            }

            checkpointsPanel.GetComponent<UIPanel>().alpha = 0;
            var delay = new DelayTime(0.1f);
            var fade = new FadeUIPanelTo(1f, 0.5f);
            var eased = new EaseExponentialOut(fade);
            var action = new Sequence(delay, eased);
            action.Start(checkpointsPanel);

            abortOnDisable.Add(action);
            currentCheckpointsPanelAction = action;
        }
    }

    /// <summary>
    /// Same as SwipeRightDetected, for the other direction.
    /// </summary>
    private void SwipeLeftDetected() {
        if (swipeIsLocked) {
            return;
        }


        if (navigator.SwitchToLeft(1, false, true)) {
            NGUITools.PlaySound(swipeSound);
            if (currentCheckpointsPanelAction != null) {
                currentCheckpointsPanelAction.Abort();
                currentCheckpointsPanelAction = null;
            }

            checkpointsPanel.GetComponent<UIPanel>().alpha = 0;
            var delay = new DelayTime(0.1f);
            var fade = new FadeUIPanelTo(1f, 0.5f);
            var eased = new EaseExponentialOut(fade);
            var action = new Sequence(delay, eased);
            action.Start(checkpointsPanel);

            abortOnDisable.Add(action);
            currentCheckpointsPanelAction = action;

        }
    }

    /// <summary>
    /// The navigator's current item index doubles as the container and preload scene index.
    /// </summary>
    public int GetCurrentLocationIndex() {
        return navigator.currentItem;
    }

    public string GetCurrentLocationPreloadSceneName() {
        return scenePreloadNames[GetCurrentLocationIndex()];
    }

    public void CheckpointTouched(GameObject checkpoint) {
        if (swipeIsLocked) {
            return;
        }

        // Button state is read from which state child is active, not from the data.
        GameObject unlocked = checkpoint.FindGameObjectWithNameInChilds("3) unlocked");
        GameObject completed = checkpoint.FindGameObjectWithNameInChilds("5) completed");

        CheckpointButton checkpointButton = checkpoint.GetComponent<CheckpointButton>();
        CheckpointData data = checkpointButton.checkpointData;

        if ((unlocked != null && unlocked.activeSelf) || (completed != null && completed.activeSelf)) {
            AnimObject(checkpoint);
            // Tapping the already selected checkpoint, or one with no use cost, acts at once;
            // otherwise the first tap only shows the cost button.
            if (((currentChoosenCheckpoint == checkpoint) || (data.useCost <= 0))) {
                UseCheckpoint(checkpoint);
            } else {
                ShowUseButton(checkpoint);
            }
        } else {
            bool canUnlock = false;
            // Only the lowest locked checkpoint can be bought, unless its data allows unlocking
            // out of order.
            if (firstLocked == checkpoints.IndexOf(checkpoint)) {
                canUnlock = true;
            } else {
                canUnlock = data.unlockExcludingQueue;
            }

            if (canUnlock) {
                AnimObject(checkpoint);
                if (((currentChoosenCheckpoint == checkpoint) || (data.unlockCost <= 0))) {
                    UnlockCheckpoint(checkpoints[firstLocked]);
                } else {
                    ShowUnlockButton(checkpoint);
                }
            }
        }
    }

    public void LoadLevel(int checkpointIndex) {
        // Stores location and checkpoint in UserPreferences before switching scenes, resets the
        // score keeper, then loads the location's preload scene.
        UserPreferences.SelectedLocation = GetCurrentLocationIndex();
        UserPreferences.SelectedCheckpoint = checkpointIndex;
        string sceneName = GetCurrentLocationPreloadSceneName();

        if (ScoreManager.Instance != null) {
            ScoreManager.Instance.Reset(false);
        }
        Application.LoadLevel(sceneName);
        GC.Collect();
    }

    /// <summary>
    /// Unlocks each location in the navigator list and each checkpoint in the loaded containers,
    /// then redraws.
    /// </summary>
    private void UnlockAll() {
        for (int i = 0; i < locations.Count; i++) {
            PersistentDataAccessors.UnlockLocation(i);
        }

        foreach (CheckpointDataContainer container in containers) {
            foreach (CheckpointData data in container.CheckpointsData) {
                data.SetUnlocked();
            }
        }

        UpdateView();
    }
}
