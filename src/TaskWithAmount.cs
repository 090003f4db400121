/*
 * Base for tasks that finish after a number of events. OnEnter loads the count, registers the
 * subclass's handlers and marks the task active. HandleTaskEvent adds one and completes the task
 * at amount, and OnExit saves the count and unregisters. The active flag makes repeated enter or
 * exit calls do nothing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

[Serializable]
public abstract class TaskWithAmount : Task
{
    protected int currentAmount;

    [NonSerialized]
    public int amount = 1;

    public int increaseAmount = 1;
    [NonSerialized]
    private bool active = false;

    private bool _amountChanged = true;
    private int _cachedAmount = -100;

    protected abstract void RegisterTaskEvent();
    protected abstract void UnregisterTaskEvent();

    public override void OnEnter()
    {
        if (active) return;
        // Finished tasks never register handlers again.
        if (this.ProgressStatus() == ConfirmStatus.Done) return;

        DDebug.Log("Task TODO: " + name);

        // Persistent tasks resume from the count saved under "amount:" plus key; the others start
        // at 0.
        currentAmount = persistent ? ObscuredPrefs.GetInt("amount:" + key, 0) : 0;
        RegisterTaskEvent();
        active = true;
    }

    public override void OnExit()
    {
        if (!active) return;

        if (persistent)
        {
            ObscuredPrefs.SetInt("amount:" + key, currentAmount);
            ObscuredPrefs.Save();
        }

        UnregisterTaskEvent();
        active = false;
    }

    public override void SetIsDone()
    {
        base.SetIsDone();
        SetAmount(0);
    }

    protected void HandleTaskEvent()
    {
        IncrmentAmount();
        if (CheckAmountComplete())
        {
            SetIsDone();
        }
    }

    public int GetAmount()
    {
        return currentAmount;
    }

    protected void SetAmount(int v)
    {
        currentAmount = v;
    }

    protected void IncrmentAmount()
    {
        SetAmount(GetAmount() + 1);
    }

    protected bool CheckAmountComplete()
    {
        return GetAmount() >= amount;
    }

    /// <summary>
    /// Counts still needed, or 0 once the task is done.
    /// </summary>
    public override int Remains()
    {
        return IsDone() ? 0 : amount - GetAmount();
    }

    /// <summary>
    /// A loop reset raises the target, so amount 1 with increaseAmount 1 becomes 2, and the count
    /// always restarts at 0.
    /// </summary>
    public override void Reset(int loop = 0)
    {
        if (loop > 0) amount += increaseAmount;
        SetAmount(0);
        base.Reset(0);
    }

    public override string ToString()
    {
        return "- " + base.ToString() + (IsDone() ? "- done\n" : " - " + (amount - GetAmount()).ToString() + " remains\n");
    }
}
