/*
 * Base for enemy behaviour steps stored as ScriptableObject assets. StartCommand binds the enemy
 * and clears isDone, FixedUpdate is then ticked until a subclass sets isDone, and EstimateDuration
 * predicts the step's length. Clone makes a separate copy through InitClone so the asset itself is
 * not changed during use, and Destroy frees only such clones. Static lists collect names,
 * estimates and measured start intervals across all commands.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class EnemyCommand : ScriptableObject
{
	protected bool clone = false;
	protected float estimatedDuration = 0f;
	private static float lastStartTime = -1f;
	
	public virtual bool cloneable
	{
		get { return false; }
	}

	public bool isClone
	{
		get { return clone; }
		set { clone = value; }
	}

	public bool isDone
	{
		get;
		protected set;
	}

	public Enemy target
	{
		get;
		protected set;
	}

	protected static List<string> commandNames = new List<string>();
	protected static List<float> estimatedTime = new List<float>();
	private static List<float> realTime = new List<float>();

	public static string CommandName()
	{
		return "Base Command";
	}

	public virtual void StartCommand(Enemy enemy)
	{
		if(enemy == null)
		{	
			TestFlightUnity.PassCheckpointWithLogError("ERROR: enemy is null");
		}
		target = enemy;
		isDone = false;

		if(this as EnemyCommandCustom == null)
		{
			// -1 marks that no start has been seen yet. After that, each non-custom start records
			// the time since the previous one.
			if(lastStartTime == -1f)
			{
				lastStartTime = Time.time;
			}
			else
			{
				realTime.Add(Time.time - lastStartTime);
				lastStartTime = Time.time;
			}
		}
	}

	public virtual bool Equals(EnemyCommand other)
	{
		if(other == null) return false;
		return GetType() == other.GetType() && other.name.Equals(name);
	}

	public EnemyCommand Clone()
	{
		EnemyCommand result =  InitClone(ScriptableObject.CreateInstance(GetType()) as EnemyCommand);
		result.name = this.name;
		result.clone = true;
		return result;
	}

	public abstract void FixedUpdate();

	protected abstract EnemyCommand InitClone(EnemyCommand other);

	public virtual float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		return estimatedDuration;
	}

	public float EstimatedDuration()
	{
		return estimatedDuration;
	}

	public virtual void Destroy()
	{
		if(isClone)
			Destroy(this);
	}
}
