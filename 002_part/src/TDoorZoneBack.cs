/*
 * Tells the parent TDoor whether a layer 10 object is inside the back trigger. OnTriggerStay sets
 * the flag again on every physics step while the object stays.
 */
using System;

[Serializable]
public class TDoorZoneBack : UnityEngine.MonoBehaviour
{
	private TDoor MainScript;
	
	public virtual void Start (){
		MainScript = (TDoor)base.transform.parent.GetComponent(typeof(TDoor));
	}
	
	public virtual void OnTriggerStay (UnityEngine.Collider other){
		if(other.gameObject.layer == 10){
			MainScript.UserInBackZone = true;
		}
	}
	
	public virtual void OnTriggerExit (UnityEngine.Collider other){
		if(other.gameObject.layer == 10){
			  MainScript.UserInBackZone = false;
		}
	}
}
