/*
 * Applies the saved quality level at Start. It also handles the GoFullscreen and GoNoFullscreen
 * messages sent by ClickFullscreen, setting either the saved resolution in fullscreen or a fixed
 * 800x600 window.
 */
using UnityEngine;

public class SwitchQualitySettings : MonoBehaviour {
	void Start () {
		SwitchQuality();
	}
	
	void GoFullscreen() {
		if(!Screen.fullScreen) {
            Screen.fullScreen = true;
        }
        SetResolution("");
	}
	
	void GoNoFullscreen() {
		if (Screen.fullScreen) {
            Screen.fullScreen = false;
        }
        SetResolution("800x600");
	}
	
	void SetResolution(string val) {
		// Any non-empty argument yields "800x600"; only an empty one reads the saved setting and
		// requests fullscreen. int.Parse throws on a malformed saved value.
		string Settings = (val==string.Empty)?PlayerPrefs.GetString("ResolutionSettings", "800x600"):"800x600";
		// Splits on the character 'x', e.g. "1024x768" gives 1024 and 768.
		string[] Values = Settings.Split("x"[0]);
		Screen.SetResolution(int.Parse(Values[0]),int.Parse(Values[1]),val==string.Empty);
	}
	
	void SwitchQuality() {
		string Settings = PlayerPrefs.GetString("QualitySettings","Normal");
		int Quality = 3;
		if(Settings == "Fast") {
			Quality = 4;
		}
		else if(Settings == "High") {
			Quality = 2;
		}
		else if(Settings == "Ultra") {
			Quality = 1;
		}
		else {
			Quality = 3;
		}
		// Counts back from the last quality level, e.g. with six levels Ultra gives 5, High 4,
		// Normal 3 and Fast 2.
		QualitySettings.SetQualityLevel(QualitySettings.names.Length-Quality,true);
	}
}
