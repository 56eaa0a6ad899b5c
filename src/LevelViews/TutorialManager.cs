/*
 * Base for level tutorials that show a text panel at the top or bottom of its parent and can lift
 * chosen objects above a shadow mask. setup must run before anything else: it finds the text, mask
 * and skip button, and it reads step and isShownLevelText back from the current level's
 * additionalObjects. showTutorialWithText saves each lifted object's sorting values and sibling
 * index. hideTutorialObject, called by skip and at the start of each new show, puts them back.
 * step and the welcome-text flag are written into that same level data.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace LevelViews {
	public class TutorialManager : MonoBehaviour {
		public GameObject tutorialObject;
		protected int step = 0;
		private GameObject textTutorialObject;
		protected GameObject backgroundMask;
		private Text textTutorial;
		private RectTransform parentRectTransform;
		private RectTransform rectTransform;
		protected bool isSetuped;
		protected bool isShownLevelText;
		protected bool isShowing;
		/// <summary>
		/// One list per lifted object: sprite layer ID and order, then layer ID and order for each
		/// child in transform order, then the sibling index if it has a RectTransform.
		/// </summary>
		private List<List<int>> previousPositionsObjects = new List<List<int>>();
		private List<GameObject> lastObjectsOnTop;
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}
		protected void showTutorialWithText (string text, bool onTop, List<GameObject> objectsOnTop = null) {
			if (!onTop) {
				rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);
			} else {
				// y becomes the parent height minus the panel height; a parent 1000 high and a
				// panel 200 high give 800.
				rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, parentRectTransform.rect.height - rectTransform.rect.height);
			}
			// Restores any objects lifted by the previous call before their saved values are
			// cleared and overwritten below.
			hideTutorialObject();
			backgroundMask.SetActive(objectsOnTop != null);
			if (objectsOnTop != null) {
				lastObjectsOnTop = objectsOnTop;
				previousPositionsObjects.Clear();
				foreach (var obj in objectsOnTop) {
					List<int> prevPos = new List<int>();
					if (obj.GetComponent<SpriteRenderer>() != null) {
						prevPos.Add (obj.GetComponent<SpriteRenderer>().sortingLayerID);
						prevPos.Add (obj.GetComponent<SpriteRenderer>().sortingOrder);
						// Sprites move onto the tutorial canvas's sorting layer at order 1 and
						// their children at order 2, so they draw over the mask; every child must
						// have a SpriteRenderer.
						int layerNumber = tutorialObject.GetComponentInParent<Canvas>().sortingLayerID;
						obj.GetComponent<SpriteRenderer>().sortingLayerID = layerNumber;
						obj.GetComponent<SpriteRenderer>().sortingOrder = 1;
						foreach (Transform child in obj.transform) {
							prevPos.Add (child.gameObject.GetComponent<SpriteRenderer>().sortingLayerID);
							prevPos.Add (child.gameObject.GetComponent<SpriteRenderer>().sortingOrder);
							child.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 2;
							child.gameObject.GetComponent<SpriteRenderer>().sortingLayerID = layerNumber;
						}
					}
					if (obj.GetComponent<RectTransform>() != null) {
						prevPos.Add (obj.GetComponent<RectTransform>().GetSiblingIndex());
						obj.GetComponent<RectTransform>().SetSiblingIndex(backgroundMask.GetComponent<RectTransform>().GetSiblingIndex());
					}
					previousPositionsObjects.Add (prevPos);
				}
			}
			textTutorial.text = text;
			tutorialObject.SetActive(true);
			// Stores step minus one, so a later setup starts with step one lower than at this
			// call.
			if (Models.Level.CurrentLevel.additionalObjects.ContainsKey("step")) {
				Models.Level.CurrentLevel.additionalObjects["step"] = step - 1;
			} else {
				Models.Level.CurrentLevel.additionalObjects.Add("step", step - 1);
			}
			// The ad banner is hidden only for bottom placement.
			if (!onTop) {
				AdManager.SharedManager.hideBanner ();
			}
		}

		protected virtual void setup () {
			textTutorialObject = tutorialObject.transform.Find("TextTutorial").gameObject;
			backgroundMask = HackmeGameUtils.Utils.childrenGameObjects(tutorialObject.transform.parent.gameObject).Find(obj => obj.name == "ShadowTutorial");
			backgroundMask.SetActive(false);
			textTutorial = textTutorialObject.GetComponent<Text>();
			parentRectTransform = tutorialObject.transform.parent.gameObject.GetComponent<RectTransform>();
			rectTransform = tutorialObject.GetComponent<RectTransform>();
			tutorialObject.transform.Find("Skip").gameObject.GetComponent<Button>().onClick.AddListener(skip);
			if (Models.Level.CurrentLevel.additionalObjects.ContainsKey("step")) {
				step = (int)Models.Level.CurrentLevel.additionalObjects["step"];
			}
			if (Models.Level.CurrentLevel.additionalObjects.ContainsKey("isShownLevelText")) {
				isShownLevelText = (bool)Models.Level.CurrentLevel.additionalObjects["isShownLevelText"];
			}
			isSetuped = true;
		}
		public void skip () {
			LevelManager.currentManager.disableTapHouse(0.5f);
			hideTutorialObject();
		}

		protected void hideTutorialObject() {
			tutorialObject.SetActive(false);
			backgroundMask.SetActive(false);
			// Reads each saved list in the order it was written: indices 0 and 1 for the object,
			// then pairs from index 2 for each child.
			for (int i = 0; i < previousPositionsObjects.Count; i++) {
				List<int> positions = previousPositionsObjects[i];
				if (lastObjectsOnTop[i].GetComponent<SpriteRenderer>() != null) {
					lastObjectsOnTop[i].GetComponent<SpriteRenderer>().sortingLayerID = positions[0];
					lastObjectsOnTop[i].GetComponent<SpriteRenderer>().sortingOrder = positions[1];
					int position = 1;
					foreach (Transform child in lastObjectsOnTop[i].transform) {
						child.gameObject.GetComponent<SpriteRenderer>().sortingLayerID = positions[position * 2];
						child.gameObject.GetComponent<SpriteRenderer>().sortingOrder = positions[position * 2 + 1];
						position++;
					}
				}
				if (lastObjectsOnTop[i].GetComponent<RectTransform>() != null) {
					lastObjectsOnTop[i].GetComponent<RectTransform>().SetSiblingIndex(positions[0]);
				}
			}
		}
		protected void didShowWelcomeLevelText () {
			isShownLevelText = true;
			isShowing = false; 
			if (Models.Level.CurrentLevel.additionalObjects.ContainsKey("isShownLevelText")) {
				Models.Level.CurrentLevel.additionalObjects["isShownLevelText"] = isShownLevelText;
			} else {
				Models.Level.CurrentLevel.additionalObjects.Add("isShownLevelText", isShownLevelText);
			}
		}
	}
}
