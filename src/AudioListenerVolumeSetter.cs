/*
 * Copies the inspector-set volume to the global AudioListener volume when the object awakes.
 */
using UnityEngine;


public class AudioListenerVolumeSetter : MonoBehaviour
{
	public float volume;
	
	void Awake()
	{
		AudioListener.volume = volume;
	}
}
