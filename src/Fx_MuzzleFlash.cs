/*
 * Emits a muzzle-flash particle burst from a descendant named "muzzle", either once or repeatedly
 * on a timer. SetReferences finds that object at Awake and can be called again after muzzleFx is
 * assigned, which moves the search to that object's hierarchy. A failed lookup clears _isActivate,
 * and then both shoot methods only log an error.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class Fx_MuzzleFlash : MonoBehaviour
{
	[HideInInspector]
	public GameObject muzzleFx;

	private GameObject _muzzleFlash;

	private bool _isActivate = true;

	public void StartSingleShoot()
	{
		if (this._isActivate)
		{
			this.EmitMuzzleFx();
		}
		else
		{
			TestFlightUnity.PassCheckpointWithLogError("Fx_MuzzleFlash : Couldn't find prefab !");
		}
	}

	public void StartLoopedShoot(float repeatTime)
	{
		if (this._isActivate)
		{
			// InvokeRepeating calls EmitMuzzleFx by name at once and then every repeatTime seconds
			// until StopLoopedShoot cancels it.
			base.InvokeRepeating("EmitMuzzleFx", 0f, repeatTime);
		}
		else
		{
			TestFlightUnity.PassCheckpointWithLogError("Fx_MuzzleFlash : Couldn't find prefab !");
		}
	}

	public void StopLoopedShoot()
	{
		base.CancelInvoke("EmitMuzzleFx");
	}

	private void EmitMuzzleFx()
	{
		this._muzzleFlash.particleEmitter.Emit();
	}

	private void Awake()
	{
		this.SetReferences();
	}

	public void SetReferences()
	{
		this._isActivate = true;
		this._muzzleFlash = this.GetChildGameObject("muzzle");
	}

	private GameObject GetChildGameObject(string name)
	{
		Transform[] componentsInChildren;
		if (this.muzzleFx)
		{
			componentsInChildren = this.muzzleFx.gameObject.transform.GetComponentsInChildren<Transform>();
		}
		else
		{
			componentsInChildren = base.transform.GetComponentsInChildren<Transform>();
		}
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Transform child = componentsInChildren[i];
			if (child.gameObject.name == name)
			{
				return child.gameObject;
			}
		}
		this._isActivate = false;
		return null;
	}
}
