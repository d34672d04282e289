/*
 * Casts an unlimited ray along the object's up axis each frame while switched on, and stores the
 * hit for other components to read.
 */
using UnityEngine;
[System.Serializable]
public class IndustrialPerFrameRaycast : MonoBehaviour
	{
	
	private RaycastHit hitInfo;
	
	public LayerMask Layers = -1;
		
	private Transform tr;
		
	public virtual void Awake ()
		{
		tr = transform;
		}
	
	private bool BeamActive;
	
	public virtual void Update ()
		{
		
		if(!BeamActive)
			return;
		
		Physics.Raycast (tr.position, tr.up, out hitInfo, Mathf.Infinity, Layers);
		
		}
	
	public virtual RaycastHit GetHitInfo ()
		{
		
		// An inactive beam reports distance 0, but the stored point and transform remain from the
		// last cast.
		if(!BeamActive)
		  hitInfo.distance = 0;
		
		return hitInfo;
		}
		
	public virtual void ForceRaycast ()
		{
		
		if(!BeamActive)
			return;
		
		Physics.Raycast (tr.position, tr.up, out hitInfo, Mathf.Infinity, Layers);
		
		}
	
	public virtual void UpdateObject (bool Active)
		{
		BeamActive = Active;
		
		if(!Active)
		  hitInfo.distance=0;
		}
	public virtual void Main (){}
}
