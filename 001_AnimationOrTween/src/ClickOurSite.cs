/*
 * Opens a fixed web address when the object is clicked.
 */
using UnityEngine;

public class ClickOurSite : MonoBehaviour {
	void OnClick() {
		Application.OpenURL("http://www.studio.example/");
	}
}
