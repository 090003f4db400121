using UnityEngine;

/// <summary>
/// Plays its clip once, survives scene loads while playing, and destroys itself when playback ends.
/// </summary>
public class PlayGameSound : MonoBehaviour {
	// sound should only be played once per scene load
	bool soundPlayed;
	
	void Awake () {
		DontDestroyOnLoad (gameObject);
	}
	
	public void PlaySound (string s) {
		audio.Play();
        soundPlayed = true;
		// The extra 0.1 seconds destroys the object even if Update never sees playback stop.
		Destroy (gameObject,audio.clip.length+0.1f);
	}
	
	// destroy sound when changing scene in the course of a play
	void OnLevelWasLoaded(int level){
        if (soundPlayed && !audio.isPlaying)
        {
			Destroy(gameObject);
		}
	}
    
    void Update () {
		// if the sound is playing, wait till it ends and then destroy it
		if (soundPlayed && !audio.isPlaying) {
			Destroy (gameObject);
		}
	}
    void OnDestroy()
    {
    }
}
