/*
 * One step of a tuning table: _value applies from module _from (counted from 1) until the next
 * step.
 */
using System;

[Serializable]
public class BalanceProperty
{
	public float _value;

	public int _from = 1;
}
