/*
 * Pause menu for a level. Escape toggles container1 and freezes or resumes time. Three buttons
 * return to the "Menu" scene, reload the current scene, or resume, and the last awakened instance
 * is exposed statically.
 */
using UnityEngine;
using iGUI;

public class iGUICode_01_Escape : MonoBehaviour {
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUIButton button3;
	[HideInInspector]
	public iGUIButton button2;
	[HideInInspector]
	public iGUIButton button1;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIRoot root1;
	private static iGUICode_01_Escape instance;
	void Awake()
	{
		instance = this;
	}
	public static iGUICode_01_Escape getInstance()
	{
		return instance;
	}
	public void button3_Click(iGUIButton caller)
	{
		// Time scale is reset before loading so the next scene does not start frozen.
		Time.timeScale = 1.0f;
		Application.LoadLevel("Menu");
	}
	public void button2_Click(iGUIButton caller)
	{
		Time.timeScale = 1.0f;
		Application.LoadLevel(Application.loadedLevelName);
	}
	public void button1_Click(iGUIButton caller)
	{ 
		Time.timeScale = 1.0f;
		container1.enabled = false;
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(container1.enabled==false) {
				// A timeScale of 0 stops scaled time while the menu is shown.
				Time.timeScale = 0.0f;
				container1.enabled = true;
			}
			else {
				Time.timeScale = 1.0f;
				container1.enabled = false;
			}
		}
	}
}
