/*
 * Stops the enemy's shooting, marks it dead and removes it, finishing at once. Hostages are first
 * counted as rescued.
 */
using UnityEngine;
using System;

[Serializable]
public class EnemyCommandDestroy : EnemyCommand
{
	public static string CommandName()
	{
		return "Destroy";
	}

	protected override EnemyCommand InitClone(EnemyCommand other)
	{
		return other;
	}

	public override void StartCommand(Enemy enemy)
	{
        base.StartCommand(enemy);

        EnemyShooting es = enemy.GetComponent<EnemyShooting>();

		if (es)
		{
			es.StopShooting();
		}

			enemy.alive = false;
			// A hostage with a thank-you asset plays it and passes the clip's length to Remove.
			// Without an asset, Remove is called with no argument.
			if(enemy.isHostage)
			{
				SoundAsset soundAsset = enemy.GetHostageThankYouAsset();
				Evt.Dispatch("TaskRescueEvent");
				ScoreManager.Instance.HostageRescue(enemy);
				if(soundAsset)
				{
					enemy.PlaySoundAsset(soundAsset);
					enemy.Remove(soundAsset.clip.length);
				}
				else
				{
					enemy.Remove();
				}
			}
			else
			{
				enemy.Remove();
			}
			isDone = true;
	}

	public override void FixedUpdate()
	{
		
	}
}
