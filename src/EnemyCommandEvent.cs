/*
 * Dispatches the named event when started, skipping an empty name, and finishes at once.
 */
using UnityEngine;
using System;


[Serializable]
public class EnemyCommandEvent : EnemyCommand
{
	public string eventName = string.Empty;

	public static string CommandName()
	{
		return "Event";
	}

	/// <summary>
	/// Copies eventName so the clone raises the same event.
	/// </summary>
	protected override EnemyCommand InitClone(EnemyCommand other)
	{
		(other as EnemyCommandEvent).eventName = eventName;
		return other;
	}

	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);

		if(!string.IsNullOrEmpty(eventName))
		{
			Evt.Dispatch(eventName);
		}

		isDone = true;
	}

	public override void FixedUpdate()
	{
		
	}
}
