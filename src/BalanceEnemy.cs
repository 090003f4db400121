/*
 * Enemy tuning table. Balance finds each prop_ list by reflection and expands it into per-module
 * values under the name without the prefix, such as "hp" or "damage". The def_ fields hold
 * fallback values, read by GetDefault with the same short name, for the four movement speeds. Each
 * list step sets a value starting at one module number and lasting until the next step's module.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BalanceEnemy : Balance
{
	[SerializeField]
	public List<BalanceProperty> prop_killScore;

	[SerializeField]
	public List<BalanceProperty> prop_hp;

	[SerializeField]
	public List<BalanceProperty> prop_shotsPerSecond;

	[SerializeField]
	public List<BalanceProperty> prop_serieDuration;

	[SerializeField]
	public List<BalanceProperty> prop_delayBetweenSeries;

	[SerializeField]
	public List<BalanceProperty> prop_accurancy;

	[SerializeField]
	public List<BalanceProperty> prop_startDelay;

	[SerializeField]
	public List<BalanceProperty> prop_damage;

	[SerializeField]
	public List<BalanceProperty> prop_reloadingDuration;

	[SerializeField]
	public List<BalanceProperty> prop_bulletVelocityRPG;

	[SerializeField]
	public List<BalanceProperty> prop_bulletVelocityGrenade;

	[SerializeField]
	public List<BalanceProperty> prop_velocityWalk;

	[SerializeField]
	public List<BalanceProperty> prop_velocityRun;

	[SerializeField]
	public List<BalanceProperty> prop_velocityRoll;

	[SerializeField]
	public List<BalanceProperty> prop_velocityRunStrafe;

	[SerializeField]
	public List<BalanceProperty> prop_startHitMin;

	[SerializeField]
	public List<BalanceProperty> prop_startHitMax;

	[SerializeField]
	public List<BalanceProperty> prop_continueHitMin;

	[SerializeField]
	public List<BalanceProperty> prop_continueHitMax;

	/// <summary>
	/// GetDefault("velocityWalk") reads this field by building the name "def_velocityWalk".
	/// </summary>
	public float def_velocityWalk = 1f;

	public float def_velocityRun = 6f;

	public float def_velocityRoll = 3.4f;

	public float def_velocityRunStrafe = 3f;
}
