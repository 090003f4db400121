/*
 * Counts switches to a weapon, listening to the secondary event, the primary event or both as the
 * flags say. Each event's string is compared with weapon.itemKey, and with no weapon set any
 * switch counts.
 */
using System;
using UnityEngine;

[Serializable]
public class TaskUseWeapon : TaskWithAmount
{
	[SerializeField]
	public WeaponItem weapon;
	[SerializeField]
	public bool primary = false;
	[SerializeField]
	public bool secondary = true;

	protected override void RegisterTaskEvent ()
	{
		if ( secondary )
		{
			Evt<string>.Register( "switchToSecondary", HandleSecondary );
		}

		if ( primary )
		{
			Evt<string>.Register( "switchToPrimary", HandlePrimary );
		}
	}

	protected override void UnregisterTaskEvent ()
	{
		if ( secondary )
		{
			Evt<string>.Unregister( "switchToSecondary", HandleSecondary );
		}

		if ( primary )
		{
			Evt<string>.Unregister( "switchToPrimary", HandlePrimary );
		}
	}

	private void HandleSecondary ( string data )
	{
		if ( weapon == null || data == weapon.itemKey )
		{
			HandleTaskEvent();
		}
	}

	private void HandlePrimary ( string data )
	{
		if ( weapon == null || data == weapon.itemKey )
		{
			HandleTaskEvent();
		}
	}
}
