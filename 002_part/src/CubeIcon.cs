/*
 * Shows the CubeIcon.tif gizmo at this object's position in the Scene view.
 */
using UnityEngine;
[System.Serializable]
public class CubeIcon : MonoBehaviour {
	public virtual void OnDrawGizmos ()
		{
		 Gizmos.DrawIcon(transform.position,"CubeIcon.tif");
		}
	public virtual void Main (){}
}
