/*
 * Loads portal quality, gun reflection, axis inversion and mouse sensitivity from PlayerPrefs into
 * public fields at Start.
 */
using UnityEngine;

public class GunPortalMouseController : MonoBehaviour {
	public bool InvertAxis = false;
	public int PortalQualitySettings = (int)Portal.QualitySettings.Normal;
	public bool GunReflection = true;
	public float MouseSensitivity = 0.5f;
	
	void Start () {
		// Only "Fast" and "High" change the field; any other saved string leaves the inspector
		// value as it is.
		if (PlayerPrefs.GetString("PortalQualitySettings", "Normal") == "Fast") {
			PortalQualitySettings = (int)Portal.QualitySettings.Fast;
        }
        else if (PlayerPrefs.GetString("PortalQualitySettings", "Normal") == "High") {
			PortalQualitySettings = (int)Portal.QualitySettings.High;
        }
		// Missing keys read as 0, so both flags become false.
		GunReflection = PlayerPrefs.GetInt("GunReflection")==1?true:false;
		InvertAxis = PlayerPrefs.GetInt("InvertAxis")==1?true:false;
		// An unset key yields 1.5, not the 0.5 field initializer.
		MouseSensitivity = PlayerPrefs.GetFloat("MouseSensitivity",1.5f);
	}
}
