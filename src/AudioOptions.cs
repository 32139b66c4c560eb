/*
 * Slider callbacks write the slider's value straight into the exposed mixer parameters SoundVolume
 * and MusicVolume, each on the mixer that owns its group.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;


public class AudioOptions : MonoBehaviour
{
	[SerializeField] private AudioMixerGroup sounds;
	[SerializeField] private AudioMixerGroup music;

	public void ChangeMasterVolume(Slider slider)
	{
		sounds.audioMixer.SetFloat("SoundVolume", slider.value);
	}

	public void ChangeMusicVolume(Slider slider)
	{
		music.audioMixer.SetFloat("MusicVolume", slider.value);
	}
}
