/*
 * Plays an open or close curtain clip through one AudioSource. Assigning the clip before calling
 * Play cuts off whatever that source was playing.
 */
using UnityEngine;

public class CurtainSoundPlayer : MonoBehaviour
{
    public AudioSource CurtainAudioSource;
    public AudioClip OpenCurtain;

    public AudioClip CloseCurtain;


    public void PlayOpenSound()
    {
        // A clip with zero length is skipped, and the source is left as it was.
        if (OpenCurtain.length > 0)
        {
            CurtainAudioSource.clip = OpenCurtain;
            CurtainAudioSource.Play();
            Debug.Log("Play Open sound");
        }
    }

    public void PlayCloseSound()
    {

        if (CloseCurtain.length > 0)
        {
            CurtainAudioSource.clip = CloseCurtain;
            CurtainAudioSource.Play();
            Debug.Log("Play close sound");
        }
    }





    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
