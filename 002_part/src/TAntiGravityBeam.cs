/*
 * Sizes one beam segment to its raycast distance and tracks what the beam ends on: unknown, a
 * teleport, or a plain object. When the beam hits a layer-4 object named "Portal_Shadow_Main", it
 * builds a kinematic marker box as EndObject whose ModifiedSystemScript points back at this beam.
 * Later hits on the same object only move that box. When inactive, it destroys its box and child
 * and shrinks the beam to zero. CreateTeleportedStuff clones the whole beam under another object
 * as a teleport-started segment and keeps the clone as Child. OnDestroy removes the start box, the
 * end box and the child, so a chain of cloned segments is torn down together.
 */
using UnityEngine;
[System.Serializable]
[RequireComponent(typeof(IndustrialPerFrameRaycast))]
public class TAntiGravityBeam : MonoBehaviour
{
    
    private int cUnknown = -1;
    private int cTeleport = 0;
    private int cNone = 1;

    private IndustrialPerFrameRaycast raycast;

    /// <summary>
    /// Distances are never negative, so -1 forces the first SetRayProperties call to write.
    /// </summary>
    private float LastDistance = -1;
    public GameObject StartObject;
    public GameObject EndObject;
	public int StartType;
	public int EndType;
	public GameObject Child;

    private int cTeleportLy = 4;
    /// <summary>
    /// Instance id of the current end transform; reset to 0 when the end type changes to teleport.
    /// </summary>
    public int EndObjectID = 0;
    private bool BeamActive;
    private GameObject Box;
    private Transform Tube;
    private Transform Zone;
    private Material SharedMaterial;
	private Vector3 LastPos;

    public TAntiGravityBeam() {
        StartType = cNone;
        EndType = cUnknown;
    }

    public virtual void Start() {
        raycast = GetComponent<IndustrialPerFrameRaycast>();
        Tube = transform.Find("Tube");
        Zone = transform.Find("Zone");
        SharedMaterial = Tube.renderer.material;
    }
    
    public virtual void  UpdateObject (bool Active){
        BeamActive = Active;
    }

    public virtual void  DestroyChild (){
        if( Child )
            DestroyImmediate(Child);
    }

    /// <summary>
    /// Only a teleport box is destroyed; a plain end object belongs to the scene and is just
    /// dropped by the caller.
    /// </summary>
    public virtual void  DestroyOldTeleportingBox (){
        if( EndObject && EndType == cTeleport )
            DestroyImmediate(EndObject);
    }

    public virtual void  OnDestroy (){

		// StartObject is the box this clone was made under, so the box goes with its segment.
		if(StartType == cTeleport && StartObject)
			Destroy(StartObject);

        DestroyOldTeleportingBox();
		DestroyChild();
    }
	
	public virtual void  AssignTeleportBox (){
        if(!EndObject)
		{
            EndObject = new GameObject(name + "_box_" + Mathf.Round(Random.value * 100));
            EndObject.layer = 2;
            EndObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            EndObject.AddComponent(typeof(BoxCollider));
            var rigidbody=(Rigidbody)EndObject.AddComponent(typeof(Rigidbody));
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;

            ModifiedSystemScript script = EndObject.AddComponent("ModifiedSystemScript") as ModifiedSystemScript;
            script.Device = gameObject;
        }

        // The box is placed from the latest stored hit, 0.05 units along the beam's up axis.
        var hitInfo = raycast.GetHitInfo();
        EndObject.transform.position = hitInfo.point + transform.up * 0.05f;
        EndObject.transform.rotation = transform.rotation;
    }
    
    public virtual void  MoveTeleportBox ( Vector3 pnt ){
        // Skips the writes while the hit point has not moved.
        if( EndObject && LastPos!=pnt) {		
		    EndObject.transform.position = pnt + transform.up * 0.05f;
		    EndObject.transform.rotation = transform.rotation;
			LastPos = pnt;
        }
    }
    
