/*
 * Plays the Purchase animation trigger and the attached sound when an OnPaintingSold message
 * reaches this object.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioSource))]
public class RegisterTrigger : MonoBehaviour {
	private Animator animator;
	private AudioSource audioSource;
	
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		audioSource = GetComponent<AudioSource>();
	}

	void OnPaintingSold()
	{
		animator.SetTrigger("Purchase");
		audioSource.Play();
	}
}
