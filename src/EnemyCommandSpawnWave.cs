/*
 * Requests that a named wave be spawned by dispatching a string event, then finishes within the
 * same call.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandSpawnWave : EnemyCommand 
{
	public static string CommandName() { return "SpawnWave"; }
	public string specialWaveName;
	
	protected override EnemyCommand InitClone(EnemyCommand other) {
		(other as EnemyCommandSpawnWave).specialWaveName = this.specialWaveName;
		return other;
	}
	
	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);
		// A null or empty name dispatches nothing, but the command still completes.
		if (!string.IsNullOrEmpty(this.specialWaveName)) {
			Evt<string>.Dispatch("SpawnWaveEvent", this.specialWaveName);
		}
		isDone = true;
	}
	
	public override void FixedUpdate()
	{
	}
}
