// Stands in for NGUI's TweenVolume: tweens an AudioSource's volume; the source is off while silent.
using UnityEngine;

public class TweenVolume : UITweener
{
	public float from = 1f;
	public float to = 1f;

	AudioSource mSource;

	public AudioSource audioSource
	{
		get
		{
			if (mSource == null) mSource = GetComponent<AudioSource>();
			if (mSource == null) mSource = GetComponentInChildren<AudioSource>();
			return mSource;
		}
	}

	public float value
	{
		get { return audioSource != null ? mSource.volume : 0f; }
		set { if (audioSource != null) mSource.volume = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
		if (audioSource != null) mSource.enabled = mSource.volume > 0.01f;
	}

	public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
	{
		TweenVolume comp = Begin<TweenVolume>(go, duration);
		comp.from = comp.value;
		comp.to = targetVolume;
		return comp;
	}
}
