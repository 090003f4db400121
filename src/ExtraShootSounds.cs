/*
 * Inspector-set lists of shoot and echo clips plus an integer counter; no logic here.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExtraShootSounds : MonoBehaviour
{
	public List<AudioClip> shootSounds = new List<AudioClip>();

	public List<AudioClip> echoSounds = new List<AudioClip>();

	public int currentNumber;
}
