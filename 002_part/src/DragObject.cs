using System;
using UnityEngine;

/// <summary>
/// On every carriable object. FPSDragObject drives it by messages while the player holds it: each
/// physics step the object flies to the anchor without gravity and, unless FreeRotation, turns with
/// the holder. Held through portal N, anchor, rotation and the final push come through that
/// portal's reflection matrix.
/// </summary>
[Serializable]
public class DragObject : MonoBehaviour
{
	// Set by the on-screen rotation button (TouchBool); each press turns the held object a quarter.
	public static bool btnRotate;
	public bool FreeRotation;
	private GameObject Holder;
	private bool Held;
	private int HandlerPortal;
	private PortalColisionController PCScript;
	private Vector3 Anchor;
	private Quaternion HolderRotation = Quaternion.identity;
	private Quaternion TurnOffset = Quaternion.identity;
	private bool RotatePressed;

	public virtual bool IsHolderAssigned (){
		return Holder != null;
	}

	public virtual void SetHparams (GameObject holder){
		Holder = holder;
	}

	// Sent after the first SetAparams/SetRparams: the object keeps the turn it had to the holder.
	public virtual void TakeObject (){
		Held = true;
		rigidbody.useGravity = false;
		TurnOffset = Quaternion.Inverse(HolderRotation) * transform.rotation;
	}

	public virtual void SetAparams (Vector3 anchor){
		Anchor = ThroughPortal().MultiplyPoint3x4(anchor);
	}

	// The holder is the player's body, which only turns about y: its rotation is the view's yaw.
	public virtual void SetRparams (Quaternion holderRotation){
		Matrix4x4 m = ThroughPortal();
		HolderRotation = Quaternion.LookRotation(m.MultiplyVector(holderRotation * Vector3.forward), m.MultiplyVector(holderRotation * Vector3.up));
	}

	public virtual void LeaveObject (Vector3 push){
		rigidbody.velocity = ThroughPortal().MultiplyVector(push);
		rigidbody.useGravity = true;
		Held = false;
		Holder = null;
		HandlerPortal = 0;
	}

	// 1: held through Portal1 (Reflection1To2), 2: through Portal2 (Reflection2To1); reset on leave.
	public virtual void RecalculateHandlerToPortal (int portal){
		HandlerPortal = portal;
		if (!PCScript)
			PCScript = (PortalColisionController)GameObject.FindWithTag("PortalController").GetComponent("PortalColisionController");
	}

	private Matrix4x4 ThroughPortal (){
		if (HandlerPortal == 0)
			return Matrix4x4.identity;
		return HandlerPortal == 1 ? PCScript.Reflection1To2 : PCScript.Reflection2To1;
	}

	public virtual void FixedUpdate (){
		if (!Held)
			return;
		Vector3 toAnchor = Anchor - transform.position;
		// Stuck behind a wall while the holder moved on: the holder lets it go (LeaveObject).
		if (toAnchor.magnitude > 2f){
			Holder.SendMessage("LostObjectTooFar", SendMessageOptions.DontRequireReceiver);
			return;
		}
		// Set every step, as ObjectAntiGravity turns gravity back on in its Update.
		rigidbody.useGravity = false;
		rigidbody.velocity = toAnchor / Time.fixedDeltaTime;
		if (!FreeRotation){
			if (btnRotate && !RotatePressed)
				TurnOffset = Quaternion.Euler(0, 90, 0) * TurnOffset;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.MoveRotation(HolderRotation * TurnOffset);
		}
		RotatePressed = btnRotate;
	}
}
