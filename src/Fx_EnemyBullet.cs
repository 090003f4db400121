/*
 * Adds a TrailRenderer to this object at Awake and copies the inspector lifetime, start and end
 * widths, and material into it.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class Fx_EnemyBullet : MonoBehaviour
{
	private TrailRenderer _trail;

	public Material main_material;

	public float life_time = 0.3f;

	public float start_size = 0.1f;

	public float end_size = 0.01f;

	public float vertex_distance = 6f;

	private void Init()
	{
		this._trail = base.gameObject.AddComponent<TrailRenderer>();
		// Sets how many seconds each trail point lasts, 0.3 by default.
		this._trail.time = this.life_time;
		this._trail.startWidth = this.start_size;
		this._trail.endWidth = this.end_size;
		this._trail.material = this.main_material;
	}

	private void Awake()
	{
		this.Init();
	}
}
