/*
 * Plays hit and critical-hit particle bursts from named child objects that Start finds. GetHit
 * moves the parent of the beam emitter to the hit point and emits from the beams, the ring and
 * part_flames. GetCriticalHit moves both beam parents there and emits from the critical beams, the
 * flash and part_flames. Any emitter that was not found is skipped.
 */
using System;
using ExtensionMethods;
using UnityEngine;
using Object = UnityEngine.Object;

public class SimpleHitController : MonoBehaviour
{
	private GameObject _hit_beam_emmiter;

	private GameObject _hit_ring_emmiter;

	private GameObject _bloodEmitter;

	private GameObject _critical_beam_emmiter;

	private GameObject _critical_flash_emmiter;

	public bool isTrigger;

	private bool _isActivate = true;

	private void Start()
	{
		this._hit_beam_emmiter = base.gameObject.FindGameObjectWithNameInChilds("Beams");
		this._hit_ring_emmiter = base.gameObject.FindGameObjectWithNameInChilds("Ring");
		this._bloodEmitter = base.gameObject.FindGameObjectWithNameInChilds("part_flames");
		this._critical_beam_emmiter = base.gameObject.FindGameObjectWithNameInChilds("CriticalBeams");
		this._critical_flash_emmiter = base.gameObject.FindGameObjectWithNameInChilds("CriticalFlash");
	}

	public void GetHit(Vector3 position)
	{
		if (!this._isActivate)
		{
			TestFlightUnity.PassCheckpointWithLogError("Couldn't find GetHitPrefab in GameObject hierarchy !");
			return;
		}
		if (this._hit_beam_emmiter != null)
		{
			// Moving the parent moves every emitter under it, so siblings that share this parent
			// fire at the same point.
			this._hit_beam_emmiter.transform.parent.position = position;
			this._hit_beam_emmiter.particleSystem.Emit(8);
		}
		if (this._hit_ring_emmiter != null)
		{
			this._hit_ring_emmiter.particleSystem.Emit(1);
		}
		if (this._bloodEmitter != null)
		{
			this._bloodEmitter.particleSystem.Emit(6);
		}
	}

	public void GetCriticalHit(Vector3 position)
	{
		if (!this._isActivate)
		{
			TestFlightUnity.PassCheckpointWithLogError("Couldn't find Critical prefab in GameObject hierarchy !");
			return;
		}
		if (this._critical_beam_emmiter != null)
		{
			this._critical_beam_emmiter.transform.parent.position = position;
			// The normal beam parent is moved as well, so both beam parents end up at the latest
			// critical hit.
			if (this._hit_beam_emmiter != null)
			{
				this._hit_beam_emmiter.transform.parent.position = position;
			}
			this._critical_beam_emmiter.particleSystem.Emit(8);
		}
		if (this._critical_flash_emmiter != null)
		{
			this._critical_flash_emmiter.particleSystem.Emit(1);
		}
		if (this._bloodEmitter != null)
		{
			this._bloodEmitter.particleSystem.Emit(6);
		}
	}
} 
