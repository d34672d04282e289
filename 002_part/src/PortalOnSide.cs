/*
 * Finds which face of this object a handler transform points at, and optionally the point on that
 * face reached by casting back along its normal. When the handler moves, Update casts along the
 * handler's up axis and stores the normal of the hit on this object. When centring is on, a second
 * cast from the handler along the negated normal stores CenterPoint. The (-1000,-1000,-1000)
 * vector marks both results as unset, and debug rays draw whichever result is set.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode()]
public class PortalOnSide : MonoBehaviour
{
    private Vector3 DefaultNonDefinedVector = new Vector3(-1000,-1000,-1000);
    public Transform Handler;
    public Vector3 CenterPoint = new Vector3(-1000,-1000,-1000);
    public Vector3 SideNormal = new Vector3(-1000,-1000,-1000);
    public bool isCentered;
    bool Calculated = false;
	
    Vector3 oldHandlerPosition;
    bool oldIsCentered;
	
    public void Start ()
    {
        // Negating the position and the flag makes the first Update see both as changed, so both
        // ray passes normally run at once.
        if(Handler) { oldHandlerPosition = -Handler.position; oldIsCentered = !isCentered; }
    }
	
    public void Update ()
    {
        if(!Handler) { return; }
		
        if(oldHandlerPosition != Handler.position) {
            Calculated = false;
            SideNormal = DefaultNonDefinedVector;
            CenterPoint = DefaultNonDefinedVector;
            oldHandlerPosition = Handler.position;
            // Flipping the remembered flag forces the centring pass to run again for the new
            // normal.
            oldIsCentered = !isCentered;
			
            RaycastHit[] hits = null;
			
            hits = Physics.RaycastAll(Handler.position, Handler.up);
            foreach(RaycastHit hit in hits) {
                Transform HitObject = hit.transform;
				
                if(HitObject == transform) {
                    Calculated = true;
                    SideNormal = hit.normal;
                    break;
                }
            }
			
        }
		
        // Centring switched off is seen as a change when it is switched on again.
        if(!isCentered) oldIsCentered = false;
        if(isCentered && Calculated && oldIsCentered != isCentered) {
			
            oldIsCentered = isCentered;
            RaycastHit[] hits = null;
			
            // Only a hit on this object counts; if none is found, CenterPoint keeps the unset
            // value and no green ray is drawn.
            hits = Physics.RaycastAll(Handler.position, -SideNormal);
            foreach(RaycastHit hit in hits) {
                Transform HitObject = hit.transform;
				
                if(HitObject == transform) {
                    CenterPoint = hit.point;
                    break;
                }
            }
        }
		
        if(SideNormal != DefaultNonDefinedVector)
            Debug.DrawRay(Handler.position, Handler.up, Color.red);
        if(isCentered && CenterPoint != DefaultNonDefinedVector)
            Debug.DrawRay(Handler.position, CenterPoint - Handler.position, Color.green);
    }
	
	
}
