/*
 * Opens a web page in a new browser tab on click; Awake writes the Level1_Opened to Level19_Opened
 * keys that ClickLoadLevel reads.
 */
using UnityEngine;

public class ClickMoreGames : MonoBehaviour {
	void OnClick() {
		Application.ExternalEval("window.open('http://www.studio.example/games/','_blank')");
	}
	
	void Awake() {
		for(int i=1; i<20; ++i) {
			string LevelKey = "Level"+i+"_Opened";
			PlayerPrefs.SetInt(LevelKey,1);
		}
	}
}
