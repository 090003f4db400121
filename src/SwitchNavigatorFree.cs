/*
 * Rotates a list of item graphics through an ordered array of slot transforms, taking each slot's
 * world position and local scale. Items beyond the slot count stack on the off-screen slot. Init
 * finds that slot's index. StretchItems lays out the starting order and resets currentItem. Each
 * Switch call shifts every item by one slot with wrap-around, either animated or instantly, and
 * updates currentItem. Init (also called from Start) must run before layout or switching.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ExtensionMethods;

public class SwitchNavigatorFree: MonoBehaviour
{
    [NonSerialized][HideInInspector]
    public List<GameObject> itemsGraphics = new List<GameObject>();
    /// <summary>
    /// Slots in display order. offScreenTransform1 must be one of them.
    /// </summary>
    public Transform[] navigatePointsInOrder;
    public Transform offScreenTransform1;
    /// <summary>
    /// Index of offScreenTransform1 in navigatePointsInOrder. The last match wins, and it stays 0
    /// if there is none.
    /// </summary>
    private int offScreen1;
    private bool switchInProgress = false;

    public float switchDuration = 0.3f;

    public int currentItem { get; private set; }

    public delegate void OnSwitchEnd();
    [NonSerialized][HideInInspector]
    public OnSwitchEnd onSwitchEnd;

    public delegate void OnSwitchImmediatelly();
    [NonSerialized][HideInInspector]
    public OnSwitchImmediatelly onSwitchImmediatelly;

    private bool inited = false;
    public void Init()
    {
        if (inited)
        {
            return;
        }
        inited = true;

        for (int i = 0; i < navigatePointsInOrder.Length; i++)
        {
            if (offScreenTransform1 == navigatePointsInOrder[i])
            {
                offScreen1 = i;
            }
        }
    }

    void Start()
    {
        Init();
    }

    public void StretchItems()
    {
        if (itemsGraphics == null || navigatePointsInOrder == null)
        {
            return;
        }

        // A negative surplus only logs an error and layout continues.
        int itemsOffscreen = itemsGraphics.Count - navigatePointsInOrder.Length;
        if (itemsOffscreen < 0)
        {
            TestFlightUnity.PassCheckpointWithLogError("Amount of graphic items should be grather than " + itemsGraphics.Count);
        }
        int cnt = 0;

        foreach (GameObject itemGraphic in itemsGraphics)
        {
            int navigatePointsOrderedIndex;
            // Example with 5 slots, offScreen1 2 and 8 items, so the surplus is 3: items 0 and 1
            // take slots 0 and 1, items 2 to 5 all stack on slot 2, and items 6 and 7 take slots 3
            // and 4.
            if (cnt < offScreen1)
            {
                navigatePointsOrderedIndex = cnt;
            }
            else if (cnt - offScreen1 <= itemsOffscreen)
            {
                navigatePointsOrderedIndex = offScreen1;
            }
            else
            {
                navigatePointsOrderedIndex = cnt - itemsOffscreen;
            }

            Vector3 localPos = navigatePointsInOrder[navigatePointsOrderedIndex].position;
            Vector3 localScale = navigatePointsInOrder[navigatePointsOrderedIndex].localScale;

            itemGraphic.transform.position = localPos;
            itemGraphic.transform.localScale = localScale;
            cnt++;

            MarkAsChangedRecursive(itemGraphic);
        }
        currentItem = 0;
    }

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

    private delegate void Swipe(GameObject graphic, int alignment, bool deactivate, Vector3 point, Vector3 scale);

    /// <summary>
    /// Position and scale tween together, both easing out over switchDuration. The closing Call
    /// deactivates the item if asked and aborts repeat. alignment is not used.
    /// </summary>
    private void SwipeItem(GameObject itemGraphic, int alignment, bool deactivate, Vector3 point, Vector3 scale)
    {
        UnityHelpers.Schedule repeat = new UnityHelpers.Schedule(new UnityHelpers.Call(delegate()
        {
            MarkAsChangedRecursive(itemGraphic);
        }));
        itemGraphic.SetActive(true);

        UnityHelpers.MoveTo moveTo = new UnityHelpers.MoveTo(point, switchDuration, true);
        UnityHelpers.ScaleTo scaleTo = new UnityHelpers.ScaleTo(scale, switchDuration, true);
        UnityHelpers.EaseExponentialOut moveToEase = new UnityHelpers.EaseExponentialOut(moveTo);
        UnityHelpers.EaseExponentialOut scaleToEase = new UnityHelpers.EaseExponentialOut(scaleTo);

        UnityHelpers.Call call = new UnityHelpers.Call(delegate()
        {
            if (deactivate)
            {
                itemGraphic.SetActive(false);
            }
            repeat.Abort();
        });

        var simul = new UnityHelpers.Simultaneity(moveToEase, scaleToEase);
        var seq = new UnityHelpers.Sequence(simul, call);
        seq.Start(itemGraphic);

        repeat.Start(itemGraphic);
    }

    private void SwipeItemImmediatelly(GameObject itemGraphic, int alignment, bool deactivate, Vector3 point, Vector3 scale)
    {
        Vector3 posTarget = point;

        itemGraphic.SetActive(true);
        itemGraphic.transform.position = posTarget;
        itemGraphic.transform.localScale = scale;

        MarkAsChangedRecursive(itemGraphic);

        if (deactivate)
        {
            itemGraphic.SetActive(false);
        }
    }

    /// <summary>
    /// prev true means a step of -1, false means a step of +1.
    /// </summary>
    public bool Switch(bool prev = false, bool immediatelly = false)
    {
        int direction;
        if (prev)
        {
            direction = -1;
        }
        else
        {
            direction = 1;
        }

        return Switch(direction, immediatelly);
    }

    public bool Switch(int offset = 1, bool immediatelly = false)
    {
        if (itemsGraphics == null || navigatePointsInOrder == null)
        {
            return false;
        }

        return SwitchCommon(immediatelly, offset);
    }

    /// <summary>
    /// Only acts when no animated switch is running. Both modes apply the same slot mapping as
    /// StretchItems, starting from a shifted rank.
    /// </summary>
    public bool SwitchCommon(bool immediatelly, int offset)
    {
        if (!switchInProgress)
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

            int itemsOffscreen = itemsGraphics.Count - navigatePointsInOrder.Length;
            if (itemsOffscreen < 0)
            {
                TestFlightUnity.PassCheckpointWithLogError("Amount of graphic items should be grather than " + itemsGraphics.Count);
            }

            // Wraps by at most one lap, so from the last index +1 goes to 0 and from 0 -1 goes to
            // the last index.
            int currentItemTmp = currentItem + offset;
            if (currentItemTmp >= itemsGraphics.Count)
            {
                currentItemTmp = 0;
            }
            if (currentItemTmp < 0)
            {
                currentItemTmp = itemsGraphics.Count - 1;
            }
            // Item k takes the slot for rank (currentItem + offset + k) wrapped around. With 8
            // items, currentItem 0 and offset 1, item 0 moves to slot 1 and item 7 takes slot 0.
            foreach (GameObject itemGraphic in itemsGraphics)
            {
                int navigatePointsOrderedIndex;
                if (currentItemTmp < offScreen1)
                {
                    navigatePointsOrderedIndex = currentItemTmp;
                }
                else if (currentItemTmp - offScreen1 <= itemsOffscreen)
                {
                    navigatePointsOrderedIndex = offScreen1;
                }
                else
                {
                    navigatePointsOrderedIndex = currentItemTmp - itemsOffscreen;
                }
                Vector3 localPos = navigatePointsInOrder[navigatePointsOrderedIndex].position;
                Vector3 localScale = navigatePointsInOrder[navigatePointsOrderedIndex].localScale;
                // These items are placed at once instead of tweened: on a forward step, those
                // landing on the slot just after the off-screen one; on a backward step, those
                // landing on the off-screen slot.
                if ((offset < 0 && navigatePointsOrderedIndex == offScreen1) || (offset > 0 && navigatePointsOrderedIndex == offScreen1 + 1))
                {
                    SwipeItemImmediatelly(itemGraphic, 0, false, localPos, localScale);
                }
                else
                {
                    swipe(itemGraphic, 0, false, localPos, localScale);
                }
                // Every item needs a SkinSlot. It records the slot index the item now occupies.
                var slot = itemGraphic.GetComponent<SkinSlot>();
                slot.currentOffset = navigatePointsOrderedIndex;
    
                currentItemTmp++;
                if (currentItemTmp >= itemsGraphics.Count)
                {
                    currentItemTmp = 0;
                }
                MarkAsChangedRecursive(itemGraphic);
            }


            // Animated mode locks for switchDuration, and currentItem changes before the lock
            // lifts, at 0.33 of that time.
            if (immediatelly)
            {
                ChangeCurrent(offset);
                onSwitchImmediatelly();
            }
            else
            {
                switchInProgress = true;
                UnityHelpers.Delayed.Call(switchDuration, delegate()
                                                                {
                                                                    switchInProgress = false;
                                                                }, this.gameObject);


                int _offset = offset;
                UnityHelpers.Delayed.Call(switchDuration * 0.33f, delegate()
                                                            {
                                                                ChangeCurrent(_offset);
                                                                onSwitchEnd();
                                                            }, this.gameObject);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the sign of offset counts: the step is always one, with wrap-around. Zero counts as a
    /// forward step. With 8 items, currentItem 0 and offset -1, currentItem becomes 7.
    /// </summary>
    private void ChangeCurrent(int offset)
    {
        if (offset < 0)
        {
            currentItem--;
            if (currentItem < 0)
            {
                currentItem = itemsGraphics.Count - 1;
            }
        }
        else
        {
            currentItem++;
            if (currentItem >= itemsGraphics.Count)
            {
                currentItem = 0;
            }
        }
    }

    /// <summary>
    /// Depth-first MarkAsChanged on every UIWidget in the object and its descendants.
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