    /// <summary>
    /// Halves the length for position and scale as the other sizers do, for example 4 gives y 2,
    /// scale 2 and texture (1, 2), and it skips all writes when the size is unchanged.
    /// </summary>
    public virtual void  SetRayProperties ( float size  ){
        if( LastDistance != size )
		{

		    var size2 = size / 2;
            var pos = Tube.localPosition;
            pos.y = size2;
            Tube.localPosition = pos;

            var size3 = size / 2;
            var scale = Tube.localScale;
            scale.y = size3;
            Tube.localScale = scale;
        
            var size4 = size / 2;
            var pos2 = Zone.localPosition;
            pos2.y = size4;
            Zone.localPosition = pos2;
        
            var size5 = size / 2;
            var scale2 = Zone.localScale;
            scale2.y = size5;
            Zone.localScale = scale2;
        
            SharedMaterial.mainTextureScale = new Vector2(1, size / 2);
    
            LastDistance = size;
        }
    }
    
    public virtual void  Update (){
		
        if( !BeamActive )
		{
            DestroyOldTeleportingBox();
            DestroyChild();
            EndType = cUnknown;
            // Dropping EndObject keeps a plain scene object from being treated as the end later.
            EndObject = null;
            
		    SetRayProperties(0);
            return;
		}
		
       var hitInfo = raycast.GetHitInfo();

        if( hitInfo.transform )
        {
            SetRayProperties(hitInfo.distance);
            var layer = hitInfo.collider.gameObject.layer;

            if( layer == cTeleportLy )
            {
                if( EndType != cTeleport )
				{
                    // EndObject is cleared before any DestroyOldTeleportingBox call runs under the
                    // teleport type, so a previous plain end object is not destroyed.
                    EndType = cTeleport;
					EndObject = null;
					EndObjectID = 0;
                }
                if( EndObjectID != hitInfo.transform.GetInstanceID() )
			    {
                    DestroyChild();
                    DestroyOldTeleportingBox();
                    EndObjectID = hitInfo.transform.GetInstanceID();
                    // Other layer-4 objects leave EndObject null, so MoveTeleportBox does nothing
                    // for them.
                    if( hitInfo.transform.name == "Portal_Shadow_Main" )
                    {
                        AssignTeleportBox();
                    }
                }
                else
                {
                    MoveTeleportBox(hitInfo.point);
                }
            }
            else if( EndType != cNone )
            {
                DestroyChild();
                DestroyOldTeleportingBox();
                EndObject = hitInfo.transform.gameObject;
                EndType = cNone;
                EndObjectID = hitInfo.transform.GetInstanceID();
            }
        }
        else
        {
			raycast.ForceRaycast();
            hitInfo = raycast.GetHitInfo();
            // The stored hit has no transform, so the beam is sized to a fresh cast's distance
            // plus 0.01.
            SetRayProperties(hitInfo.distance + 0.01f);
        }
    }

    public virtual void CreateTeleportedStuff ( GameObject clonedObj  ){
        // Instantiate on the transform copies the whole beam object with its tube and zone.
        var clonedScript = (Transform)Instantiate(transform,clonedObj.transform.position, clonedObj.transform.rotation);

        if( StartType == cTeleport )
            clonedScript.localScale = Vector3.one;

        // These messages mark the clone as teleport-started, bind it to clonedObj and clear the
        // end and child references it took from this beam, so it cannot destroy this beam's
        // objects; they then switch it on.
        clonedScript.SendMessage("SetStartType", cTeleport, SendMessageOptions.DontRequireReceiver);
        clonedScript.SendMessage("SetStartObject", clonedObj, SendMessageOptions.DontRequireReceiver);
        clonedScript.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);
        // Parenting makes the clone follow clonedObj and go when that object is destroyed.
        clonedScript.parent = clonedObj.transform;
        Child = clonedScript.gameObject;
    }

    public virtual void SetStartType (int type){
        StartType = type;
        EndType = cUnknown;
    }

    public virtual void  SetStartObject ( GameObject obj  ){
        StartObject = obj;
        EndObject = null;
        Child = null;
    }
	public virtual void Main (){}
}
