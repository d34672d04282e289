using System;

/// <summary>
/// Laser target: its TObject's mechanics are on while a beam sends Lightened (PerFrameRaycast does
/// each frame from its Update) and off from the first frame without it.
/// </summary>
[Serializable]
public class TLaserAcceptor : UnityEngine.MonoBehaviour
{
	private TObject ObjectScript;
	private bool Lit;
	
	public virtual void Start (){
		ObjectScript = (TObject)base.GetComponent(typeof(TObject));
	}
	
	public virtual void Lightened (){
		Lit = true;
	}
	
	/// <summary>
	/// Runs after every Update of the frame, so all beams have had their say.
	/// </summary>
	public virtual void LateUpdate (){
		if(ObjectScript.MechanicsIsActive != Lit){
			ObjectScript.MechanicsIsActive = Lit;
			ObjectScript.StateUpdate();
		}
		Lit = false;
	}
}
