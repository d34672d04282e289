/*
 * A trigger zone under a TButton. Depending on PlayerMode, it reports layer 10 objects or objects
 * on layers 9 or 11 tagged "Cube". It counts cubes as they enter, so the button stays pressed
 * until the last one leaves.
 */
using System;

[Serializable]
public class TButtonPlayerZoneTrigger : UnityEngine.MonoBehaviour
{	
	private TButton MainScript;
	
	public bool PlayerMode; //этот параметр отвечает за то, будет ли триггер, реагировать на игрока или на куб
	private int CubeCount;
		
	private float CubeStayAcc;
	private bool CubeEmerg;
	
	public virtual void Start (){
		MainScript = (TButton)base.transform.parent.GetComponent(typeof(TButton));
	}
	
	public virtual void OnTriggerEnter (UnityEngine.Collider other){
		ResetCubes();
		
		if(other.gameObject.layer == 10 && PlayerMode)
			MainScript.PlayerPressing = true;
		
		if((other.gameObject.layer == 9 || other.gameObject.layer == 11) && !PlayerMode)
    		if(other.gameObject.tag == "Cube"){
        	  	MainScript.CubePressing = true;
        	  	CubeCount++;
    		}
	}
	
	public virtual void OnTriggerStay (UnityEngine.Collider other){
		ResetCubes();
	}
	
	public virtual void OnTriggerExit (UnityEngine.Collider other){
		ResetCubes();
		
		if(other.gameObject.layer == 10 && PlayerMode)
			MainScript.PlayerPressing = false;
		
		if((other.gameObject.layer == 9 || other.gameObject.layer == 11) && !PlayerMode)
    		if(other.gameObject.tag == "Cube"){
        	  	CubeCount--;
        	  	// The press is released only when the count gets back to zero.
        	  	if(CubeCount == 0)
        		  MainScript.CubePressing = false;
    		}
	}
	
	public virtual void ResetCubes (){
		CubeStayAcc = 0;
		CubeEmerg = false;
	}
	
	/// <summary>
	/// If no enter, stay or exit event arrives for more than half a second, Update treats the zone
	/// as empty and clears the count and the cube press once.
	/// </summary>
	public virtual void Update (){
		CubeStayAcc = CubeStayAcc + UnityEngine.Time.deltaTime;
		if(CubeStayAcc > 0.5f){
			if(!CubeEmerg){
				CubeCount = 0;
				CubeEmerg = true;
				MainScript.CubePressing = false;
			}
		}
	}
}
