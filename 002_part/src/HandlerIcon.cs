/*
 * Draws the Handler.tif gizmo icon at the object's position in the editor.
 */
using UnityEngine;
using System;

[Serializable]
public class HandlerIcon : MonoBehaviour {

	public void OnDrawGizmos(){
		Gizmos.DrawIcon (transform.position, "Handler.tif");
	}
}
