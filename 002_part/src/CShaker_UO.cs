/*
 * Gives the rigidbody a fifth of vec as its velocity, but only when it moves slower than 0.2.
 */
using System;

[Serializable]
public class CShaker_UO : UnityEngine.MonoBehaviour
{	
	public virtual void Shake (UnityEngine.Vector3 vec){
		if(!(base.rigidbody.velocity.magnitude >= 0.2f)){
			base.rigidbody.velocity = (vec * 0.2f);
		}
	}
	
}
