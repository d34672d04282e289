/*
 * Each frame, caps the speed of a non-kinematic rigidbody at SpeedLimit and keeps its direction.
 */
using System;

[Serializable] 
public class SpeedLimiter : UnityEngine.MonoBehaviour
{	
	public int SpeedLimit = 25;
	
	public virtual void Update (){
		if (!(base.rigidbody.velocity.magnitude <= SpeedLimit) && !(base.rigidbody.isKinematic)) {
			base.rigidbody.velocity = (base.rigidbody.velocity.normalized * SpeedLimit);
		}
	}
	
}
