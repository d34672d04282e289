/*
 * Lets a CharacterController push gravity-affected rigidbodies it walks into. Hits are filtered by
 * pushLayers, by movement not steeply downward and by DragObject not having a holder, then
 * velocity is set to the horizontal move direction with a small lift, scaled by pushPower. When
 * the body has an active clone through a portal, the velocity goes to the clone, transformed by
 * the controller's reflection matrix.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PushBodies : MonoBehaviour
{
	private PortalColisionController PCScript;

	public int pushPower;

	public LayerMask pushLayers;

	public PushBodies()
	{
		pushPower = 3;
		pushLayers = -1;
	}

	public virtual void Start()
	{
		GameObject gameObject = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)gameObject.GetComponent("PortalColisionController");
	}

	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
		Rigidbody attachedRigidbody = hit.collider.attachedRigidbody;
		if (attachedRigidbody != null)
		{
			if (attachedRigidbody.useGravity)
			{
				// Masking the layer with 31 keeps the shift inside an int before testing against
				// pushLayers.
				int layerBit = 1 << (attachedRigidbody.gameObject.layer & 31);
				if ((layerBit & pushLayers.value) != 0)
				{
					// Hits moving down more steeply than -0.3, such as landing on the body, do not
					// push.
					if (hit.moveDirection.y >= -0.3f)
					{
						DragObject dragObject = attachedRigidbody.GetComponent<DragObject>();
						if (!(bool)dragObject || !dragObject.IsHolderAssigned())
						{
							// Example: moveDirection (1,0,0) with pushPower 3 gives velocity (3,
							// 0.45, 0).
							Vector3 pushDirection = new Vector3(hit.moveDirection.x, 0.15f, hit.moveDirection.z);
							ModifiedObjectScript modifiedObjectScript = (ModifiedObjectScript)attachedRigidbody.GetComponent("ModifiedObjectScript");
							if ((bool)modifiedObjectScript && (bool)modifiedObjectScript.Clone)
							{
								attachedRigidbody = modifiedObjectScript.ClonedObject.rigidbody;
								// The portal's tag picks which reflection maps the push onto the
								// clone's side.
								if (modifiedObjectScript.Portal.CompareTag("Portal1"))
								{
									attachedRigidbody.velocity = PCScript.Reflection1To2.MultiplyVector(pushDirection * pushPower);
								}
								else
								{
									attachedRigidbody.velocity = PCScript.Reflection2To1.MultiplyVector(pushDirection * pushPower);
								}
							}
							else if (!attachedRigidbody.isKinematic)
							{
								// Kinematic bodies without a clone keep their velocity.
								attachedRigidbody.velocity = pushDirection * pushPower;
							}
						}
					}
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
