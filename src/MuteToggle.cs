/*
 * Restores a saved mute state for one audio mixer parameter and saves it again each time the user
 * flips the toggle. Muting sets the parameter to -80 dB and unmuting sets it to 0 dB. The state is
 * kept in PlayerPrefs under the parameter name plus MuteState.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class MuteToggle : MonoBehaviour
{
    [SerializeField] private Toggle muteToggle;
    [SerializeField] private AudioMixer mixer;
    [SerializeField] private string parameter;
    private bool savedMuteState;

    private void Start()
    {
        if (PlayerPrefs.HasKey(parameter + "MuteState"))
        {
            if (PlayerPrefs.GetInt(parameter + "MuteState") == 1)
            {
                savedMuteState = true;
            }
            else
            {
                savedMuteState = false;
            }
            muteToggle.isOn = savedMuteState;
            mixer.SetFloat(parameter, (savedMuteState ? -80 : 0));
        }
        else
        {
            savedMuteState = false;
        }

        // The listener is added after isOn is restored, so loading the saved state does not call
        // SetMute.
        muteToggle.onValueChanged.AddListener(SetMute);
    }

    private void SetMute(bool value)
    {
        float muteValue = value ? -80 : 0;
        mixer.SetFloat(parameter, muteValue);

        // This value is stored under the bare parameter key, the key VolumeSlider reads, so when
        // both use one parameter a mute also overwrites the saved slider level.
        PlayerPrefs.SetFloat(parameter, muteValue);
        PlayerPrefs.SetInt(parameter + "MuteState", value ? 1 : 0);
    }
}
