/*
 * Runs a wrapped command a set number of times, or endlessly when the amount is negative.
 * StartCommand keeps a clone of the wrapped command as a template and starts the wrapped one.
 * FixedUpdate drives the running command, and each time it finishes it replaces it with a fresh
 * clone of the template until the count is reached.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandRepeat : EnemyCommand {
	
	public int amount = 1;
	/// <summary>
	/// Cloned at start, before the first run. Each rerun is cloned from it, so reruns begin from
	/// the state the wrapped command had before it was started.
	/// </summary>
	private EnemyCommand prefabCommand = null;
	public EnemyCommand otherCommand = null;
	private int counter = 0;
	
	public override bool cloneable {
		get {
			return true;
		}
	}
	
	public static string CommandName() { return "Repeat"; }
	
	public override void Destroy()
	{
		// Only clones release the wrapped and template commands; the original keeps them.
		if(!isClone) {
			return;
		}
		if ((bool)this.otherCommand) {
			this.otherCommand.Destroy();
			this.otherCommand = null;
		}
		if ((bool)this.prefabCommand) {
			this.prefabCommand.Destroy();
			this.prefabCommand = null;
		}
		base.Destroy();
	}	
	
	protected override EnemyCommand InitClone(EnemyCommand other) {
		(other as EnemyCommandRepeat).clone = true;
		(other as EnemyCommandRepeat).otherCommand = this.otherCommand.Clone();
		(other as EnemyCommandRepeat).amount = this.amount;
		return other;
	}
	
	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);
		if(this.otherCommand) {
			prefabCommand = this.otherCommand.Clone();
			// With amount 0 the wrapped command is not started. FixedUpdate still forwards to it
			// and ends the repeat once it reports done.
			if (this.amount != 0) {
				this.otherCommand.StartCommand(enemy);
			}
		} else {
			this.isDone = true;
		}
	}
	
	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		
		// A negative amount means endless, so the estimate counts it as 999 runs, e.g. a 2-second
		// command estimates 1998 seconds. Amount 0 estimates 0.
		if (this.amount < 0) {
			this.estimatedDuration = (this.otherCommand.EstimateDuration(enemy, pointOffset, accumulatedDuration) * 999f);
		} else {
			this.estimatedDuration = (this.otherCommand.EstimateDuration(enemy, pointOffset, accumulatedDuration) * this.amount);
		}
		
		return this.estimatedDuration;
	}	
	
	public override void FixedUpdate()
	{
		if(this.otherCommand) {
			otherCommand.FixedUpdate();
			if(this.otherCommand.isDone) {
				counter++;
				// Counter counts finished runs, e.g. amount 3 starts 2 more clones after the
				// first; after the last run the finished command stays and the repeat is
				// marked done.
				if(counter < amount || amount < 0) {
					this.otherCommand = this.prefabCommand.Clone();
					// Reruns start on the target stored by the base StartCommand.
					this.otherCommand.StartCommand(this.target);
				} else {
					this.isDone = true;
				}
			}
		}
		else {
			this.isDone = true;
		}
	}
}
