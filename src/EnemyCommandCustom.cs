/*
 * Runs a list of child commands in order as one command. StartCommand starts the first child, and
 * FixedUpdate ticks the current child and starts the next once it reports isDone, finishing after
 * the last. Children may themselves be custom commands, and GetChildCommand walks down to the leaf
 * in progress. EstimateDuration sums child estimates and reports shooting windows to the enemy.
 * Clone deep-copies the children, and Destroy frees them together with the clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public sealed class EnemyCommandCustom : EnemyCommand
{
	[SerializeField]
	public List<EnemyCommand> _commands;
	
	/// <summary>
	/// Creates the list on first read, so a missing list counts as zero children.
	/// </summary>
	public List<EnemyCommand> commands
	{
		get
		{
			if(_commands == null)
			{
				_commands = new List<EnemyCommand>();
			}
			return _commands;
		}
		private set
		{
			_commands = new List<EnemyCommand>(value);
		}
	}

	public override void Destroy()
	{
		// Assets are left alone, while a clone destroys its cloned children first.
		if(!isClone) return;

		foreach(EnemyCommand command in _commands)
		{
			if(command)
				command.Destroy();
		}
		_commands.Clear();

		base.Destroy();
	}

	[NonSerialized]
	private int _currentIndex = 0;

	public static string CommandName()
	{
		return "Custom Command";
	}

	public EnemyCommand GetChildCommand()
	{
		// Returns null once past the last child or when the current slot is empty.
		if(_currentIndex >= commands.Count)
		{
			return null;
		}
		EnemyCommand current = commands[_currentIndex];
		if(current != null)
		{
			if(current is EnemyCommandCustom)
			{
				return (current as EnemyCommandCustom).GetChildCommand();
			}
			else
			{
				return current;
			}
		}
		return null;
	}

	public T GetCurrentValue<T>(string propertyName)
	{
		EnemyCommand current = GetChildCommand();
		if(current != null)
		{
			return current.GetValue<T>(propertyName);
		}
		return default(T);
	}

	public override void FixedUpdate()
	{
		if(!isDone && commands.Count > 0)
		{
			EnemyCommand current = commands[_currentIndex];
			current.FixedUpdate();
			// A child that finishes inside StartCommand, like Crouch, is seen on the next tick.
			// With [Crouch, Delay], the first FixedUpdate moves to index 1 and starts Delay.
			if(current.isDone)
			{
				++_currentIndex;
				if(_currentIndex >= commands.Count)
				{
					isDone = true;
				}
				else
				{
					EnemyCommand next = commands[_currentIndex];
					// A child that already has a target has been started, so it is not started
					// again.
					if(next.target == null)
					{
						next.StartCommand(target);
					}
				}
			}
		}
	}

	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);
		_currentIndex = 0;
		if(commands.Count > 0)
		{
			EnemyCommand first = commands[_currentIndex];
			if(first.target == null)
			{
				first.StartCommand(enemy);
			}
		}
	}

	/// <summary>
	/// Sums the child estimates into estimatedDuration, starting again from zero on each call.
	/// Shooting start and stop times are reported to the foe as absolute offsets.
	/// </summary>
	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		estimatedDuration = 0;
		foreach(EnemyCommand cmd in commands)
		{
			EnemyCommandStartShooting sh = cmd as EnemyCommandStartShooting;
			EnemyCommandStopShooting st = cmd as EnemyCommandStopShooting;

			EnemyCommandStrafeAndShoot ss = cmd as EnemyCommandStrafeAndShoot;

			// Starts are reported at the offset before the child's own estimate, and stops after
			// it. With accumulatedDuration 10, a 2 s Delay followed by a StrafeAndShoot estimated
			// at 4 s reports a start at 12 and a stop at 16.
			if (sh)
			{
				enemy.ShootingStartFound(accumulatedDuration + estimatedDuration);
			}

			if (ss)
			{
				enemy.ShootingStartFound(accumulatedDuration + estimatedDuration);
			}


			float offset = cmd.EstimateDuration(enemy, pointOffset, accumulatedDuration + estimatedDuration);

			// Only leaf commands are logged, because nested containers log their own children
			// during the recursive call.
			if(cmd as EnemyCommandCustom == null)
			{
				commandNames.Add(cmd.ToString());
				estimatedTime.Add(offset);
			}

			estimatedDuration += offset;

			if (st)
			{
				enemy.ShootingStopFound(accumulatedDuration + estimatedDuration);
			}

			if (ss)
			{
				enemy.ShootingStopFound(accumulatedDuration + estimatedDuration);
			}
		}
		
		return estimatedDuration;
	}

	public string CanBeAddedTo(EnemyCommandCustom other)
	{
		// Returns empty for a null other, and this command's name when other equals it by type and
		// name. Returns a "name -> ..." chain when a nested custom command matches, and null
		// otherwise.
		if(other == null) 
		{
			TestFlightUnity.PassCheckpointWithLogError("ERROR: other is null");
			return string.Empty;
		}
        if(other.Equals(this))
		{
            return name;
		}
		else
		{
			foreach(EnemyCommand command in commands)
			{
				if(command is EnemyCommandCustom)
				{
					string ret = (command as EnemyCommandCustom).CanBeAddedTo(other);
					if(ret != null)
					{
						return name + " -> " + ret;
					}
				}
			}
		}
        return null;
    }

	protected override EnemyCommand InitClone(EnemyCommand _other)
	{
		EnemyCommandCustom other = _other as EnemyCommandCustom;
		// Each child is cloned, so the clone's children carry their own state and are destroyed
		// with it.
		other._commands = new List<EnemyCommand>(_commands.Count);
		foreach(EnemyCommand command in _commands)
		{
			other._commands.Add(command.Clone());
		}
		return other;
	}
}
