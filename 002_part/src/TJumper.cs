/*
 * Colours a jumper pad's light material from the TObject on the same object: green when enabled
 * and active, red when enabled but inactive, and gray when disabled. Start finds the jumper-light
 * material instance on Base and applies the colour once. After that, UpdateObject must be called
 * to refresh it. ObjectParams and UserParams hold the launch settings that TJumperZoneTrigger
 * reads.
 */
using UnityEngine;

[System.Serializable]
public class TJumper : MonoBehaviour 
{
	public Transform   Base;              // Platform cones					
	TObject      ObjectScript;
	Material 	 SharedMaterial;			
	
	//  user input
	public Vector2 ObjectParams;
	public Vector2 UserParams;

	const int    cActive   = 0;
	const int    cEnabled  = 1;
	const int    cDisabled = 2;

	Color GrayColor  = new Color(0.15f, 0.15f, 0.15f);
	Color GreenColor = new Color(0f, 0.85f, 0f);
	Color RedColor   = Color.red;
	Color StartColor;
	Color EndColor;
	
	public void Start () {
		ObjectScript = gameObject.GetComponent(typeof(TObject)) as TObject;
		for (int i=0; i<Base.renderer.materials.Length; i++)
			if (Base.renderer.materials[i].name=="jumper-light (Instance)") SharedMaterial = Base.renderer.materials[i];
		UpdateObject();
	}
	
	public void UpdateObject(){
		// The trailing else binds to the outer Enable check, so Active matters only while enabled.
		if (ObjectScript.Enable) if (ObjectScript.Active) SwitchColor(cActive); else SwitchColor(cEnabled);
		else SwitchColor(cDisabled);
	}
		
	public void SwitchColor(int num){
		switch (num){
			case cActive:
				SharedMaterial.color = GreenColor; break;
			case cEnabled:
				SharedMaterial.color = RedColor; break;
			case cDisabled:
				SharedMaterial.color = GrayColor; break;
		}
	}
}
