/*
 * Toggles background music mute and stores the choice in ObscuredPrefs under musicMuteKey, with 1
 * meaning muted. Awake takes the music source from the player manager's ambient sound manager when
 * one exists, otherwise the MainMenu object's AudioSource. It then applies the stored setting and
 * syncs the Toggle, which shows On while the music plays.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class MusicButton : MonoBehaviour
{
    public const string MUSIC_MUTE_KEY = "musicMuteKey";

    AudioSource musicSource;

    void Awake()
    {
        if (PlayerManager.exists)
        {
            this.musicSource = PlayerManager.instance.GetComponent<AmbientSoundManager>().musicSource;
        }
        else
        {
            this.musicSource = GameObject.Find("MainMenu").GetComponent<AudioSource>();
            this.musicSource.ignoreListenerVolume = true;
        } 

        if (ObscuredPrefs.GetInt(MUSIC_MUTE_KEY, 0) == 1)
        {
            this.musicSource.mute = true;
        }
        else
        {
            this.musicSource.mute = false;
        }

        this.UpdateToggle();
    }

    void OnClick()
    {
        this.musicSource.mute = !this.musicSource.mute;
        ObscuredPrefs.SetInt(MUSIC_MUTE_KEY, this.musicSource.mute ? 1 : 0);
        this.UpdateToggle();
    }

    void UpdateToggle()
    {
        bool muted = ObscuredPrefs.GetInt(MUSIC_MUTE_KEY, 0) == 1;
        this.GetComponent<Toggle>().On = !muted;
    }
}
