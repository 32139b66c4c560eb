using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubble {
	public Transform bubble;
}

/// <summary>
/// Keeps live bubbles and notices in creation order, and that order sets their feed positions.
/// </summary>
public class SpeechBubbleManager : MonoBehaviour {

	[SerializeField]
	private SpeechBubbleInstance speechBubblePrefab;
	[SerializeField]
	private InformationInstance notificationPrefab;

	private LinkedList<NotificationInstance> instances = new LinkedList<NotificationInstance>();

	public float currentHeight = 0.0f;
	[SerializeField]
	private float feedBubbleSpacing = 150.0f;
	
	// Whether world bubbles are shown at all
	public bool inWorld = true;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		float currentY = this.feedBubbleSpacing;
		int index = 0;
		foreach (NotificationInstance instance in this.instances) {
			// The newest entry targets Y 0, and each older one sits one spacing lower. With three
			// entries and spacing 150 the targets are -300, -150 and 0.
			instance.feedDisplayTargetY = -currentY * (this.instances.Count - index - 1);
			if (instance is SpeechBubbleInstance bubble)
				bubble.inWorld = this.inWorld;
			index++;
		}
	}

	/*
	 * Create a timed notification bubble
	 * That only exists for a certain amount of time before it auto deletes itself
	 * 
	 * The bubble has a world height along with feed height
	 * These will behave differently and should be handled separately
	 */
	public SpeechBubbleInstance CreateTimedBubble(string author, string text, float duration, Sprite authorImage) {
		SpeechBubbleInstance notification = Instantiate(speechBubblePrefab);
		RectTransform rect = notification.GetComponent<RectTransform>();

		// Add notification to the list
		rect.SetParent(transform, false);

		// Init notification with parameters
		notification.SetText(author, text, authorImage);
		notification.duration = duration;

		// Notify system the the bubble has been created
		instances.AddLast(notification);

		return notification;
	}

	/*
     * Create a timed information bubble
	 */
	public NotificationInstance CreateTimedNotification(string header, string content, float duration, InformationInstance.NotificationType typeImage, Sprite contextImage) {
		InformationInstance informationInstance = Instantiate(notificationPrefab);
		RectTransform rect = informationInstance.GetComponent<RectTransform>();
		
		// Add notification to the list
		rect.SetParent(transform, false);

		// Init notification with parameters
		informationInstance.Setup(header, content, typeImage, contextImage);
		informationInstance.duration = duration;

		// Notify system the the bubble has been created
		instances.AddLast(informationInstance);

		return informationInstance;
	}

	// Signaled by a bubble when its lifetime ends
	private void OnBubbleLifeTimeEnd(NotificationInstance bubble) {
		// Reached through SendMessageUpwards from an instance's PlaySequence. The entry leaves the
		// feed layout before its object is destroyed.
		instances.Remove(bubble);
		Destroy(bubble.gameObject);
	}
}
