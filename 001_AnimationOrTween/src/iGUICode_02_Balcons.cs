/*
 * Same pause menu pattern: Escape shows or hides container1 while pausing or resuming time. The
 * buttons go to "Menu", reload the current scene, or close the menu, and getInstance returns the
 * last awakened instance.
 */
using UnityEngine;
using iGUI;

public class iGUICode_02_Balcons : MonoBehaviour {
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
	private static iGUICode_02_Balcons instance;
	void Awake()
	{
		instance = this;
	}
	public static iGUICode_02_Balcons getInstance()
	{
		return instance;
	}
	public void button3_Click(iGUIButton caller)
	{
		Time.timeScale = 1.0f;
		// Resets time first, since the menu sets it to 0 while open.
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
				// Opening the menu freezes time; the next Escape or button1 restores it.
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
