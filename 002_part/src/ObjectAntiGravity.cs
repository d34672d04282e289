/*
 * Replaces gravity on a rigidbody with the pull of an anti-gravity field. SetAntiGravityParams
 * sets the field and SetAntiGravity switches it on or off. Update keeps useGravity the inverse of
 * the flag. While the field is active, it steers velocity along the field's up direction and
 * toward its axis.
 */
using System;

[Serializable]
public class ObjectAntiGravity : UnityEngine.MonoBehaviour
{	
	public float AntiGravityForce = 1.3f;
	private bool AntiGravity;
	private bool OldAntiGravity;	
	private UnityEngine.GameObject AntiGravityGO;
	private UnityEngine.Vector3 GravityNormal;
	private UnityEngine.Vector3 GravityCenter;
	
	public virtual void Update (){
		if(base.transform.CompareTag("Deleted"))
			return;
		
		// Also resyncs when something else has set useGravity back to match the flag.
		if(OldAntiGravity != AntiGravity || (base.rigidbody && AntiGravity == base.rigidbody.useGravity)){
			if(base.rigidbody)
				base.rigidbody.useGravity = !AntiGravity;
			OldAntiGravity = AntiGravity;
		}
		
		if (AntiGravity && base.rigidbody && (!base.rigidbody.isKinematic)) {
			
			UnityEngine.Vector3 f = (GravityCenter - base.transform.position);
			// (n × f) × n gives f3, the part of f at right angles to GravityNormal, which is the
			// sideways offset to the field axis.
			UnityEngine.Vector3 f2 = UnityEngine.Vector3.Cross(GravityNormal, f);
			UnityEngine.Vector3 f3 = UnityEngine.Vector3.Cross(f2, GravityNormal);
			UnityEngine.Vector3 f5 = GravityNormal * AntiGravityForce;
			
			if(!(UnityEngine.Vector3.Dot(f3,f) <= 0.01f))
				f5 += (f3.normalized * AntiGravityForce * 1.3f);
			
			base.rigidbody.velocity = UnityEngine.Vector3.Lerp(base.rigidbody.velocity, f5, UnityEngine.Time.deltaTime * 15);
			base.rigidbody.angularVelocity = UnityEngine.Vector3.Lerp(base.rigidbody.angularVelocity, UnityEngine.Vector3.zero, UnityEngine.Time.deltaTime * 4);
		}	
			
	}
	
	public virtual void SetAntiGravity (bool Active){
		AntiGravity = Active;
	}
	
	public virtual void SetAntiGravityParams (UnityEngine.GameObject AGGO){
		// The field can't be changed while it is active, so an object already floating keeps its
		// first field.
		if (!AntiGravity){
			AntiGravityGO = AGGO;
			GravityNormal = AGGO.transform.up;
			GravityCenter = AGGO.transform.position;
		}
	}
}
