/*
 * Component on bullet objects; isMissile marks the bullet as a missile.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public bool isMissile;
}
