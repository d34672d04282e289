using UnityEngine;

public class iGUICode_08_LaserIsSafe : MonoBehaviour {	 

	
	
	
////  Don't remove these comments.
//<iGUICodeExport>

/////////// Alle Elemente sind hier, der Root ist das letzte Element!!! ///

[HideInInspector] // otherwise, it'll get exported twice (once automatically)
public iGUI.iGUIButton button3; 
[HideInInspector] // otherwise, it'll get exported twice (once automatically)
public iGUI.iGUIButton button2; 
[HideInInspector] // otherwise, it'll get exported twice (once automatically)
public iGUI.iGUIButton button1; 
[HideInInspector] // otherwise, it'll get exported twice (once automatically)
public iGUI.iGUIContainer container1; 
[HideInInspector] // otherwise, it'll get exported twice (once automatically)
public iGUI.iGUIRoot root1; 


//////// Methodenvorbereitung ////////
static iGUICode_08_LaserIsSafe instance; 
void Awake() {
	instance = this;
}
public static iGUICode_08_LaserIsSafe getInstance() {
	return instance;
}



public void button3_Click(iGUI.iGUIButton caller) {

    // timeScale survives a scene load, so it is reset first; otherwise the menu would open frozen.
    Time.timeScale = 1F;
Application.LoadLevel("Menu");

}

public void button2_Click(iGUI.iGUIButton caller) {

    // Reloads the current scene by name, resetting speed first for the same reason.
    Time.timeScale = 1F;
Application.LoadLevel(Application.loadedLevelName);
    
}

public void button1_Click(iGUI.iGUIButton caller) {

    // Resume mirrors the Escape branch that hides the panel.
    Time.timeScale = 1F;
container1.enabled=false;
}



//</iGUICodeExport>


void Update ()
{
if (Input.GetKeyDown(KeyCode.Escape))
{
    // The panel's enabled flag is the pause state: hidden means running, so Escape freezes time
    // and shows it, else resumes.
    if(container1.enabled==false)
    {
    Time.timeScale = 0F;
    container1.enabled=true;
    }
    else
    {
    Time.timeScale = 1F;
    container1.enabled=false;
    }
}


}
}
