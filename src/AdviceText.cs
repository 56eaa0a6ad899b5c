/*
 * Shows one randomly chosen localized tip and scrolls it leftward across its parent in a loop,
 * picking a new tip each time the object is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdviceText : MonoBehaviour {
	private const float speed = 50f;
	public GameObject scrollRectObject;
	private RectTransform rectTransform;
	private RectTransform parentRectTransform;
	private Text textLabel;

	private static string[] advicesKeys = {"advices.advice1", "advices.advice2", "advices.advice3",
		"advices.advice4", "advices.advice5", "advices.advice6", "advices.advice7",
		"advices.advice8", "advices.advice9", "advices.advice10"};

	// Use this for initialization
	void Start () {
		textLabel = GetComponent<Text>();
		rectTransform = GetComponent<RectTransform>();
		parentRectTransform = transform.parent.gameObject.GetComponent<RectTransform>();
		reloadAdvice();
	}
	
	// Update is called once per frame
	void Update () {
		// Moves the left edge 50 units per second; with a parent 400 wide the text travels from
		// x=400 to x=-400 in 16 seconds, then wraps back to the right side.
		rectTransform.offsetMin -= new Vector2(speed * Time.deltaTime, 0);
		if (rectTransform.offsetMin.x < -parentRectTransform.rect.width) {
			rectTransform.offsetMin = new Vector2(parentRectTransform.rect.width, 0);
		}
	}

	void OnEnable () {
		reloadAdvice();
	}

	public void reloadAdvice() {
		// Returns when Start has not yet cached the label, because OnEnable runs before Start on
		// first activation.
		if (textLabel == null) {
			return;
		}

		var r = Random.Range(0, advicesKeys.Length);
		textLabel.text = LocalizationManager.SharedManager.getLocalizeStringByKey(advicesKeys[r]);
	}
}
