/*
 * Drives a hard-light emitter from the Enable flag of the TObject on the same object. When
 * enabled, it tints its light material green, plays the base sound once and tells the Ray child's
 * beam to switch on. When disabled, it turns gray, stops the sound and switches the beam off.
 * StateUpdate recomputes Invert from InvertingObjects and reruns UpdateObject only when that value
 * changes.
 */
using UnityEngine;

[System.Serializable]
public class THardLight : MonoBehaviour 
{
	public Transform    MeshBase;
	GameObject    StartingBeam;
	
	public GameObject HBlock;
	public GameObject VBlock;
	Material      SharedMatHBlock;
	Material      SharedMatVBlock;
	TObject       ObjectScript;
	
	// Control inverting objects
	public GameObject[] InvertingObjects;
	public bool   Invert;
	private bool  OldInvert;
	
	const int    cActive   = 0;
	const int    cEnabled  = 1;
	const int    cDisabled = 2;
	int    cInvert   = 4; // Enable if all InvertingObjects are On
	
	Color GreenColor = new Color(0f, 0.85f, 0f);
	Color GrayColor  = new Color(0.15f, 0.15f, 0.15f);
	
	Material SharedMaterial;
	
	bool on = true; //—удерживает от повтрного пуска звука
	int issound;

	public void Start () {

		MeshBase.audio.maxDistance = 5;
		MeshBase.audio.rolloffMode = AudioRolloffMode.Custom;
		MeshBase.audio.volume = 0.25f;
		MeshBase.audio.spread = 130f;
		// Audio is started or stopped here only when the stored Sound setting is 0.
		issound = PlayerPrefs.GetInt("Sound");

		ObjectScript = gameObject.GetComponent(typeof(TObject)) as TObject;
		StartingBeam = transform.Find("Ray").gameObject;
		// If several materials carry this instance name, the last one wins, and SwitchColor
		// depends on one being found.
		for (int i=0; i<MeshBase.renderer.materials.Length; i++)
			if (MeshBase.renderer.materials[i].name=="antigrav-light (Instance)") SharedMaterial = MeshBase.renderer.materials[i];
		UpdateObject();
	}
	
	public void Update () {	
	}	
	
	public void UpdateObject(){
		if (ObjectScript.Enable) {
			 // The on flag goes false after Play and back to true after Stop, so each start is
			 // paired with one stop.
			 if (on && issound == 0){ //Ёто чтоб звук запускалс€ всего один раз а не в каждом кадре
				MeshBase.audio.Play();
				on = false;
			 }
			 SwitchColor(cActive);
			 StartingBeam.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);
		} else {
			if (!on && issound == 0){
				MeshBase.audio.Stop();
				on = true;
			 }
			 SwitchColor(cDisabled);
			 StartingBeam.SendMessage("UpdateObject", false, SendMessageOptions.DontRequireReceiver);
		}
	}
		
	public void SwitchColor(int num){
		switch (num){
			case cActive:
				SharedMaterial.color = GreenColor; break;
			case cEnabled:
				SharedMaterial.color = GreenColor; break;
			case cDisabled:
				SharedMaterial.color = GrayColor; break;
		}
	}
	
	public bool GetInvertingState(){
		// With no inverting objects, the Invert field is returned as it is. Otherwise the result
		// is true only if every listed object's TObject is Active, and false at the first one that
		// is not.
		if (InvertingObjects.Length == 0) return Invert;
		// Control multiple objects for one invertor
		for (int i=0; i<InvertingObjects.Length; i++){
			if (!(InvertingObjects[i].GetComponent(typeof(TObject)) as TObject).Active) return false;
		}
		return true;
	}
			
	public void StateUpdate(){		
		Invert = GetInvertingState();
		// OldInvert starts false, so the first call that yields true triggers UpdateObject.
		if (Invert != OldInvert){
			OldInvert = Invert;
			UpdateObject();
		}	
	}
}
