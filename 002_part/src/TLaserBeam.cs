/*
 * Draws and routes one laser segment along the object's up axis, using the hit from the
 * PerFrameRaycast on the same object. In each active frame it stretches the LineRenderer to the
 * hit, places the pointer and sparks on the surface, and classifies the end. Layer 4 creates or
 * moves a helper box. Layer 21 cubes whose TLaserCube accepts the laser get a cloned beam started
 * inside them. Anything else shows the impact effects. Because clones are set up by message and
 * parented to their start object, beams chain through cubes and teleports.
 */
using UnityEngine;

[RequireComponent(typeof(PerFrameRaycast))]
[System.Serializable]
public class TLaserBeam : MonoBehaviour {
	const int    cUnknown = -1;
	const int    cTeleport = 0;
	const int    cReflect = 1;
	const int    cNone = 2;
	
	private LineRenderer         lRenderer;
	private PerFrameRaycast lightRaycast;
	/// <summary>
	/// Written only in the miss branch, from the distance read after the forced recast.
	/// </summary>
	private	float             LastDistance=-1;	
	
	public  int EndObjectID;
	public  GameObject StartObject;
	public  GameObject EndObject;
	public  int        StartType = cNone;
	public  int        EndType = cUnknown;
	public  GameObject Child;
	public  GameObject pointer;
	public  GameObject sparks;
	
	private GameObject Cube;
	private TLaserCube CubeScript;
	
	/// <summary>
	/// Layer 4 ends the beam in a teleport box, and layer 21 ends it on laser glass.
	/// </summary>
	private int  cTeleportLy = 4;
	private int  cLaserGlsLy = 21;
	
	private bool BeamActive;
	
	public void Start () {
		lRenderer = ((LineRenderer)gameObject.GetComponent(typeof(LineRenderer)));
		lightRaycast = GetComponent<PerFrameRaycast>();

		// The impact effects start hidden and are shown only while the beam ends on an ordinary
		// surface with no child beam.
		if (pointer) pointer.renderer.enabled = false;	
		if (sparks) sparks.particleEmitter.emit = false;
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
		if ((StartType == cTeleport) && (StartObject)) Destroy (StartObject);
		DestroyOldTeleportingBox();
		DestroyChild();
		
		// The cube's Child is cleared only while it still refers to this beam's own object.
		if ((Cube) && (CubeScript) && (CubeScript.Child == gameObject)) CubeScript.Child = null;
	}

	public void AssignTeleportBox(){
		if (!(EndObject)){
			EndObject = new GameObject(name+"_box_"+Mathf.Round(Random.value*100));
			EndObject.layer = 2; ///ignore raycast just in case		
			EndObject.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
			
			EndObject.AddComponent(typeof(BoxCollider));
			Rigidbody rb = EndObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
			rb.isKinematic = true;
			rb.useGravity = false;
			
			ModifiedSystemScript script = null;
			script = EndObject.AddComponent("ModifiedSystemScript") as ModifiedSystemScript;
			script.Device = gameObject;
		}
		
		RaycastHit hitInfo = lightRaycast.GetHitInfo();	
		EndObject.transform.position = hitInfo.point + transform.up*0.05f; 
		EndObject.transform.rotation = transform.rotation;
	}
	
	public void MoveTeleportBox(Vector3 pnt) {
		if (EndObject) {
			// Keeps the box 0.05 units up the beam from the point and matched to the beam's
			// rotation.
			EndObject.transform.position = pnt + transform.up*0.05f; 
			EndObject.transform.rotation = transform.rotation;
		}		
	}
	/////////////////////////////////////////////////////////////
	
