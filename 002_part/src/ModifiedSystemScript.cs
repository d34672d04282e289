using System;
using UnityEngine;

/// <summary>
/// On the teleport box a beam (TLaserBeam, THardLightBeam, TAntiGravityBeam, AntiGravityInitialization)
/// puts where it hits a portal. While both portals are on, the box has a partner at the matching pose at
/// the other portal, and its Device gets CreateTeleportedStuff(partner) once (Inited) to go on from there.
/// </summary>
[Serializable]
public class ModifiedSystemScript : MonoBehaviour
{
	public GameObject Device;
	public bool Inited;
	private GameObject Partner;
	private PortalColisionController PCScript;

	public void Start (){
		PCScript = (PortalColisionController)GameObject.FindWithTag("PortalController").GetComponent("PortalColisionController");
	}

	public void Update (){
		Matrix4x4 m;
		if (!Device || !PCScript.Through(transform.position, out m)) return;
		if (!Partner){
			Partner = new GameObject(name + "_teleported");
			Partner.layer = 2;
		}
		PortalColisionController.Place(Partner.transform, transform, m);
		if (!Inited){
			Inited = true;
			Device.SendMessage("CreateTeleportedStuff", Partner, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnDestroy (){
		if (Partner) Destroy(Partner);
	}
}
