/*
 * Holds an editable list of enemy commands on a GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommandContainer : MonoBehaviour 
{
	[SerializeField]
	public List<EnemyCommand> commands = new List<EnemyCommand>();
}
