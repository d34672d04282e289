/*
 * Opens a sliding door when its TObject is active, or enabled without mechanic activation. Two
 * child trigger scripts set UserInBackZone and UserInFrontZone. Update merges the two, writes each
 * change into the TObject as MechanicsIsActive, plays a sound when the door opens or closes, and
 * eases the door leaves toward their open or closed heights.
 */
using System;

[Serializable]
public class TDoor : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform Base;
	public UnityEngine.Transform LeftDoor;
	public UnityEngine.Transform RightDoor;	
	
	private TObject ObjectScript;
	private UnityEngine.Material SharedMaterial;
			
	private int cActive = 0;
	private int cEnabled = 1;
	private int cDisabled = 2;
	
	private UnityEngine.Color YellowColor = new UnityEngine.Color(0f, 0.85f, 0f);
	private UnityEngine.Color GreenColor = new UnityEngine.Color(0f, 0.85f, 0f);
	private UnityEngine.Color RedColor = UnityEngine.Color.red;
	
	public bool UserInBackZone;
	public bool UserInFrontZone;
	
	private bool InAnyZone;
    
	/// <summary>
	/// Starting at true makes the first Update write MechanicsIsActive = false into the TObject
	/// when no zone is occupied.
	/// </summary>
	private bool OldInAnyZone = true;
	
	/// <summary>
	/// Inputsound and Output take turns so the sound plays once on opening and once on closing, not
	/// every frame.
	/// </summary>
	private bool Inputsound = true;
	private bool Output;
	
	private int issound;
	
	public virtual void Start (){
		base.audio.maxDistance = 5;
        base.audio.rolloffMode = UnityEngine.AudioRolloffMode.Custom;
        base.audio.volume = 0.15f;
	   base.audio.spread = 130;
		
		ObjectScript = (TObject)base.GetComponent(typeof(TObject));
		
		issound = UnityEngine.PlayerPrefs.GetInt("Sound");
		
		// Needs a material named "door-light (Instance)" on Base, because SwitchColor writes its
		// color.
		for(int x = 0; x<Base.renderer.materials.Length; x++){
			if(Base.renderer.materials[x].name == "door-light (Instance)")
				SharedMaterial = Base.renderer.materials[x];
		}
		
		UpdateObject();
	}
	
	public virtual void Update (){
		InAnyZone = (UserInBackZone || UserInFrontZone);
		
		if(issound == 0)
			if(ObjectScript.Active || (ObjectScript.Enable && !ObjectScript.UseMechanicActivation)){
				if(Inputsound){
					base.audio.Play();
					Output = true;
					Inputsound = false;
				}
			}
			else{
				if(Output){
					base.audio.Play();
					Inputsound = true;
					Output = false;
				}
			}
		
		
		// The TObject is updated only when zone occupancy changes.
		if(OldInAnyZone != InAnyZone){
			OldInAnyZone = InAnyZone;
			ObjectScript.MechanicsIsActive = InAnyZone;
			ObjectScript.StateUpdate();
			UpdateObject();
		}
		
		if(ObjectScript.Active || (ObjectScript.Enable && !ObjectScript.UseMechanicActivation)){
		    // Each frame the leaves close deltaTime*10 of the gap: when open, left moves to local
		    // y 1 and right to -1; when closed, both move to 0.
		    LeftDoor.localPosition = ((UnityEngine.Vector3)(new UnityEngine.Vector3(LeftDoor.localPosition.x, (UnityEngine.Mathf.Lerp(LeftDoor.localPosition.y, 1f, (UnityEngine.Time.deltaTime * 10))), LeftDoor.localPosition.z)));
		    RightDoor.localPosition = ((UnityEngine.Vector3)(new UnityEngine.Vector3(RightDoor.localPosition.x, (UnityEngine.Mathf.Lerp(RightDoor.localPosition.y, -1f, (UnityEngine.Time.deltaTime * 10))), RightDoor.localPosition.z)));
		}
		else{
			 LeftDoor.localPosition  = ((UnityEngine.Vector3)(new UnityEngine.Vector3(LeftDoor.localPosition.x, (UnityEngine.Mathf.Lerp(LeftDoor.localPosition.y, 0f, (UnityEngine.Time.deltaTime * 10))), LeftDoor.localPosition.z)));
		    RightDoor.localPosition = ((UnityEngine.Vector3)(new UnityEngine.Vector3(RightDoor.localPosition.x, (UnityEngine.Mathf.Lerp(RightDoor.localPosition.y, 0f, (UnityEngine.Time.deltaTime * 10))), RightDoor.localPosition.z)));
		}
	}
	
	/// <summary>
	/// Active color whenever the door counts as open, the enabled color while it waits on
	/// mechanics, red when disabled.
	/// </summary>
	public virtual void UpdateObject (){
		if(ObjectScript.Enable){
			if(ObjectScript.Active){
				SwitchColor(cActive);
			}
			else if(!ObjectScript.UseMechanicActivation){
				SwitchColor(cActive);
			}
			else{
				SwitchColor(cEnabled);
			}
		}
		else{
			SwitchColor(cDisabled);
		}
	}
	
	public virtual void SwitchColor (int num){
		switch(num){
			case 0:
				SharedMaterial.color = YellowColor;
				break;
			case 1:
				SharedMaterial.color = GreenColor;
				break;
			case 2:
				SharedMaterial.color = RedColor;
				break;
		}
	}
}
