using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A secret opened once by a tap on its Button.
/// </summary>
public class ButtonSecret : Secret {
	void Start () {
		GetComponent<Button>().onClick.AddListener(tapSecret);
	}

	void tapSecret () {
		if (isSetuped && !isOpened) {
			didOpen();
		}
	}
}
