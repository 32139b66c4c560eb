/*
 * Plays a character's random footstep clips and occasional mumble clips on separate footstep and
 * voice AudioSources. PlayOneShot lets clips on the same source overlap.
 */
using UnityEngine;

public class PasspartoutSoundScript : MonoBehaviour
{
    public AudioSource passpartoutVoiceSource;
    public AudioSource passPartoutFootstepsSource;


    public AudioClip[] footstepSounds;
    public AudioClip[] mumbleSounds;

    private int RandomCheck;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void PlayFootstepSound()
    {
        // Each step's pitch varies by up to 5% either way.
        passPartoutFootstepsSource.pitch = Random.Range(0.95f, 1.05f);
        PlayFromArrayFootsteps(footstepSounds);

    }

    private void PlayMumbleSound()
    {
        // Integer Range excludes 19, so RandomCheck is 0 to 18, and a mumble plays on roughly one
        // call in 19.
        RandomCheck = Random.Range(0, 19);
        if (RandomCheck == 1)
        {
            PlayFromArrayVoice(mumbleSounds);
        }
    }

    private void PlayFromArrayFootsteps(AudioClip[] clips)
    {
        if (clips.Length > 0)
        {
            passPartoutFootstepsSource.PlayOneShot(clips[Random.Range(0, clips.Length)]);
        }
    }
    private void PlayFromArrayVoice(AudioClip[] clips)
    {
        if (clips.Length > 0)
        {
            passpartoutVoiceSource.PlayOneShot(clips[Random.Range(0, clips.Length)]);
        }
    }
}
