/*
 * Crossfades three looping ambience sources so that one rises to AmbienceLoopVolume while the
 * other two fade out. Start silences all three loops and launches PlayLoop1. Each PlayLoop
 * coroutine steps the volumes once per frame, then sets exact end values and clears its own
 * running flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmbienceManager : MonoBehaviour
{
    private int CustomerCount;
    private int RandomMatch1;
    private int RandomMatch2;

    public float IntervalCountdownSet;

    /// <summary>
    /// Volume change per second. The coroutines multiply it by Time.deltaTime, so a fade takes the
    /// same time at any frame rate.
    /// </summary>
    public float FadeSpeed;

    private float IntervalCountdown;
    private float MatchRange;

    /// <summary>
    /// The volume the active loop rises to, and is finally set to exactly.
    /// </summary>
    public float AmbienceLoopVolume;

    public AudioSource AmbienceLoop1;
    public AudioSource AmbienceLoop2;
    public AudioSource AmbienceLoop3;
    public AudioSource AmbienceClip;

    public AudioClip[] RandomSound;


    /// <summary>
    /// A coroutine changes volumes only while its own flag is true.
    /// </summary>
    private bool Loop1Running;
    private bool Loop2Running;
    private bool Loop3Running;
    // Start is called before the first frame update
    void Start()
    {
        IntervalCountdown = IntervalCountdownSet;
        AmbienceLoop1.volume = 0;
        AmbienceLoop2.volume = 0;
        AmbienceLoop3.volume = 0;

        Loop1Running = false;
        Loop2Running = false;
        Loop3Running = false;

        // The flag has to be set before the coroutine starts, because PlayLoop1 only keeps fading
        // in while Loop1Running is true. With every volume at 0 and the flag false, the coroutine
        // would exit at once.
        Loop1Running = true;
        StartCoroutine(PlayLoop1());

    }

    // Update is called once per frame
    void Update()
    {    

    }

    IEnumerator PlayLoop1()
    {
        // Keeps running while either other loop is above 0.05, or while this loop is active and
        // still below its target. For example, FadeSpeed 0.5 and a target of 1 at 60 fps add about
        // 0.0083 per frame, so the fade-in takes roughly two seconds.
        while ((AmbienceLoop2.volume > 0.05) || (AmbienceLoop3.volume > 0.05) || ((AmbienceLoop1.volume < AmbienceLoopVolume) && Loop1Running))
        {
            if (Loop1Running)
            {
                if (AmbienceLoop2.volume > 0.05)
                {
                    AmbienceLoop2.volume -= FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop3.volume > 0.05)
                {
                    AmbienceLoop3.volume -= FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop1.volume < AmbienceLoopVolume)
                {
                    AmbienceLoop1.volume += FadeSpeed * Time.deltaTime;
                }

            }
            yield return null;
        }

        // Stepping leaves the fading loops anywhere at or below 0.05 and can overshoot the target,
        // so the exact values are set here, but only if this coroutine is still active.
        if (Loop1Running == true)
        {
            AmbienceLoop3.volume = 0;
            AmbienceLoop2.volume = 0;
            AmbienceLoop1.volume = AmbienceLoopVolume;
        }

        Loop1Running = false;
        Debug.Log("PlayLoop1 finished");
    }

    /// <summary>
    /// Same crossfade as PlayLoop1, with loop 2 rising and loops 1 and 3 falling; it also logs each
    /// active frame.
    /// </summary>
    IEnumerator PlayLoop2()
    {
        while ((AmbienceLoop1.volume > 0.05) || (AmbienceLoop3.volume > 0.05) || ((AmbienceLoop2.volume < AmbienceLoopVolume) && Loop2Running))
        {
            if (Loop2Running)
            {
                if (AmbienceLoop1.volume > 0.05)
                {
                    AmbienceLoop1.volume -= FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop3.volume > 0.05)
                {
                    AmbienceLoop3.volume -= FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop2.volume < AmbienceLoopVolume)
                {
                    AmbienceLoop2.volume += FadeSpeed * Time.deltaTime;
                }
                Debug.Log("Playloop2 running");

            }
            yield return null;
        }

        if (Loop2Running == true)
        {
            AmbienceLoop3.volume = 0;
            AmbienceLoop1.volume = 0;
            AmbienceLoop2.volume = AmbienceLoopVolume;
        }

        Loop2Running = false;
        Debug.Log("PlayLoop2 finished");
    }

    /// <summary>
    /// Same crossfade, with loop 3 rising and loops 1 and 2 falling.
    /// </summary>
    IEnumerator PlayLoop3()
    {
        while ((AmbienceLoop1.volume > 0.05) || (AmbienceLoop2.volume > 0.05) || ((AmbienceLoop3.volume < AmbienceLoopVolume) && Loop3Running))
        {
            if (Loop3Running)
            {
                if (AmbienceLoop1.volume > 0.05)
                {
                    AmbienceLoop1.volume -= FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop2.volume > 0.05)
                {
                    AmbienceLoop2.volume -= FadeSpeed * Time.deltaTime;
                }

                if (AmbienceLoop3.volume < AmbienceLoopVolume)
                {
                    AmbienceLoop3.volume += FadeSpeed * Time.deltaTime;
                }
                Debug.Log("Playloop3 running");

            }
            yield return null;
        }

        if (Loop3Running == true)
        {
            AmbienceLoop2.volume = 0;
            AmbienceLoop1.volume = 0;
            AmbienceLoop3.volume = AmbienceLoopVolume;
        }

        Loop3Running = false;
        Debug.Log("PlayLoop3 finished");
    }
}
