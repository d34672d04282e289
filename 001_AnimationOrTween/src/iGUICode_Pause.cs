/*
 * Pause overlay: Escape toggles container1 and freezes or resumes time through Time.timeScale.
 * Every button restores a timeScale of 1 before resuming, restarting or going to the menu.
 */
using UnityEngine;
using iGUI;

public class iGUICode_Pause : MonoBehaviour {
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
	 void  Awake (){
		instance = this;
	}
	
	private static iGUICode_Pause instance;
	
	public static iGUICode_Pause getInstance()
	{
		return instance;
	}
	
	/// <summary>
	/// timeScale is global and survives a scene load, so it is reset before leaving.
	/// </summary>
	public void button3_Click (iGUIButton caller){
		Time.timeScale = 1f;
		Application.LoadLevel("Menu");
	}
	
	public void button2_Click (iGUIButton caller){
		Time.timeScale = 1f;
		Application.LoadLevel(Application.loadedLevelName);
	}
	
	public void button1_Click (iGUIButton caller){
		Time.timeScale = 1f;
		container1.enabled = false;
	}
	
	 void  Update (){
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(container1.enabled == false)
			{
				Time.timeScale = 0f;
				container1.enabled = true;
			} else 
			{
				Time.timeScale = 1f;
				container1.enabled = false;
			}
		}
	}

}
