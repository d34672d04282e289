/*
 * Sizes and manages a hard-light platform beam from the hit read off the IndustrialPerFrameRaycast
 * on the same object. In each active frame it stretches the Platform and Visible children to the
 * hit distance and tracks what the beam ends on. A hit on layer 4 spawns or moves a small helper
 * box carrying a ModifiedSystemScript, while any other surface is just recorded.
 * CreateTeleportedStuff clones the whole beam at another object and parents the clone there as
 * Child. An inactive beam shrinks to zero and destroys its box and child.
 */
using UnityEngine;

[RequireComponent(typeof(IndustrialPerFrameRaycast))]
[System.Serializable]
public class THardLightBeam : MonoBehaviour {
	const int    cUnknown = -1;
	const int    cTeleport = 0;
	const int    cNone = 1;
	
	private IndustrialPerFrameRaycast raycast;
	/// <summary>
	/// Starting at -1 ensures the first SetRayProperties call always applies, even for size 0.
	/// </summary>
	private	float         LastDistance=-1;		
	
	public  GameObject StartObject;
	public  GameObject EndObject;
	public  int        StartType = cNone;
	public  int        EndType = cUnknown;
	public  GameObject Child;
	
	/// <summary>
	/// Layer number whose surfaces make the beam spawn a teleport box.
	/// </summary>
	private int  cTeleportLy = 4;
	public  int EndObjectID;

	private bool BeamActive;
	private GameObject Box;
	
	private Transform Platform;
	private Transform PlatformVisible;
	
	private Material SharedMaterial;

	public void Start () {
		raycast = GetComponent<IndustrialPerFrameRaycast>();
		Platform = transform.Find("Platform");
		PlatformVisible = transform.Find("Visible");
		SharedMaterial = PlatformVisible.renderer.material;
	}

	public void UpdateObject (bool Active) {
		BeamActive = Active;	
	}

	public void DestroyChild(){			
		if (Child) Object.DestroyImmediate (Child);			
	}

	public void DestroyOldTeleportingBox(){
		if ((EndObject) && (EndType == cTeleport)) Object.DestroyImmediate (EndObject);
	}
	
	public void OnDestroy(){
		// A teleport-started beam destroys the object it was started from, then its own box and
		// child.
		if ((StartType == cTeleport) && (StartObject)) Destroy (StartObject);
		DestroyOldTeleportingBox();
		DestroyChild();
	}

	public void AssignTeleportBox(){
		if (!(EndObject)){
			// The random 0 to 100 suffix only helps tell boxes apart, and names can still repeat.
			EndObject = new GameObject(name+"_box_"+Mathf.Round(Random.value*100));
			EndObject.layer = 2; ///ignore raycast just in case		
			EndObject.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
			
			EndObject.AddComponent(typeof(BoxCollider));
			// A kinematic, gravity-free body is moved only by the position writes below, not by
			// physics.
			Rigidbody rb = EndObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
			rb.isKinematic = true;
			rb.useGravity = false;
			
			ModifiedSystemScript script = null;
			script = EndObject.AddComponent("ModifiedSystemScript") as ModifiedSystemScript;
			script.Inited = false;
			script.Device = gameObject;	
		}
	
		RaycastHit hitInfo = raycast.GetHitInfo();	
		// The box sits 0.05 units past the hit point along the beam's up axis, with the beam's
		// rotation.
		EndObject.transform.position = hitInfo.point + transform.up*0.05f; 
		EndObject.transform.rotation = transform.rotation;
	}
	
	private Vector3 LastPos; //For gameplay optimization
	// This Reposition the TeleportingBox
	public void MoveTeleportBox(Vector3 pnt) {
		// LastPos skips the transform writes when the point has not changed since the last move.
		// It starts at Vector3.zero.
		if ((EndObject) && (LastPos != pnt)) {
			EndObject.transform.position = pnt + transform.up*0.05f;
			EndObject.transform.rotation = transform.rotation;
			LastPos = pnt;
		}		
	}
    
