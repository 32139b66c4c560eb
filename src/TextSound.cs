using UnityEngine;

public class TextSound : MonoBehaviour
{
    public AudioSource TextAudioSource;
    public AudioClip[] TextSounds;



    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Plays a random clip, restarting the source; an empty TextSounds array throws.
    /// </summary>
    public void PlayTextSound()
    {
        TextAudioSource.clip = TextSounds[Random.Range(0, TextSounds.Length)];
        TextAudioSource.Play();
    }
}
