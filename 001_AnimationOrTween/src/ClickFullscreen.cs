/*
 * On click, asks the "MenuController" object to switch fullscreen on or off, choosing the message
 * from the current Screen.fullScreen state.
 */
using UnityEngine;

public class ClickFullscreen : MonoBehaviour {
	private GameObject MenuController;
	
	void Start () {
		MenuController = GameObject.Find("MenuController");
	}
	
	void OnClick() {
		if(MenuController) {
			if(!Screen.fullScreen) {
				MenuController.SendMessage("GoFullscreen", SendMessageOptions.DontRequireReceiver);
			}
			else {
				MenuController.SendMessage("GoNoFullscreen", SendMessageOptions.DontRequireReceiver);		
			}
		}
	}
}
