/*
 * Shows a full-screen sequence that opens the player's mystery boxes one at a time until none are
 * left. A "showMysteryBox" event calls Show, which builds the content from contentPrefab once,
 * hides UIToDisable and plays the box intro. When the intro spin ends, StartFlying starts an idle
 * sway and bob and begins listening for "openMysteryBox". OpenMysteryBox consumes one box, grants
 * a random reward, plays the reveal and calls Show again three seconds later. Show then shows the
 * next box, or calls End once the count is zero. End tears down the content, restores the hidden
 * UI, runs onHide and registers for the show event again.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityHelpers;
using ExtensionMethods;

public class MysteryBoxScreen : MonoBehaviour
{
    public GameObject contentPrefab;
    public GameObject UIToDisable;
    public GameObject UIPointer;

    /// <summary>
    /// Instance of contentPrefab created on the first Show of a run and destroyed by End.
    /// </summary>
    private GameObject content;
    /// <summary>
    /// Child named "object" of content. It is the target of the spin and shrink, and while it is
    /// non-null Show skips rebuilding the content.
    /// </summary>
    private GameObject obj;
    /// <summary>
    /// Child named "model" of obj. It is the target of the scale, sway, bob and drop tweens.
    /// </summary>
    private GameObject model;
    private GameObject rays;
    public MysteryBoxItem mysteryBox;
    /// <summary>
    /// Callback that End runs once. Show may wrap it so that paused MessageOnEnable components
    /// resume before the caller's code runs.
    /// </summary>
    private System.Action onHide;

    public AudioClip openScreenSound;
    public AudioClip showItemSound;

    private UIWidget tapToOpen;
    /// <summary>
    /// The fade-in and the endless blink of the tap-to-open prompt. Each sets itself back to null
    /// in its onAbort, so OpenMysteryBox aborts only live ones.
    /// </summary>
    private UnityHelpers.Action tapToOpenAction1;
    private UnityHelpers.Action tapToOpenAction2;

    private UIWidget youGot;
    /// <summary>
    /// Running fade sequence of the reward text. It is cleared when it ends or is aborted, so a new
    /// reveal can abort an old one first.
    /// </summary>
    private UnityHelpers.Action youGotAction;

    /// <summary>
    /// Rest rotation of the Bone002 child, captured on the first open. Later ShowOneBox calls put
    /// it back, so each box starts from it.
    /// </summary>
    private Quaternion originalBoneRotation = Quaternion.identity;
    /// <summary>
    /// The model's starting local rotation. Identity counts as not captured yet, so a model that
    /// truly rests at identity is read again on every box.
    /// </summary>
    private Quaternion originalRotation = Quaternion.identity;
    /// <summary>
    /// Needed because identity is a valid bone rotation and can't mark "not saved".
    /// </summary>
    private bool originalBoneRotationSaved;
    /// <summary>
    /// Model position taken before the bob starts. HideBox drops the model and then restores this
    /// position, so the next box appears in the same spot.
    /// </summary>
    private Vector3 modelOrgPos = Vector3.zero;
    private GameObject reward;

    public static char sep = Path.AltDirectorySeparatorChar;
    /// <summary>
    /// Resources.Load path prefix. OpenMysteryBox appends a reward's mysteryBoxItemName to it.
    /// </summary>
    public static string pathToRewards = "Prefabs" + sep + "itemsForMysteryBox" + sep;

    void OnEnable()
    {
        // Show unregisters itself while a sequence runs and End registers it again, so only one
        // sequence answers the event at a time.
        EvtBase<EvtDelegate<System.Action>>.Register("showMysteryBox", Show);
        if (UIPointer != null)
        {
            UIPointer.SetActive(false);
        }
    }

    void OnDisable()
    {
        EvtBase<EvtDelegate<System.Action>>.Unregister("showMysteryBox", Show);
        UnregisterForOpenBox();
        // Clearing onHide means a sequence cut short by disabling never runs its callback.
        // Aborting both targets stops the endless sway and bob loops.
        onHide = null;
        UnityHelpers.ActionManager.AbortTarget(obj);
        UnityHelpers.ActionManager.AbortTarget(model);
    }

    void Start()
    {
    }

    /// <summary>
    /// Called only when the intro spin finishes, so the open event is ignored during the intro. It
    /// re-enables the colliders on content's direct children.
    /// </summary>
    void RegisterForOpenBox()
    {
        EvtBase<EvtDelegate>.Register("openMysteryBox", OpenMysteryBox);
        if (content == null)
        {
            DDebug.LogWarning("MysteryBox content is null ");
            return;
        }

        foreach (Transform child in content.transform)
        {
            Collider col = child.GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = true;
            }
        }
    }

    /// <summary>
    /// Called at the start of OpenMysteryBox, so a second open event can't consume another box
    /// during the reveal. OnDisable also calls it.
    /// </summary>
    void UnregisterForOpenBox()
    {
        EvtBase<EvtDelegate>.Unregister("openMysteryBox", OpenMysteryBox);
        if (content == null)
        {
            DDebug.LogWarning("MysteryBox content is null ");
            return;
        }

        foreach (Transform child in content.transform)
        {
            Collider col = child.GetComponent<Collider>();
        }
    }

    /// <summary>
    /// Entry point for each box. It is called both by the event and by the reveal's delayed
    /// callback, which passes the current onHide back in.
    /// </summary>
    void Show(System.Action _onHide)
    {
        onHide = _onHide;
        // Keeps a second show event from restarting a running sequence. End registers the handler
        // again.
        EvtBase<EvtDelegate<System.Action>>.Unregister("showMysteryBox", Show);

        // The count is read again on every call. With 2 boxes, the first Show sees 2 and the next
        // sees 1. After the second open it sees 0 and goes to End.
        int amount = PersistentDataAccessors.AmountOfItem(mysteryBox);
        DDebug.Log("AMOUNT OF MYSTERY BOX IS " + amount);
        
        if (
                amount > 0 &&
                contentPrefab != null
            )
        {
            AudioSource aS = this.gameObject.SafeComponent<AudioSource>();
            aS.PlayOneShot(openScreenSound);

            // Content is built only on the first box of a run. End sets obj to null, so the next
            // run builds it again.
            if (obj == null)
            {
                content = Instantiate(contentPrefab) as GameObject;
                content.transform.parent = this.transform;
                content.transform.localScale = contentPrefab.transform.localScale;
                content.transform.localRotation = contentPrefab.transform.localRotation;
                content.transform.localPosition = Vector3.zero;
                
                // Pauses the MessageOnEnable components under UIToDisable and wraps onHide so they
                // resume before any original callback.
                if(UIToDisable != null && UIToDisable.activeSelf)
                {
                    List<MessageOnEnable> messages = UIToDisable.GetComponentSOnSelfOrInChilds<MessageOnEnable>();
                    if (messages != null && messages.Count > 0)
                    {
                        if (onHide == null)
                        {
                            onHide = delegate
                            {
                                foreach (MessageOnEnable message in messages)
                                {
                                    message.Resume();
                                }
                            };
                        }
                        else
                        {
                            // The caller's callback is held in a local so the wrapper can call it
                            // after resuming the messages.
                            System.Action orgOnHide = _onHide;
                            onHide = delegate
                            {
                                foreach (MessageOnEnable message in messages)
                                {
                                    message.Resume();
                                }

                                orgOnHide();
                            };
                        }

                        foreach (MessageOnEnable message in messages)
                        {
                            message.Pause();
                        }
                    }
                    
                    UIToDisable.SetActive(false);
                }

                obj = content.FindGameObjectWithNameInChilds("object");
                rays = this.gameObject.FindGameObjectWithNameInChilds("rays");
                // The rays stay hidden until a box is opened.
                rays.SetActive(false);
            }

            ShowOneBox();
        }
        else
        {
            // Reached when no boxes remain or contentPrefab is missing. End still restores the UI
            // and runs onHide.
            End();
        }
    }

    /// <summary>
    /// Plays the intro for one box. It fades in the tap prompt and starts its blink, spins obj, and
    /// eases model from identity rotation and unit scale to its saved rotation at 300x scale. The
    /// spin, rotation and scale all last time (1.4 s), so they finish together, and StartFlying
    /// follows the spin.
    /// </summary>
    void ShowOneBox()
    {
        float time = 1.4f;
        if (obj != null)
        {
            GameObject background = this.gameObject.FindGameObjectWithNameInChilds("background");
            UIKeyboardCtrlManager.setSelectButton(background);

            GameObject winObj = this.gameObject.FindGameObjectWithNameInChilds("you got");
            // Hides the reward text left over from the previous box.
            winObj.GetComponent<UIWidget>().alpha = 0.0f;

            GameObject tapToOpenGO = this.gameObject.FindGameObjectWithNameInChilds("tap to open");
            tapToOpen = tapToOpenGO.GetComponent<UIWidget>();
            tapToOpen.alpha = 0.0f;

            NGUIHelpers.RefreshPanelForGameObject(content);

            {
                FadeUIPanelTo fadeTo = new FadeUIPanelTo(1.0f, 2.0f);
                // On abort the field is cleared and the prompt alpha is reset. OpenMysteryBox's
                // Abort call therefore hides the prompt, and later null checks skip it.
                fadeTo.onAbort = delegate
                {
                    tapToOpenAction1 = null;
                    tapToOpen.alpha = 0.0f;
                    NGUIHelpers.RefreshPanelForGameObject(tapToOpenGO);
                };
                tapToOpenAction1 = fadeTo;
                fadeTo.Start(tapToOpenGO);
            }

            {
                GameObject clone = tapToOpenGO.FindGameObjectWithNameInChilds("label - outline");

                // The loop fades the outline label to alpha 0 and then back to 1, 0.5 s each. That
                // is a 1 s blink, repeated until aborted.
                FadeUIWidgetTo fadeIn = new FadeUIWidgetTo(0.0f, 0.5f);
                FadeUIWidgetTo fadeOut = new FadeUIWidgetTo(1.0f, 0.5f);

                Sequence sequence = new Sequence(fadeIn, fadeOut);
                RepeatForever repeat = new RepeatForever(sequence);
                tapToOpenAction2 = repeat;
                tapToOpenAction2.onAbort = delegate
                {
                    tapToOpenAction2 = null;
                    tapToOpen.alpha = 0.0f;
                    NGUIHelpers.RefreshPanelForGameObject(tapToOpen.gameObject);
                };
                tapToOpenAction2.Start(clone);
            }

            model = obj.FindGameObjectWithNameInChilds("model");
            if (originalRotation == Quaternion.identity)
            {
                originalRotation = model.transform.localRotation;
            }

            // Puts the bone back to the rest rotation saved on the first open, undoing the
            // previous box's tilt.
            if (originalBoneRotationSaved)
            {
                GameObject boneGO = model.FindGameObjectWithNameInChilds("Bone002");
                boneGO.transform.localRotation = originalBoneRotation;
            }

            model.transform.localRotation = Quaternion.identity;
            model.transform.localScale = Vector3.one;
            ActionInterval r = new RotateQuaternionSpherically(originalRotation, time, true);
            r = new EaseExponentialOut(r);

            ActionInterval s = new ScaleTo(Vector3.one * 300.0f, time, false);
            s = new EaseExponentialOut(s);

            r.Start(model);
            s.Start(model);

            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;
            // -Vector3.up * 360 * 3 is -1080 degrees about Y, three full turns eased out over 1.4
            // s.
            ActionInterval flyMoveBy = new RotateBy(-Vector3.up * 360.0f * 3.0f, time);
            flyMoveBy = new EaseExponentialOut(flyMoveBy);

            // StartFlying runs only after the spin ends, which is also when opening becomes
            // possible.
            ActionInstant call = new Call(StartFlying);

            Sequence sequenceFlying = new Sequence(flyMoveBy, call);

            sequenceFlying.Start(obj);
        }
    }

    /// <summary>
    /// Enables opening and records the model's resting position. It then starts two endless loops
    /// on model. The sway is +5° twice and -5° twice about Y at 0.9 s per step, a 3.6 s cycle. The
    /// bob is 6 units up twice and down twice, so each cycle nets zero rotation (+10 -10) and zero
    /// movement (+12 -12).
    /// </summary>
    private void StartFlying()
    {
        RegisterForOpenBox();
        modelOrgPos = model.transform.localPosition;
        float delay = 0.9f;
        ActionInterval r0 = new EaseSine01Concave(new RotateBy(Vector3.up * 5.0f, delay));
        ActionInterval r1 = new EaseSine01Convex(new RotateBy(Vector3.up * 5.0f, delay));
        ActionInterval r2 = new EaseSine01Concave(new RotateBy(-Vector3.up * 5.0f, delay));
        ActionInterval r3 = new EaseSine01Convex(new RotateBy(-Vector3.up * 5.0f, delay));
        Sequence sequence = new Sequence(r0, r1, r2, r3);
        RepeatForever repeat = new RepeatForever(sequence);

        repeat.Start(model);

        delay = 0.337934f;
        float dist = 6.0f;
        ActionInterval move0 = new EaseSine01Concave(new MoveLocalBy(Vector3.up * dist, delay));
        ActionInterval move1 = new EaseSine01Convex(new MoveLocalBy(Vector3.up * dist, delay));
        ActionInterval move2 = new EaseSine01Concave(new MoveLocalBy(-Vector3.up * dist, delay));
        ActionInterval move3 = new EaseSine01Convex(new MoveLocalBy(-Vector3.up * dist, delay));
        sequence = new Sequence(move0, move1, move2, move3);
        repeat = new RepeatForever(sequence);

        repeat.Start(model);
    }

    /// <summary>
    /// Plays the reveal sound and stops every tween on obj and model. Without the abort, the
    /// endless loops would keep moving the model. It then shrinks obj to zero and drops model 900
    /// units over 0.5 s. Finally it restores modelOrgPos so the next ShowOneBox starts from the
    /// rest spot.
    /// </summary>
    private void HideBox()
    {
        AudioSource aS = this.gameObject.SafeComponent<AudioSource>();
        aS.PlayOneShot(showItemSound);

        ActionManager.AbortTarget(obj);
        ActionManager.AbortTarget(model);
        float time = 0.5f;
        ActionInterval s = new ScaleTo(Vector3.zero, time, false);
        s = new EaseExponentialOut(s);

        Sequence sequence = new Sequence(s);
        sequence.Start(obj);

        ActionInterval move = new MoveLocalBy(Vector3.down * 900.0f, time);
        move = new EaseExponentialOut(move);
        Sequence sequence2 = new Sequence(move, new Call(delegate
        {
            model.transform.localPosition = modelOrgPos;
        }));

        sequence2.Start(model);
    }

    /// <summary>
    /// Destroying content and nulling obj force the next Show to rebuild. onHide runs once and is
    /// cleared, and then the show event is registered again.
    /// </summary>
    private void End()
    {
        if(UIPointer != null)
        {
            UIPointer.SetActive(true);
        }

        UIKeyboardCtrlManager.selectDefaultButton(0.1f);

        Destroy(content);
        obj = null;
        model = null;
        rays = null;
        tapToOpen = null;

        if(UIToDisable != null)
        {
            UIToDisable.SetActive(true);
        }

        if(onHide != null)
        {
            onHide();
        }
        onHide = null;

        // Frees assets no longer referenced, such as reward prefabs loaded through Resources.Load.
        Resources.UnloadUnusedAssets();

        EvtBase<EvtDelegate<System.Action>>.Register("showMysteryBox", Show);
    }

    /// <summary>
    /// Handles the open event. It stops listening, so it runs once per box, and it hides and aborts
    /// the tap prompt. It then tries to consume a box, and if that fails it only runs HideBox.
    /// </summary>
    private void OpenMysteryBox()
    {
        UnregisterForOpenBox();
        GameObject clone = this.gameObject.FindGameObjectWithNameInChilds("tap to open");
        tapToOpen = clone.GetComponent<UIWidget>();
        tapToOpen.alpha = 0.0f;

        if (tapToOpenAction1 != null)
        {
            tapToOpenAction1.Abort();
        }

        if (tapToOpenAction2 != null)
        {
            tapToOpenAction2.Abort();
        }

        if (PersistentDataAccessors.ConsumeItem(mysteryBox))
        {
            Evt.Dispatch("mysteryBoxOpen");

            bool isCoinBooster = ScoreManager.Instance.CoinBoosterPurchased;
            CoinBooster cbItem = ScoreManager.Instance.coinBoosterItem;

            int amountToWin = 0;
            GearItem rewardItem = mysteryBox.RandomObject(out amountToWin);
            if (rewardItem != null)
            {
                // Coin rewards are multiplied by the booster multiplier truncated to int. For
                // example, 50 coins with a multiplier of 2.5 gives 50 * 2 = 100.
                if (isCoinBooster && rewardItem is CoinItem)
                {
                    amountToWin = amountToWin * (int) cbItem.multiplier;
                }

                // The reward is granted before the event is dispatched, so listeners see the
                // updated amount.
                PersistentDataAccessors.AddItemFree(rewardItem, amountToWin);

                Evt<GearItem, int>.Dispatch("geItemFromMysteryBox", rewardItem, amountToWin);
                // This local obj shadows the field. The this.obj used below is the box node, whose
                // position places the reward.
                GameObject obj = Resources.Load(pathToRewards + rewardItem.mysteryBoxItemName, typeof(GameObject)) as GameObject;
                if (obj != null)
                {
                    reward = Instantiate(obj) as GameObject;
                    reward.transform.parent = this.transform;
                    reward.transform.localScale = obj.transform.localScale;
                    reward.transform.localRotation = obj.transform.localRotation;
                    // Takes the box's world position, then sets local Y to 0 under this object.
                    reward.transform.position = this.obj.transform.position;
                    Vector3 localPos = reward.transform.localPosition;
                    localPos.y = 0.0f;
                    reward.transform.localPosition = localPos;
                }
                obj = null;
            }

            GameObject bone = model.FindGameObjectWithNameInChilds("Bone002");

            // Without the bone there is no tilt or reveal, only HideBox.
            if (bone == null)
            {
                HideBox();
            }
            else
            {
                if (!originalBoneRotationSaved)
                {
                    originalBoneRotationSaved = true;
                    originalBoneRotation = bone.transform.localRotation;
                }

                // Two 0.2 s steps tilt the bone 40° and then 80° about X from its rest angles.
                // HideBox follows at 0.22 s, just after the tilt ends.
                ActionInterval action0 = new RotateLocalTo(originalBoneRotation.eulerAngles + Vector3.right * 40.0f, 0.2f);
                action0 = new EaseSine01Concave(action0);

                ActionInterval action1 = new RotateLocalTo(originalBoneRotation.eulerAngles + Vector3.right * 80.0f, 0.2f);
                action1 = new EaseSine01Convex(action1);

                Sequence sequence = new Sequence(action0, action1);
                sequence.Start(bone);
                Delayed.Call(0.22f, HideBox, this.obj);

                // Rewards without a UIPanel are scaled x3, moved to local z -300 and spun one turn
                // over 2 s. Panel rewards instead grow from zero to unit scale over 1 s.
                if(reward != null && reward.GetComponent<UIPanel>() == null)
                {
                    ActionInterval scaleAction = new ScaleBy(Vector3.one * 3.0f, 0.4f, false);
                    scaleAction.Start(reward);

                    Vector3 tmpV = reward.transform.localPosition;
                    tmpV.z = -300.0f;
                    ActionInterval moveAction = new MoveLocalTo(tmpV, 0.4f, false);
                    moveAction.Start(reward); 

                    ActionInterval rotate = new RotateBy(Vector3.up * 360.0f * 1.0f, 2);
                    rotate = new EaseExponentialOut(rotate);
                    rotate.Start(reward);
                }
                else if (reward != null)
                {
                    reward.transform.localScale = Vector3.zero;
                    ActionInterval appear = new ScaleTo(Vector3.one, 1.0f, false);
                    appear = new EaseExponentialOut(appear);
                    appear.Start(reward);
                }

                rays.SetActive(true);
                UIWidget rayWidget = rays.GetComponent<UIWidget>();
                rayWidget.alpha = 0.0f;

                // The rays fade to alpha 0.3 in 0.3 s and turn 90° about Z over 3 s.
                FadeUIPanelTo fadeTo = new FadeUIPanelTo(0.3f, 0.3f);
                fadeTo.Start(rays);

                RotateBy rotateTo = new RotateBy(Vector3.forward * 90, 3.0f);
                rotateTo.Start(rays);

                // After 3 s the rays are hidden and the reward is destroyed. Show is then called
                // with the current onHide, which shows the next box or ends the run.
                Delayed.Call(3.0f, delegate
                {
                    rays.SetActive(false);
                    if (reward != null)
                    {
                        Destroy(reward);
                        reward = null;
                    }
                    Show(onHide);

                }, this.gameObject);

                // The "you got" text is shown only for a positive amount. Any running fade is
                // aborted first. The sequence lasts 0.2 + 1.6 + 0.2 = 2.0 s.
                if (rewardItem != null && amountToWin > 0)
                {
                    GameObject tmp = this.gameObject.FindGameObjectWithNameInChilds("you got");
                    tmp.GetComponent<UIText>().text = string.Format(Localization.Get("YOU GOT {0} {1}"),
                                                                        amountToWin, Localization.Get(rewardItem.ToString()));
                    youGot = tmp.GetComponent<UIWidget>();
                    youGot.alpha = 0.0f;
                    if (youGotAction != null)
                    {
                        youGotAction.Abort();
                    }

                    FadeUIPanelTo fadeMsgTo = new FadeUIPanelTo(1.0f, 0.2f);
                    DelayTime wait = new DelayTime(1.6f);
                    FadeUIPanelTo fadeMsgTo2 = new FadeUIPanelTo(0.0f, 0.2f);
                    Call call = new Call(delegate
                    {
                        youGotAction = null;
                    });

                    Sequence youGotSeq = new Sequence(fadeMsgTo, wait, fadeMsgTo2, call);
                    youGotSeq.onAbort = delegate
                    {
                        youGotAction = null;
                    };

                    youGotAction = youGotSeq;
                    youGotAction.Start(tmp);
                }
            }
        }
        else
        {
            // Reached when no box could be consumed.
            HideBox();
        }
    }
}
