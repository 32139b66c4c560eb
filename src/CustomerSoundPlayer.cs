/*
 * Plays customer voice and footstep clips chosen at random from inspector arrays, using one
 * AudioSource for voice and another for footsteps. Voice clips go through PlayFromArray; footsteps
 * use PlayOneShot and can overlap.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class CustomerSoundPlayer : MonoBehaviour
{
    public AudioSource customerVoiceSource;
    public AudioSource customerFootstepSource;

    public AudioClip[] customerFootsteps;
    public AudioClip[] customerPositiveReactions;
    public AudioClip[] customerNegativeReactions;
    public AudioClip[] customerBuy;
    public AudioClip[] customerMumble;
    private int MumbleRandomCheck;


    // Start is called before the first frame update
    void Start()
    {

    }



    public void PlayPositiveSound()
    {
        customerVoiceSource.pitch = 1;
        PlayFromArray(customerPositiveReactions);
    }

    public void PlayNegativeSound()
    {
        customerVoiceSource.pitch = 1;
        PlayFromArray(customerNegativeReactions);
    }


    public void PlaycustomerBuySound()
    {
        customerVoiceSource.pitch = 1;
        PlayFromArray(customerBuy);
    }
    
    public void PlayMumbleSound()
    {
        // Integer Range excludes the upper bound, so this yields 0 or 1, and a mumble plays on
        // about half the calls.
        MumbleRandomCheck = Random.Range(0, 2);
        if (MumbleRandomCheck == 1)
        {
            customerVoiceSource.pitch = 1;
            PlayFromArray(customerMumble);
        }
    }


    public void PlayFootstepSound()
    {
        // Pitch varies by up to 5% either way, and is set even when the array is empty.
        customerFootstepSource.pitch = Random.Range(0.95f, 1.05f);
        if (customerFootsteps.Length > 0)
        {
            customerFootstepSource.PlayOneShot(customerFootsteps[Random.Range(0, customerFootsteps.Length)]);
        }
    }

    /// <summary>
    /// Ignores empty arrays and a voice source that is busy, so a reaction requested during another
    /// voice clip is dropped rather than queued.
    /// </summary>
    void PlayFromArray(AudioClip[] clips)
    {
        if (clips.Length > 0 && !customerVoiceSource.isPlaying)
        {
            customerVoiceSource.clip = clips[Random.Range(0, clips.Length)];
            customerVoiceSource.Play();
        }
    }

}
