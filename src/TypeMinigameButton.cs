/*
 * Marks a button as selected by tinting its icon and raising it 5 units, or restores white and
 * lowers it. needToChange is set only when the value differs, so repeated equal assignments never
 * shift it. A value set before Start is applied once Start finds the icon.
 */
using UnityEngine;

public class TypeMinigameButton : MonoBehaviour {

	private bool isSelected;

	private bool needToChange;
	private GameObject icon;

	public bool IsSelected {
		get {
			return isSelected;
		}
		set {
			needToChange = isSelected != value;
			isSelected = value;
			updateView();
		}

	}



	// Use this for initialization
	void Start () {
		icon = transform.Find("icon").gameObject;
		updateView();
	}

	private void updateView () {
		if (icon == null) {
			return;
		}
		if (needToChange) {
			icon.GetComponent<UnityEngine.UI.Image>().color = isSelected ? Colors.ModificationBlueImproved : Color.white;
			RectTransform rectTransform = GetComponent<RectTransform>();
			rectTransform.localPosition += isSelected ? new Vector3(0, 5f) : new Vector3(0, -5f);
		}
	}
}
