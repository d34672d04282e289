/*
 * Casts a ray each frame along the object's up axis while the beam is active, and keeps the
 * nearest hit on Layers for beam scripts to read through GetHitInfo. Colliders on TrigerLayers up
 * to that hit distance get a Lightened message sent up their hierarchy, so triggers behind the
 * blocking surface are not reached. UpdateObject switches the beam on or off, and switching it off
 * zeroes the stored distance.
 */
using UnityEngine;

[System.Serializable]
public class PerFrameRaycast : MonoBehaviour 
{
	private RaycastHit hitInfo;
	
	// specifies what layer to use when raycasting
	public LayerMask Layers = -1; // Default value is any object
	public LayerMask TrigerLayers = -1; // Default value is any object	
	Transform       tr;
	float           Distance;
	bool            BeamActive;

	public void Awake () {
		tr = transform;
	}

	public void Update () {
		if (!BeamActive) return;
		if (Physics.Raycast(tr.position, tr.up, out hitInfo, float.PositiveInfinity, Layers)){
			Distance = hitInfo.distance;			
			RaycastHit[] hits = null;
			
			hits = Physics.RaycastAll (tr.position, tr.up, Distance, TrigerLayers);			
			foreach (RaycastHit hit in hits) {
				hit.transform.gameObject.SendMessageUpwards("Lightened", null, SendMessageOptions.DontRequireReceiver);
			}			
		}
	}
		
	public RaycastHit GetHitInfo(){
		// An inactive beam always reports distance 0, whatever was cast last.
		if (!BeamActive) hitInfo.distance = 0;
		return hitInfo;
	}
	
	public void ForceRaycast(){
		if (!BeamActive) return;
		Physics.Raycast(tr.position, tr.up, out hitInfo, float.PositiveInfinity, Layers);		
	}
	
	public void UpdateObject(bool Active){
		BeamActive = Active;
		if (!Active) hitInfo.distance = 0;
	}
}