	// Set beam length and visual thikness
	public void SetRayProperties (float size) {
		if (LastDistance != size){
			// This centres the platform halfway along the beam: offset = (size-1)/2 + 0.5 =
			// size/2. For example, size 4 gives y 2 and y scale 4.01.
			float offset = (size - 1)/2 + 0.5f;						
			Vector3 platformPos = Platform.localPosition;
			platformPos.y = offset;
			Platform.localPosition = platformPos;
			
			// Scale is 0.01 above the length, so size 0 still gives 0.01.
			float scale = size + 0.01f;
			Vector3 platformScale = Platform.localScale;
			platformScale.y = scale;
			Platform.localScale = platformScale;
			
			float localPos = Platform.localPosition.y;
			Vector3 visiblePos = PlatformVisible.localPosition;
			visiblePos.y = localPos;
			PlatformVisible.localPosition = visiblePos;

			// Visible's z scale is a tenth of the platform's y scale, so 4.01 becomes 0.401.
			float dist = (Platform.localScale.y/10);
			Vector3 visibleScale = PlatformVisible.localScale;
			visibleScale.z = dist;
			PlatformVisible.localScale = visibleScale;

			// The interlace texture repeats twice per unit of length, which keeps its spacing as
			// the beam stretches.
			SharedMaterial.SetTextureScale("_InterlacePattern", new Vector2 (1,size*2));			
			
			LastDistance = size;
		}		
	}
	

	
	
	/////////////////////////////////////////////////////////////
	
	public void Update () {		
		// With the beam off, everything it spawned is destroyed and the end state is reset to
		// cUnknown, so the next activation starts fresh.
		if (!BeamActive) {
			DestroyOldTeleportingBox();
			DestroyChild();
			EndType = cUnknown;	
			EndObject = null;
			SetRayProperties (0);
		} else {
			RaycastHit hitInfo = raycast.GetHitInfo();	
			if (hitInfo.transform) {
				SetRayProperties (hitInfo.distance);
				
				int hitLayer = hitInfo.collider.gameObject.layer;
				
				if (hitLayer == cTeleportLy){ // Box Teleporting							
					// Entering teleport mode clears the previous end record before the instance-ID
					// comparison below.
					if (EndType != cTeleport){
						EndType = cTeleport;
						EndObject = null;
						EndObjectID = 0;
					}
											
					// A different layer-4 object from last frame counts as a new contact: the old
					// child and box go, and a new box is made only for Portal_Shadow_Main. The
					// same object just has its box moved.
					if (EndObjectID != hitInfo.transform.GetInstanceID()){						
						DestroyChild();
						DestroyOldTeleportingBox();
						EndObjectID = hitInfo.transform.GetInstanceID();
						// triggering begins. box spawns once for this tube when collision starts
						if (hitInfo.transform.name == "Portal_Shadow_Main") AssignTeleportBox();
					} else {							
						MoveTeleportBox(hitInfo.point);
					}
				} else {				// else it's walls or anything else
					// Non-portal hits reset state only when the end type changes. Later frames on
					// a different wall keep the first EndObject.
					if (EndType != cNone){
						DestroyChild();						
						DestroyOldTeleportingBox();		
						EndObject = hitInfo.transform.gameObject;					
						EndType = cNone;				
						EndObjectID = hitInfo.transform.GetInstanceID();
					} 
				}
			} else {
				// With no recorded hit, the beam casts again at once and sizes itself to that
				// distance plus 0.01. If the raycast's own beam is off, GetHitInfo returns 0,
				// giving 0.01.
				raycast.ForceRaycast();						
				hitInfo = raycast.GetHitInfo();	
				SetRayProperties (hitInfo.distance + 0.01f);
			}
		}			
	}
	
	//called from TeleportingBox
	public void CreateTeleportedStuff(GameObject clonedObj){			
		// Set start type to teleporting, so we can know, if we need to create teleported cube
		Transform instantiatedThing = Instantiate(transform, clonedObj.transform.position, clonedObj.transform.rotation) as Transform;		
		// Clones of teleport-started beams get unit scale; other clones keep the scale Instantiate
		// copied.
		if (StartType == cTeleport) instantiatedThing.localScale = Vector3.one;		
		// The order matters: SetStartType resets EndType, SetStartObject then clears the copied
		// end and child references, and only then is the clone switched on.
		instantiatedThing.SendMessage("SetStartType", cTeleport, SendMessageOptions.DontRequireReceiver);
		instantiatedThing.SendMessage("SetStartObject", clonedObj, SendMessageOptions.DontRequireReceiver);
		instantiatedThing.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);		
		// Parenting makes the clone follow the cloned object, and Child lets DestroyChild remove
		// it later.
		instantiatedThing.parent = clonedObj.transform;		
		Child = instantiatedThing.gameObject;
	}
	
	public void SetStartType(int type){
		StartType = type;
		EndType = cUnknown; // for create new teleporter			
	}
	
	public void SetStartObject(GameObject obj){
		// Clearing the copied references stops a fresh clone from destroying the source beam's box
		// or child through DestroyChild or OnDestroy.
		StartObject = obj;			
		EndObject = null;
		Child = null;
	}
}
