/*
 * Shows a laser emitter's TObject state in its visuals and beam. Enabled and active turns the
 * Lightening material green, lights the LensFlare and switches the LaserBeam child on. Enabled but
 * inactive shows red, and disabled shows gray; both turn the light off and switch the beam off.
 * Start looks up these children by path, overwriting the Lightening and InnerLight values set in
 * the inspector, then applies the state once.
 */
using UnityEngine;

[System.Serializable]
public class TLaser : MonoBehaviour 
{
	TObject ObjectScript;

	Color GrayColor  = new Color(0.15f, 0.15f, 0.15f);
	Color GreenColor = new Color(0f, 0.85f, 0f);
	Color RedColor   = Color.red;
	
	const int    cActive   = 0;
	const int    cEnabled  = 1;
	const int    cDisabled = 2;
	
	public GameObject Lightening;
	public GameObject InnerLight;
	GameObject StartingBeam;
	Material SharedMaterial;
	
	public void Start () {
		ObjectScript = gameObject.GetComponent(typeof(TObject)) as TObject;
		StartingBeam = transform.Find("LaserBeam").gameObject;
		Lightening = transform.Find("Mesh/LazerGen").gameObject;
		InnerLight = transform.Find("LensFlare").gameObject;
		
		for (int i=0; i<Lightening.renderer.materials.Length; i++)
			if (Lightening.renderer.materials[i].name=="Lightening-Material (Instance)") SharedMaterial = Lightening.renderer.materials[i];
		UpdateObject();
	}
	
	public void UpdateObject(){
		// The final else belongs to this Enable check, so Active is consulted only while enabled.
		if (ObjectScript.Enable) 
		if (ObjectScript.Active) {
			 SwitchColor(cActive);
			 InnerLight.light.enabled = true;
			 StartingBeam.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);
		} else {
			 SwitchColor(cEnabled);
			 InnerLight.light.enabled = false;
			 StartingBeam.SendMessage("UpdateObject", false, SendMessageOptions.DontRequireReceiver);
		} else {
			 SwitchColor(cDisabled);
			 InnerLight.light.enabled = false;
			 StartingBeam.SendMessage("UpdateObject", false, SendMessageOptions.DontRequireReceiver);
		}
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
