using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes a click anywhere on the slider jump the value to that spot.
/// </summary>
[RequireComponent(typeof(Slider))]
public class SliderExtra : MonoBehaviour {

	Slider slider;
	// Use this for initialization
	void Start () {
		slider = GetComponent<Slider> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			RectTransform t = GetComponent<RectTransform> ();


			Vector2 localPoint;
			// The null camera argument fits a Screen Space Overlay canvas.
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle (
				t, Input.mousePosition,
				null,
				out localPoint)) {
				if (t.rect.Contains (localPoint)) {
					Debug.Log (localPoint.y);
					Canvas canvas = GetComponentInParent<Canvas> ();
					Debug.Log ((localPoint.y*t.sizeDelta.y / canvas.scaleFactor));
					switch (slider.direction) {
					case Slider.Direction.BottomToTop:
						// localPoint is measured from the pivot, so the rect's bottom or left edge
						// (rect.y or rect.x) is taken off to get the distance from that edge. For
						// example, a click 30 units up a 120-high slider gives 0.25. Lerp clamps
						// the fraction to 0..1.
						slider.value = Mathf.Lerp (slider.minValue, slider.maxValue, (localPoint.y - t.rect.y) / t.rect.height);
						break;
					case Slider.Direction.TopToBottom:
						slider.value = Mathf.Lerp (slider.minValue, slider.maxValue, 1f - (localPoint.y - t.rect.y) / t.rect.height);
						break;
						
					case Slider.Direction.LeftToRight:
						slider.value = Mathf.Lerp (slider.minValue, slider.maxValue, (localPoint.x - t.rect.x) / t.rect.width);
						break;
					case Slider.Direction.RightToLeft:
						slider.value = Mathf.Lerp (slider.minValue, slider.maxValue, 1f - (localPoint.x - t.rect.x) / t.rect.width);
						break;
					}
				}
			}
		}
	}
}
