/*
 * Plays a grenade hit effect by emitting from two child objects, which Awake finds by name among
 * this object's descendants. If either lookup fails, _isActivate is cleared and GrenadeHit only
 * logs an error instead of emitting.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class Fx_GrenadeHit : MonoBehaviour
{
	public GameObject _explosion;

	public GameObject _sparks;

	private bool _isActivate = true;

	private void Awake()
	{
		this._explosion = this.GetChildGameObject("GrenadeExplosion");
		this._sparks = this.GetChildGameObject("GrenadeSparks");
	}

	public void GrenadeHit()
	{
		if (!this._isActivate)
		{
			TestFlightUnity.PassCheckpointWithLogError("Fx_GrenadeHit : Couldn't find GrenadeExplosion or GrenadeSparks prefab !");
			return;
		}
		this._explosion.particleEmitter.Emit();
		this._sparks.particleEmitter.Emit();
	}

	private GameObject GetChildGameObject(string name)
	{
		// The search includes this object's own Transform, and when two objects share a name the
		// first one returned wins.
		Transform[] componentsInChildren = base.transform.GetComponentsInChildren<Transform>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Transform child = componentsInChildren[i];
			if (child.gameObject.name == name)
			{
				return child.gameObject;
			}
		}
		this._isActivate = false;
		TestFlightUnity.PassCheckpointWithLogError("Fx_GrenadeHit : Couldn't find GrenadeExplosion or GrenadeSparks prefab !");
		return null;
	}
}
