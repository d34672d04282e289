/*
 * Shows an editor-only gizmo icon at this object's position.
 */
using System;

[Serializable]
public class FloorButtonIcon : UnityEngine.MonoBehaviour
{	
	public virtual void OnDrawGizmos (){
		UnityEngine.Gizmos.DrawIcon(base.transform.position, "FloorButtonIcon.tif");
	}
}
