/*
 * Plays UI sounds through the AudioSource on the same GameObject, which Start fetches. Each public
 * method sets that source's volume and pitch for its category. PlayFromArray then assigns a random
 * clip and calls Play, which cuts off the previous sound.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(AudioSource))]

public class UISoundScript : MonoBehaviour
{

    AudioSource uISS;

    public AudioClip[] clickSound;
    public AudioClip[] sliderSound;
    public AudioClip[] completeSound;
    public AudioClip[] clearSound;
    public AudioClip[] typeSound;
    public AudioClip[] cCSound;
    public AudioClip[] sizeSound;

    /// <summary>
    /// Per-category volumes, written to the shared source before each play; all default to 1.
    /// </summary>
    public float clickVolume = 1;
    public float sliderVolume = 1;    
    public float completeVolume = 1;
    public float clearVolume = 1;
    public float typeVolume = 1;
    public float cCVolume = 1;    
    public float sizeVolume = 1;
    









    // Start is called before the first frame update
    void Start()
    {
        uISS = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayTypeSound()
    {
        uISS.volume = typeVolume;
        uISS.pitch = 1;
        PlayFromArray(typeSound);
    }

    public void PlayClickSound()
    {
        uISS.volume = clickVolume;
        uISS.pitch = Random.Range(0.95f, 1.05f);
        PlayFromArray(clickSound);
    }

    public void PlaySliderSound()
    {
        uISS.volume = sliderVolume;
        uISS.pitch = 1;
        PlayFromArray(sliderSound);
    }

    public void PlayCompleteSound()
    {
        uISS.volume = completeVolume;
        uISS.pitch = 1;
        PlayFromArray(completeSound);
    }

    public void PlayClearSound()
    {
        uISS.volume = clearVolume;
        uISS.pitch = 1;
        PlayFromArray(clearSound);
    }

    public void PlayCCSound()
    {
        uISS.volume = cCVolume;
        uISS.pitch = Random.Range(0.9f, 1.1f);
        PlayFromArray(cCSound);
    }

    public void PlaySizeSound(Slider slider)
    {
        uISS.volume = sizeVolume;
        // Maps the slider's position to a pitch from 0.5 to 1.5. For example, a value of 75 on a
        // 50 to 100 slider gives 0.5 of the range and a pitch of 1.0.
        uISS.pitch = Mathf.Lerp(0.5f, 1.5f, ((slider.value - slider.minValue) / (slider.maxValue - slider.minValue)));

        // A new clip starts only when the source is idle. Dragging the slider therefore bends the
        // pitch of the current clip instead of restarting it.
        if (!uISS.isPlaying)
        {
            PlayFromArray(sizeSound);
        }
    }

    void PlayFromArray(AudioClip[] clips)
    {
        if (clips.Length > 0)
        {
            uISS.clip = clips[Random.Range(0, clips.Length)];
            uISS.Play();
        }
    }
}
