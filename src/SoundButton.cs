using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SoundButton : MonoBehaviour
{
	public const string SOUND_MUTE_KEY = "soundMuteKey";
	public const string MUSIC_MUTE_KEY = "musicMuteKey";
	
	private AudioSource musicSource;
	
	void Awake()
	{
		if(ObscuredPrefs.GetInt(SOUND_MUTE_KEY, 0) == 1)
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
		
		if( ObscuredPrefs.GetInt(MUSIC_MUTE_KEY, 0) == 1)
		{
			musicSource.mute = true;
		}
		else
		{
			musicSource.mute = false;
		}
		
		UpdateToggle();
	}
	
	void OnClick()
	{
		// Preference in PlayerPrefs are 0,1 and in audiolistener are 0.0f, 1.0f.
		bool prefMuted = ObscuredPrefs.GetInt(SOUND_MUTE_KEY, 0) == 1;
		AudioListener.volume = prefMuted ? 1.0f : 0.0f; // we inverse values because prefs contain what is saved

		ObscuredPrefs.SetInt(SOUND_MUTE_KEY, prefMuted ? 0 : 1);
		
		musicSource.mute = !musicSource.mute;
		ObscuredPrefs.SetInt(MUSIC_MUTE_KEY, musicSource.mute ? 1 : 0);
		
		UpdateToggle();
	}
	
	// preference will be loaded into Toggle button at the start
	private void UpdateToggle()
	{
		bool soundOn = !(ObscuredPrefs.GetInt(SOUND_MUTE_KEY, 0) == 1);
		
		GetComponent<Toggle>().On = soundOn;
	}
}
