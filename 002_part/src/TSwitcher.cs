using System;

/// <summary>
/// A switch: each Press (broadcast by FPSDragObject to the parent of a collider tagged Switcher)
/// flips the mechanics of its TObject, so the devices that follow it flip too.
/// </summary>
[Serializable]
public class TSwitcher : UnityEngine.MonoBehaviour
{
	private TObject ObjectScript;
	
	public virtual void Start (){
		ObjectScript = (TObject)base.GetComponent(typeof(TObject));
	}
	
	public virtual void Press (){
		ObjectScript.MechanicsIsActive = !ObjectScript.MechanicsIsActive;
		ObjectScript.StateUpdate();
	}
}
