/*
 * Waits two seconds after Start, then loads the named scene and forces a garbage collection; with
 * no scene name set it stays on the current scene.
 */
using System;
using UnityEngine;
using UnityHelpers;

public class LogoTexture : MonoBehaviour
{
	public string sceneName;

	public void Awake()
	{
	}

	public void Start()
	{
		Delayed.Call(2f, delegate()
		{
			if (!string.IsNullOrEmpty(this.sceneName))
			{
				Application.LoadLevel(this.sceneName);
				GC.Collect();
			}
		}, base.gameObject);
	}
}
