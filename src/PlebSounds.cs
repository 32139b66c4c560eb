using UnityEngine;

public class PlebSounds : MonoBehaviour
{
    public AudioSource plebAudioSource;

    public AudioClip[] plebFootstepSounds;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Private with no caller here; pitch varies by five percent to avoid identical steps.
    /// </summary>
    void PlayFootstepSound()
    {
        plebAudioSource.pitch = Random.Range(0.95f, 1.05f);
        PlayFromArray(plebFootstepSounds);
        Debug.Log("Footstep sound");
    }


    /// <summary>
    /// An empty clip array is skipped rather than indexed.
    /// </summary>
    void PlayFromArray(AudioClip[] clips)
    {
        if (clips.Length > 0)
        {
            plebAudioSource.PlayOneShot(clips[Random.Range(0, clips.Length)]);
        }
    }
}
