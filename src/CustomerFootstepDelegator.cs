/*
 * Relays three parameterless sound calls to the CustomerSoundPlayer on this object or an ancestor.
 * The player is looked up once in Start.
 */
using UnityEngine;

public class CustomerFootstepDelegator : MonoBehaviour
{

    CustomerSoundPlayer soundPlayer;

    // Start is called before the first frame update
    void Start()
    {
        soundPlayer = GetComponentInParent<CustomerSoundPlayer>();
        
    }

    void PlayFootstepSound()
    {
        soundPlayer.PlayFootstepSound();
    }

    void PlayMumbleSound()
    {
        soundPlayer.PlayMumbleSound();

    }

    void PlayBuySound()
    {
        soundPlayer.PlaycustomerBuySound();

    }
}
