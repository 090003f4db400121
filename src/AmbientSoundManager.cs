/*
 * Plays menu music and in-game ambience on three audio sources, using TweenVolume to shift their
 * volumes when a menu opens or closes. While no menu is shown, it also plays a random extra
 * ambient clip at randomized intervals. Start picks a random menu track and then calls MenuLeft,
 * so play begins in the non-menu state with looping ambience.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmbientSoundManager : MonoBehaviour {
	
	public AudioSource musicSource;
	public AudioSource gameSource;
	public AudioSource additionsSource;
	public List<AudioClip> gameAmbient = new List<AudioClip>();
	public List<AudioClip> gameAmbientAdditions = new List<AudioClip>();
	public List<AudioClip> menuMusic = new List<AudioClip>();
	/// <summary>
	/// Pause range in seconds (x low, y high) that is added after each extra clip's length before
	/// the next one plays.
	/// </summary>
	public Vector2 additionalAmbientRange = new Vector2(10, 20);
	
	float additionalAmbientTimer = 10;
	
	bool menu;
	
	void Start(){
		musicSource.clip = menuMusic[Random.Range(0, menuMusic.Count)];
		musicSource.Play();
		MenuLeft();
	}
	
	
	
	// Update is called once per frame
	void Update () {
		// The countdown stops while a menu is open and resumes from its remaining value
		// afterwards.
		if(!menu){
			additionalAmbientTimer -= Time.deltaTime;
			
			if(additionalAmbientTimer < 0){
				AudioClip clip = gameAmbientAdditions[Random.Range(0, gameAmbientAdditions.Count)];
				
				if(additionsSource){
					additionsSource.PlayOneShot(clip);
				}
				
				// The next delay is the clip length plus a random pause: a 4 s clip with range
				// (10, 20) waits 14 to 24 s.
				additionalAmbientTimer = clip.length + Random.Range(additionalAmbientRange.x, additionalAmbientRange.y);
			}
		}
	}
	
	public void MenuEntered(){
		menu = true;
		
		if(musicSource){
			TweenVolume.Begin(musicSource.gameObject, 0.5f, 0.4f);
		}
		
		if(gameSource){
			TweenVolume.Begin(gameSource.gameObject, 1, 0f);
		}
	}
	
	public void MenuLeft(){
		menu = false;
		
		if(gameSource){
			gameSource.clip = gameAmbient[Random.Range(0, gameAmbient.Count)];
			gameSource.loop = true;
			
			gameSource.Play();
			TweenVolume.Begin(gameSource.gameObject, 0.5f, 1f);
		}
		
		if(musicSource){
			TweenVolume.Begin(musicSource.gameObject, 1f, 0.7f);
		}
	}
}
