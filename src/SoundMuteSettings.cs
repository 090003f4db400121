using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SoundMuteSettings : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		AudioSource musicSource = null;

		if(ObscuredPrefs.GetInt("soundMuteKey", 0) == 1)
		{
			AudioListener.volume = 0.0f;	
		}
		else
		{
			AudioListener.volume = 1.0f;
		}

		//play menu music
		if(UnityHelpers.MonoSingleton<PlayerManager>.exists)
		{
			// MainMenu also plays music but we don't want to control it so we find it's audiosource in playerManager.
			// It may be another main_menu music that will write into this variable but we don't care because both has the same state.
			musicSource = UnityHelpers.MonoSingleton<PlayerManager>.instance.GetComponent<AmbientSoundManager>().musicSource;
		}
		else
		{
			musicSource = GameObject.Find("MainMenu").GetComponent<AudioSource>();
			musicSource.ignoreListenerVolume = true; // it will save user setup
		}

		if( ObscuredPrefs.GetInt("musicMuteKey", 0) == 1)
		{
			musicSource.mute = true;
		}
		else
		{
			musicSource.mute = false;
		}
	}
}
