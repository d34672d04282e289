/*
 * Draws the laser acceptor icon at this object's position in the scene view.
 */
using UnityEngine;

[System.Serializable]
public class LaserAcceptorIcon : MonoBehaviour 
{
	public void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "LaserAcceptorIcon.tif");
	}
}
