/*
 * Level-select button whose GameObject name is its level number; it tracks scene LevelNumber+2 and
 * loads that scene on click. Start colours the button red when locked, blue when unlocked but
 * still streaming, and gold when unlocked and fully streamed. Update later turns blue to gold once
 * streaming finishes.
 */
using UnityEngine;

public class ClickLoadLevel : MonoBehaviour {
	private int LevelNumber;
	private string LevelKey;
	private bool Opened;
	private bool Downloaded;
	private string Text;
	private UIButtonColor BtnOptions;
	private UISlicedSprite Background;
	private UILabel Label;
	
	void Start() {
		// int.Parse throws if the name is not numeric; ContinuePlaying renames its button to a
		// form such as "05", which parses as 5.
		LevelNumber = int.Parse(name);
		LevelKey = "Level"+LevelNumber+"_Opened";
		// Level 1 counts as opened even with no saved key.
		Opened = PlayerPrefs.GetInt(LevelKey)==1 || LevelNumber==1;
		BtnOptions = GetComponent<UIButtonColor>();
		Background = GetComponentInChildren<UISlicedSprite>();
		Label = GetComponentInChildren<UILabel>();
		// Level 1 maps to scene 3, level 2 to scene 4, and so on.
		Downloaded = Application.GetStreamProgressForLevel(LevelNumber+2)==1.0f;
		
		Text = Label.text;
		
		if(Opened) {
			if(Downloaded) {
				UnityEngine.Color GoldColor = new UnityEngine.Color(1.0f,0.8f,0.0f,1.0f);
				BtnOptions.hover = GoldColor;
				BtnOptions.pressed = GoldColor;
				if(Background)
					Background.color = GoldColor;
			}
			else {
				BtnOptions.hover = UnityEngine.Color.blue;
				BtnOptions.pressed = UnityEngine.Color.blue;
				if(Background)
					Background.color = UnityEngine.Color.blue;
			}
		}
		else {
			BtnOptions.hover = UnityEngine.Color.red;
			BtnOptions.pressed = UnityEngine.Color.red;
			if(Background)
				Background.color = UnityEngine.Color.red;
		}
	}
	
	void OnClick() {
		// Loading happens only when the hosting page address starts with one of these four
		// prefixes and the level is both opened and streamed.
		if(
			Application.absoluteURL.StartsWith("http://www.kongregate.com") ||
			Application.absoluteURL.StartsWith("https://www.kongregate.com") ||
			Application.absoluteURL.StartsWith("http://chat.kongregate.com") ||
			Application.absoluteURL.StartsWith("https://chat.kongregate.com")
		)
			
		{
			if(Opened && Downloaded) {
				Application.LoadLevel(LevelNumber+2);
			}
		}
	}
	
	void Update() {
		Downloaded = Application.GetStreamProgressForLevel(LevelNumber+2)==1.0f;
		if(!Downloaded)
			return;
		
		// Blue marks an opened button that was still streaming; red locked buttons and buttons
		// that are already gold are left as they are.
		if(BtnOptions.hover==UnityEngine.Color.blue) {
			UnityEngine.Color GoldColor = new UnityEngine.Color(1.0f,0.8f,0.0f,1.0f);
			BtnOptions.hover = GoldColor;
			BtnOptions.pressed = GoldColor;
			if(Background)
				Background.color = GoldColor;
				
			// Restores the label text captured in Start.
			Label.text = Text;
		}
	}
}
