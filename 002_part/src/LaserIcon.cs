/*
 * Draws the laser icon at this object's position in the scene view.
 */
using UnityEngine;

[System.Serializable]
public class LaserIcon : MonoBehaviour 
{
	public void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "LaserIcon.tif");
	}
}
