/*
 * Drives one audio mixer parameter from a slider that runs from 0 to 1. It converts the linear
 * slider value to decibels and saves the result in PlayerPrefs under the parameter name. Start
 * loads a saved decibel value, applies it to the mixer and moves the slider back to the matching
 * linear position.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeSlider : MonoBehaviour
{
    [SerializeField] private AudioMixer mixer;
    [SerializeField] private string parameter;
    [SerializeField] private Slider slider;
    private float savedValue;

    void Start()
    {
        if (PlayerPrefs.HasKey(parameter))
        {
            savedValue = PlayerPrefs.GetFloat(parameter);
            mixer.SetFloat(parameter, savedValue);
            slider.value = DbToValue(savedValue);
        }
        else
        {
            savedValue = 0f;
        }
    }

    /// <summary>
    /// A slider at 0.5 gives 20 × log10(0.5), about -6 dB; a slider at 1 gives 0 dB.
    /// </summary>
    public void SetAttenuation(float value)
    {
        mixer.SetFloat(parameter, ValueToDb(value));
        savedValue = ValueToDb(value);
        PlayerPrefs.SetFloat(parameter, savedValue);
    }

    private float ValueToDb(float value)
    {
        // Log10 of zero is negative infinity, so zero maps straight to the -80 dB floor.
        if (value == 0f)
        {
            return -80f;
        }
        else
        {
            // value 값이 0~1 일 때 최소값인 -80과 최대값인 0으로 변환
            return 20.0f * Mathf.Log10(value);
        }
    }

    private float DbToValue(float db)
    {
        if (db == -80f)
        {
            return 0f;
        }
        else
        {
            // This is the inverse of ValueToDb: -6.02 dB gives about 0.5.
            return Mathf.Pow(10f, db / 20f);
        }
    }
}
