using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubbleInstance : NotificationInstance {

	[SerializeField]
	private RectTransform worldBubble;
	[SerializeField]
	private RectTransform feedBubble;
	[SerializeField]
	private Text[] authorFields;
	[SerializeField]
	private Text[] contentBoxes;
	[SerializeField]
	private RawImage paintingImage;
	[SerializeField]
	private Image authorImage;

	// Current mode
	[HideInInspector]
	public bool inWorld = false;
	private bool inWorldLast;

	public bool shouldShowWorldBubble {
		get { return this.inWorld; }
	}
	
	// Use this for initialization
	void Start () {
		// Starts as the opposite of inWorld, so the first frame of PlaySequence sees a change and
		// shows or hides the world bubble to match the mode.
		this.inWorldLast = !this.inWorld;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetText(string author, string text, Sprite authorImage) {
		foreach (Text textField in this.authorFields)
			textField.text = author;
		foreach (Text contentBox in this.contentBoxes)
			contentBox.text = text;
		this.authorImage.sprite = authorImage;
	}

	public void SetPainting(Texture texture) {
		this.paintingImage.texture = texture;
	}

	public override IEnumerator PlaySequence(Transform followPoint) {
		RectTransform canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
		RectTransform rect = transform.parent.GetComponent<RectTransform>();
		float startTime = Time.time;

		// Play appear animaiton
		while (Time.time- startTime < duration) {
			// Rises from 0 to 1 over the first popupTime seconds and falls back over the last
			// popupTime. With duration 5 and popupTime 0.5, at t=4.75 the curve is sampled at 0.5.
			float delta = popupCurve.Evaluate(Mathf.Clamp01((Time.time - startTime) / popupTime) * (1.0f - Mathf.Clamp01((Time.time- startTime - duration + popupTime) / popupTime)));

			// Show or hide world bubble immidietely if mode changed
			if (this.inWorldLast != this.inWorld) {
				this.worldBubble.gameObject.SetActive(this.inWorld);
				this.inWorldLast = this.inWorld;
			}

			// Scale in bubble over time
			this.worldBubble.localScale = new Vector3(delta, delta, 1);

			// Handle world bubble position pooint
			Vector2 viewportPos = Camera.main.WorldToViewportPoint(followPoint.position);
			// Viewport coordinates run from 0 to 1, so multiplying by the canvas size gives canvas
			// units. For example, (0.5, 0.25) on a 1920x1080 canvas gives (960, 270).
			Vector2 screenPos = new Vector2(viewportPos.x * canvas.sizeDelta.x, viewportPos.y * canvas.sizeDelta.y);
			worldBubble.anchoredPosition = screenPos;

			// Scale in feed bubble
			this.feedBubble.localScale = new Vector3(delta, delta, 1);

			// The lerp factor is the remaining gap itself, so gaps of one unit or more snap at
			// once and only smaller gaps ease in.
			this.feedBubble.anchoredPosition = new Vector2(this.feedBubble.anchoredPosition.x, Mathf.Lerp(this.feedBubble.anchoredPosition.y, this.feedDisplayTargetY, Mathf.Abs(this.feedDisplayTargetY - this.feedBubble.anchoredPosition.y)));
			yield return null;
		}

		// Signal to manager that bubble has expired
		SendMessageUpwards("OnBubbleLifeTimeEnd", this);
	}
}
