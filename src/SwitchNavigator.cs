/*
 * Moves a list of item graphics between five anchor points (centre, left and right border, left
 * and right hidden) as a carousel that shows one item at a time. Init caches the anchors from
 * named children of navigatePoints. StretchItems lays out the starting row. SwitchToLeft and
 * SwitchToRight move one page per call and handle several pages by calling themselves again.
 * MoveItemsFreely drags the visible items and RestoreOriginalPositions springs them back.
 * itemsGraphics must be filled, and Init (also called from Start) must have run, before layout.
 * currentItem and switchInProgress are shared state that delayed callbacks change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ExtensionMethods;

public class SwitchNavigator: MonoBehaviour
{
    /// <summary>
    /// Filled from code, not the inspector. Index 0 starts at the centre.
    /// </summary>
    [NonSerialized][HideInInspector]
    public List<GameObject> itemsGraphics;
    public GameObject navigatePoints;
    /// <summary>
    /// Set while an animated switch or restore runs, and cleared only by a delayed callback.
    /// SwitchToLeft, SwitchToRight, MoveItemsFreely and RestoreOriginalPositions refuse to act
    /// while it is set.
    /// </summary>
    private bool switchInProgress;

    public float switchDuration = 0.3f;
    public string pointCenterName = "pointCenter";
    public string pointLeftBorderName = "pointLeftBorder";
    public string pointRightBorderName = "pointRightBorder";
    public string pointLeftHiddenName = "pointLeftHidden";
    public string pointRightHiddenName = "pointRightHidden";

    public int currentItem { get; private set; }

    public GameObject CurrentItemGraphic 
    {
        get
        {
            return itemsGraphics[currentItem];
        }
    }

    public Vector3 pointCenter { get; private set; }
    public Vector3 pointLeftBorder { get; private set; }
    public Vector3 pointRightBorder { get; private set; }
    public Vector3 pointLeftHidden { get; private set; }
    public Vector3 pointRightHidden { get; private set; }

    public delegate void OnSwitchEnd();
    /// <summary>
    /// Called a third of the way into every single-page animated step, which includes the last step
    /// of a multi-page run, right after currentItem changes. It has no null check, so it needs a
    /// handler before any animated switch.
    /// </summary>
    public OnSwitchEnd onSwitchEnd;

    public delegate void OnSwitchImmediatelly();
    /// <summary>
    /// Called after the last instant step, also without a null check.
    /// </summary>
    public OnSwitchImmediatelly onSwitchImmediatelly;

    private bool inited = false;
    /// <summary>
    /// Runs only once. The cached values are local positions that are later written straight into
    /// item localPositions, so they only line up when the items share the anchors' parent space.
    /// </summary>
    public void Init()
    {
        if (inited)
        {
            return;
        }
        inited = true;

        pointCenter = navigatePoints.FindGameObjectWithNameInChilds(pointCenterName).transform.localPosition;
        pointLeftBorder = navigatePoints.FindGameObjectWithNameInChilds(pointLeftBorderName).transform.localPosition;
        pointRightBorder = navigatePoints.FindGameObjectWithNameInChilds(pointRightBorderName).transform.localPosition;
        pointLeftHidden = navigatePoints.FindGameObjectWithNameInChilds(pointLeftHiddenName).transform.localPosition;
        pointRightHidden = navigatePoints.FindGameObjectWithNameInChilds(pointRightHiddenName).transform.localPosition;
    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Item 0 goes to the centre. Item 1 goes half its widget width to the right of the right
    /// border. Every later item is parked at the right hidden point and deactivated. currentItem is
    /// not reset here.
    /// </summary>
    public void StretchItems()
    {
        int cnt = 0;

        foreach (GameObject itemGraphic in itemsGraphics)
        {
            UIWidget wgt = SpriteFromObject(itemGraphic);

            Vector3 localPos = Vector3.zero;

            if (cnt == 0)
            {
                localPos = pointCenter;
            }
            else if (cnt == 1)
            {
                localPos = pointRightBorder + new Vector3(wgt.transform.localScale.x * 0.5f, 0, 0);
            }
            else if (cnt > 1)
            {
                localPos = pointRightHidden;
                itemGraphic.SetActive(false);
            }

            itemGraphic.transform.localPosition = localPos;
            cnt++;

            MarkAsChangedRecursive(itemGraphic);
        }
    }

    /// <summary>
    /// Returns the object's own UIWidget, or else the first direct child that has one, or else
    /// null.
    /// </summary>
    private UIWidget SpriteFromObject(GameObject obj)
    {
        UIWidget wgt = obj.GetComponent<UIWidget>();
        if (wgt == null)
        {
            foreach (Transform child in obj.transform)
            {
                wgt = child.gameObject.GetComponent<UIWidget>();
                if (wgt)
                {
                    break;
                }
            }
        }
        return wgt;
    }

    /// <summary>
    /// Shared signature that lets each switch method choose animated or instant movement once.
    /// alignment (-1, 0 or 1) shifts the target by half the widget's x scale.
    /// </summary>
    private delegate void Swipe(int index, int alignment, bool deactivate, Vector3 point, int pages, float velocityMult = 1.0f);

    /// <summary>
    /// A multi-page run uses the square of the pages left. With switchDuration 0.3 and 3 pages, the
    /// steps last 0.3/9, then 0.3/4, then 0.3, so the run starts fast and ends on a full eased
    /// step.
    /// </summary>
    private float ComputeDuration(int pages)
    {
        if (pages > 1)
        {
            pages = Mathf.RoundToInt(Mathf.Pow(pages, 2));
        }


        return switchDuration / pages; 
    }

    /// <summary>
    /// The item is activated, moved to its target, and then, if deactivate is set, switched off by
    /// the closing Call. repeat runs MarkAsChangedRecursive on the item alongside the move until
    /// that Call aborts it.
    /// </summary>
    private void SwipeItem(int index, int alignment, bool deactivate, Vector3 point, int pages = 1, float velocityMult = 1.0f)
    {
        GameObject itemGraphic = itemsGraphics[index];
        UIWidget wgt = SpriteFromObject(itemGraphic);
        UnityHelpers.Schedule repeat = new UnityHelpers.Schedule(new UnityHelpers.Call(delegate()
                                                                                       {
                                                                                           MarkAsChangedRecursive(itemGraphic);
                                                                                       }));
        itemGraphic.SetActive(true);

        // With a widget x scale of 200 and alignment 1, the target is point + (100,0,0). Alignment
        // -1 puts it the same distance to the left.
        Vector3 posTarget = point + new Vector3(wgt.transform.localScale.x * 0.5f * alignment, 0, 0);

        float duration = ComputeDuration(pages);

        UnityHelpers.MoveLocalTo moveTo = new UnityHelpers.MoveLocalTo(posTarget, duration * velocityMult, false);
        UnityHelpers.Call call = new UnityHelpers.Call(delegate()
                                                        {
                                                            if (deactivate)
                                                            {
                                                                itemGraphic.SetActive(false);
                                                            }
                                                            repeat.Abort();
                                                        });

        UnityHelpers.ActionInterval moveToEase = null;
        // Only a single-page step eases out. Intermediate pages move linearly.
        if (pages == 1)
        {
            moveToEase = new UnityHelpers.EaseExponentialOut(moveTo);
        }
        else 
        {
            moveToEase = moveTo;

        }

        var seq = new UnityHelpers.Sequence(moveToEase, call);
        seq.Start(itemGraphic);

        repeat.Start(itemGraphic);
    }

    private void SwipeItemImmediatelly(int index, int alignment, bool deactivate, Vector3 point, int pages = 1, float velocityMult = 1.0f)
    {
        GameObject itemGraphic = itemsGraphics[index];
        UIWidget wgt = SpriteFromObject(itemGraphic);

        Vector3 posTarget = point + new Vector3(wgt.transform.localScale.x * 0.5f * alignment, 0, 0);

        itemGraphic.SetActive(true);
        itemGraphic.transform.localPosition = posTarget;

        MarkAsChangedRecursive(itemGraphic);

        if (deactivate)
        {
            itemGraphic.SetActive(false);
        }
    }

    /// <summary>
    /// Advances to the next item, so the row slides left. pages is first clamped so that
    /// currentItem + pages never passes the last index. For example, 5 items, currentItem 3 and
    /// pages 3 give pages 1. At the last item the clamp gives 0, and the guard below rejects that
    /// case.
    /// </summary>
    public bool SwitchToLeft(int pages = 1, bool immediatelly = false, bool ease = true)
    {
        if (currentItem + pages > itemsGraphics.Count - 1)
        {
            pages = (itemsGraphics.Count - 1) - currentItem;
        }

        int _pages = pages;
        if (!switchInProgress && (currentItem >= 0 && currentItem < itemsGraphics.Count - 1))
        {
            Swipe swipe;
            if (immediatelly)
            {
                swipe = SwipeItemImmediatelly;
            }
            else
            {
                swipe = SwipeItem;
            }

            // The previous item hides on the left and is deactivated, the current one moves to sit
            // left of the left border, the next one takes the centre, and the one after that moves
            // to the right of the right border.
            if (currentItem - 1 >= 0)
                swipe(currentItem - 1, 0, true, pointLeftHidden, pages);

            swipe(currentItem, -1, false, pointLeftBorder, pages);

            if (currentItem + 1 < itemsGraphics.Count)
                swipe(currentItem + 1, 0, false, pointCenter, pages);

            if (currentItem + 2 < itemsGraphics.Count)
                swipe(currentItem + 2, 1, false, pointRightBorder, pages);

            // In instant mode the flag is never set, so the recursive call for the remaining pages
            // runs at once. Only the last step fires onSwitchImmediatelly.
            if (immediatelly)
            {
                currentItem++;
                if (pages == 1)
                    onSwitchImmediatelly();
                else
                    SwitchToLeft(_pages - 1, immediatelly, ease);
            }
            else
            {
                // For a single page, currentItem moves at 0.33 of the duration but the lock stays
                // until the duration ends. For several pages, each step increments currentItem,
                // unlocks, and starts the next step when its time ends.
                switchInProgress = true;
                float duration = ComputeDuration(pages);


                if (pages == 1)
                {
                    UnityHelpers.Delayed.Call(duration, delegate()
                                                              {
                                                                  switchInProgress = false;
                                                              }, this.gameObject);
                }
                else
                {
                    UnityHelpers.Delayed.Call(duration, delegate()
                                                              {
                                                                  currentItem++;
                                                                  switchInProgress = false;
                                                                  SwitchToLeft(_pages - 1, immediatelly);
                                                              }, this.gameObject);
                }

                if (pages == 1)
                {
                    UnityHelpers.Delayed.Call(duration * 0.33f, delegate()
                                                                {
                                                                    currentItem++;
                                                                    onSwitchEnd();
                                                                }, this.gameObject);
                }
            }

            return true;
        }



        return false;
    }

    /// <summary>
    /// Mirror of SwitchToLeft: it goes back one item, so the row slides right, and pages is clamped
    /// to currentItem. velocityMult scales every tween and delay.
    /// </summary>
    public bool SwitchToRight(int pages = 1, bool immediatelly = false, bool ease = true, float velocityMult = 1.0f)
    {
        if (currentItem - pages < 0)
        {
            pages = currentItem;
        }

        int _pages = pages;
        if (!switchInProgress && (currentItem > 0 && currentItem < itemsGraphics.Count))
        {
            Swipe swipe;
            if (immediatelly)
            {
                swipe = SwipeItemImmediatelly;
            }
            else
            {
                swipe = SwipeItem;
            }
            if (currentItem + 1 < itemsGraphics.Count)
                swipe(currentItem + 1, 0, true, pointRightHidden, pages, velocityMult);

            swipe(currentItem, 1, false, pointRightBorder, pages, velocityMult);

            if ((currentItem - 1 >= 0))
                swipe(currentItem - 1, 0, false, pointCenter, pages, velocityMult);

            if (currentItem - 2 >= 0)
                swipe(currentItem - 2, -1, false, pointLeftBorder, pages, velocityMult);

            if (immediatelly)
            {
                currentItem--;
                if (pages == 1)
                    onSwitchImmediatelly();
                else
                    SwitchToRight(_pages - 1, immediatelly, ease, velocityMult);
            }
            else
            {
                switchInProgress = true;
                float duration = ComputeDuration(pages);

                if (pages == 1)
                {
                    // ComputeDuration(1) equals switchDuration, so this matches the duration the
                    // swipes used.
                    UnityHelpers.Delayed.Call(switchDuration * velocityMult, delegate()
                    {
                        switchInProgress = false;
                    }, this.gameObject);
                }
                else
                {
                    UnityHelpers.Delayed.Call(duration * velocityMult, delegate()
                    {
                        currentItem--;
                        switchInProgress = false;
                        SwitchToRight(_pages - 1, immediatelly, true, velocityMult);
                    }, this.gameObject);
                }

                if (pages == 1)
                {
                    UnityHelpers.Delayed.Call(switchDuration * velocityMult * 0.33f, delegate()
                    {
                        currentItem--;
                        onSwitchEnd();
                    }, this.gameObject);
                }
 
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Drag feedback that accumulates on the current positions. With an offset of 100, the current
    /// item moves 30, the next item 10 and the previous item 5. Nothing is marked changed here, and
    /// RestoreOriginalPositions undoes the drift.
    /// </summary>
    public bool MoveItemsFreely(float offset)
    {
        if (switchInProgress)
        {
            return false;
        }

        int index;

        index = currentItem - 1;
        if (index >= 0)
        {
            GameObject itemGraphicPrev = itemsGraphics[index];
            itemGraphicPrev.transform.localPosition += Vector3.right * offset * 0.05f;
        }

        index = currentItem;
        GameObject itemGraphicMain = itemsGraphics[index];
        itemGraphicMain.transform.localPosition += Vector3.right * offset * 0.3f;
 
        index = currentItem + 1;
        if (index < itemsGraphics.Count)
        {
            GameObject itemGraphicNext = itemsGraphics[index];
            itemGraphicNext.transform.localPosition += Vector3.right * offset * 0.1f;
        }

        return true;
    }

    /// <summary>
    /// Tweens the previous, current and next items back to the left border, the centre and the
    /// right border over 0.2s. If any of them had to move, switching is locked for that same 0.2s.
    /// </summary>
    public bool RestoreOriginalPositions()
    {
        if (switchInProgress)
        {
            return false;
        }
        bool needDelayed = false;

        int index = currentItem - 1;
        if (index >= 0)
        {
            // Compound |= evaluates both sides, so every RestorePosition call runs even after one
            // has returned true.
            needDelayed |= RestorePosition(index, -1, pointLeftBorder);
        }

        index = currentItem;
        needDelayed |= RestorePosition(index, 0, pointCenter);

        index = currentItem + 1;
        if (index < itemsGraphics.Count)
        {
            needDelayed |= RestorePosition(index, 1, pointRightBorder);
        }

        if (needDelayed)
        { 
            switchInProgress = true;
            UnityHelpers.Delayed.Call(0.2f, delegate()
                                            {
                                                switchInProgress = false;
                                            }, this.gameObject);
        }


        return true;
    }

    private bool RestorePosition(int index, int alignment, Vector3 point)
    {
        GameObject itemGraphic = itemsGraphics[index];
        UIWidget wgt = SpriteFromObject(itemGraphic);

        Vector3 posTarget = point + new Vector3(wgt.transform.localScale.x * 0.5f * alignment, 0, 0);
        // Unity's Vector3 inequality tolerates tiny float differences, so an item already in place
        // starts no tween and returns false.
        if (itemGraphic.transform.localPosition != posTarget)
        {
            UnityHelpers.MoveLocalTo moveTo = new UnityHelpers.MoveLocalTo(posTarget, 0.2f, true);
            UnityHelpers.EaseExponentialOut moveToEase = new UnityHelpers.EaseExponentialOut(moveTo);
            moveToEase.Start(itemGraphic);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks the object and all its descendants depth-first, calling MarkAsChanged on every
    /// UIWidget it finds.
    /// </summary>
    public static void MarkAsChangedRecursive(GameObject obj)
    {
        UIWidget widget = obj.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.MarkAsChanged();
        }

        foreach(Transform child in obj.transform)
        {
            MarkAsChangedRecursive(child.gameObject);
        }
    }
}
