using System;

/// <summary>
/// State of a device. Active is Enable and, with UseMechanicActivation, MechanicsIsActive (a
/// pressed button, a player near the door). With EnablingObjects set, Enable follows them: on
/// while every one of them is Active. A change is told to the scripts of this object.
/// </summary>
[Serializable]
public class TObject : UnityEngine.MonoBehaviour
{
	public bool Enable = true;
	public bool Active;
	public bool UseMechanicActivation;
	public bool MechanicsIsActive;
	public UnityEngine.GameObject[] EnablingObjects = new UnityEngine.GameObject[0];
	
	private bool OldEnable;
	private bool OldActive;
	
	public virtual void Awake (){
		Active = Enable && (!UseMechanicActivation || MechanicsIsActive);
		OldEnable = Enable;
		OldActive = Active;
	}
	
	public virtual void Update (){
		if(EnablingObjects.Length > 0){
			bool on = true;
			for(int i = 0; i<EnablingObjects.Length; i++)
				if(!((TObject)EnablingObjects[i].GetComponent(typeof(TObject))).Active)
					on = false;
			Enable = on;
		}
		StateUpdate();
	}
	
	/// <summary>
	/// Recomputes Active; on a change of Enable or Active sends UpdateObject, runs the StateUpdate
	/// of a hard light or anti-gravity emitter, and sends OnActive when the device becomes Active.
	/// </summary>
	public virtual void StateUpdate (){
		Active = Enable && (!UseMechanicActivation || MechanicsIsActive);
		if(OldEnable == Enable && OldActive == Active)
			return;
		
		bool becameActive = Active && !OldActive;
		OldEnable = Enable;
		OldActive = Active;
		
		base.SendMessage("UpdateObject", UnityEngine.SendMessageOptions.DontRequireReceiver);
		THardLight hardLight = (THardLight)base.GetComponent(typeof(THardLight));
		if(hardLight)
			hardLight.StateUpdate();
		TAntiGravity antiGravity = (TAntiGravity)base.GetComponent(typeof(TAntiGravity));
		if(antiGravity)
			antiGravity.StateUpdate();
		if(becameActive)
			base.SendMessage("OnActive", UnityEngine.SendMessageOptions.DontRequireReceiver);
	}
}