	public void Update () {		
		if (!BeamActive) {
			DestroyOldTeleportingBox();
			DestroyChild();
			EndType = cUnknown;	
			EndObject = null;
			// Moving point 1 to the origin collapses the line to zero length.
			lRenderer.SetPosition(1, Vector3.zero);
		} else {
			RaycastHit hitInfo = lightRaycast.GetHitInfo();	
			if (hitInfo.transform) {
				// The effects follow the hit only while no child beam exists, and the 0.0001
				// offset along the normal lifts them just off the surface.
				if (!Child){
					pointer.transform.position = hitInfo.point + hitInfo.normal*0.0001f;
					pointer.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
					
					sparks.transform.position = hitInfo.point + hitInfo.normal*0.0001f;
					sparks.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
				}
				
				// The line overshoots the hit by 0.1: a hit at distance 3 sets point 1 to (0, 3.1,
				// 0).
				lRenderer.SetPosition(1, (hitInfo.distance+0.1f)*Vector3.up);
				// Teleport-started beams draw from 0.25 below their origin; the others start at
				// the origin.
				if (StartType == cTeleport) lRenderer.SetPosition(0, 0.25f*-Vector3.up); else lRenderer.SetPosition(0, Vector3.zero);
				int hitLayer = hitInfo.collider.gameObject.layer;
				
				if (hitLayer == cTeleportLy){ // Box Teleporting							
					if (EndType != cTeleport){
						EndType = cTeleport;
						EndObject = null;
						EndObjectID = 0;
					}
					
					if (EndObjectID != hitInfo.transform.GetInstanceID()){						
						DestroyChild();
						DestroyOldTeleportingBox();
						EndObjectID = hitInfo.transform.GetInstanceID();
						// triggering begins. box spawns once for this tube when collision starts
						if (hitInfo.transform.name == "Portal_Shadow_Main") AssignTeleportBox();
					} else {							
						MoveTeleportBox(hitInfo.point);
					}
					if (!Child) {
						if (pointer) pointer.renderer.enabled = false;
						if (sparks) sparks.particleEmitter.emit = false;
					}
				} else if (hitLayer == cLaserGlsLy) {// Factory Laser Glass
					// The cube and its TLaserCube are remembered for CreateNewBeam and OnDestroy.
					Cube = hitInfo.transform.gameObject;
					CubeScript = Cube.GetComponent (typeof(TLaserCube)) as TLaserCube;
					
					// There are three cases. The first glass hit after another end type clears
					// both the child and the box. A different glass object drops only the child.
					// The same object drops its child once AcceptLaser turns false.
					if (EndType != cReflect){
						DestroyChild();
						DestroyOldTeleportingBox();		
						EndObject = hitInfo.transform.gameObject;
						EndObjectID = hitInfo.transform.GetInstanceID();
						EndType = cReflect;
					} else if (EndObjectID != hitInfo.transform.GetInstanceID()){
						DestroyChild();
						EndObject = hitInfo.transform.gameObject;
						EndObjectID = hitInfo.transform.GetInstanceID();
					} else if (!CubeScript.AcceptLaser){
						DestroyChild();
					}
					
					// A beam is created only when the cube has no Child, so it is made once rather
					// than every frame.
					if (CubeScript && !CubeScript.Child && CubeScript.AcceptLaser){
						CreateNewBeam(EndObject);
					}
					if (!Child) {
						if (pointer) pointer.renderer.enabled = false;
						if (sparks) sparks.particleEmitter.emit = false;
					}
				} else {				// else it's walls or anything else
					// Ordinary surfaces reset state only when the end type changes. Later hits on
					// other walls keep the first EndObject.
					if (EndType != cNone){
						DestroyChild();						
						DestroyOldTeleportingBox();		
						EndObject = hitInfo.transform.gameObject;					
						EndType = cNone;				
						EndObjectID = hitInfo.transform.GetInstanceID();
					}
					if (!Child) {
						if (pointer) pointer.renderer.enabled = true;
						if (sparks) sparks.particleEmitter.emit = true;
					}
				}
			} else {
				if (!Child) {
					if (pointer) pointer.renderer.enabled = false;
					if (sparks) sparks.particleEmitter.emit = false;
				}
				// With no recorded hit, the beam recasts at once. A distance of zero or less,
				// including the 0 from an inactive raycast, draws a zero-length line.
				lightRaycast.ForceRaycast();						
				hitInfo = lightRaycast.GetHitInfo();							
				LastDistance = hitInfo.distance;
				float dist = 0 ;
				if (!(LastDistance <= 0)) dist = LastDistance;
				
				lRenderer.SetPosition(1, dist*Vector3.up);
			}
		}			
	}
	
	//called from TLaserCube
	public void CreateNewBeam(GameObject parentCube){			
		// Set start type to reflecting, so we can know, if we need to create reflected cube		
		Transform instantiatedThing = Instantiate(transform, parentCube.transform.position, parentCube.transform.rotation) as Transform;
		// Clones of teleport-started beams get unit scale.
		if (StartType == cTeleport) instantiatedThing.localScale = Vector3.one;
		// The order matters: SetStartType resets EndType to cUnknown, SetStartObject clears the
		// copied EndObject and Child, and only then is the clone switched on.
		instantiatedThing.SendMessage("SetStartType", cReflect, SendMessageOptions.DontRequireReceiver);
		instantiatedThing.SendMessage("SetStartObject", parentCube, SendMessageOptions.DontRequireReceiver);
		instantiatedThing.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);		
		instantiatedThing.parent = parentCube.transform;		
		
		Child = instantiatedThing.gameObject;
		// The cube's Child now names the clone, which blocks further creation in Update until it
		// is cleared.
		CubeScript.Child = instantiatedThing.gameObject;
	}
	
	//called from TeleportingBox
	public void CreateTeleportedStuff(GameObject clonedObj){			
		// Set start type to teleporting, so we can know, if we need to create teleported cube
		Transform instantiatedThing = Instantiate(transform, clonedObj.transform.position, clonedObj.transform.rotation) as Transform;		
		if (StartType == cTeleport) instantiatedThing.localScale = Vector3.one;		
		instantiatedThing.SendMessage("SetStartType", cTeleport, SendMessageOptions.DontRequireReceiver);
		instantiatedThing.SendMessage("SetStartObject", clonedObj, SendMessageOptions.DontRequireReceiver);
		instantiatedThing.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);		
		// Parenting makes the clone follow the teleported object, and Child lets DestroyChild
		// remove it later.
		instantiatedThing.parent = clonedObj.transform;		
		Child = instantiatedThing.gameObject;
	}
	
	public void SetStartType(int type){
		StartType = type;
		EndType = cUnknown; // for create new reflector			
	}
	
	public void SetStartObject(GameObject obj){
		// Clearing the copied references stops a fresh clone from destroying the source beam's box
		// or child.
		StartObject = obj;			
		EndObject = null;
		Child = null;
	}
}
