/*
 * Holds references to three volume sliders and a mute toggle, plus three PlayerPrefs key names for
 * master, music and SFX volume.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeSettings : MonoBehaviour
{
    public Slider bgmSlider;
    public Slider masterSlider;
    public Slider sfxSllider; 
    public Toggle muteToggle; 

    private const string MASTER_VOLUME_KEY = "MasterVolume";
    private const string MUSIC_VOLUME_KEY = "MusicVolume";
    private const string SFX_VOLUME_KEY = "SFXVolume";
}
