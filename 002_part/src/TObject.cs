using System;

[Serializable]
public class TObject : UnityEngine.MonoBehaviour
{
	public bool Enable = true;
	public bool Active;
	public bool UseMechanicActivation;
	public bool MechanicsIsActive;
	public virtual void StateUpdate (){ }
}
