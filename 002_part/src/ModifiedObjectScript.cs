using System;
using UnityEngine;

/// <summary>
/// On a portal clone of an object (layer 9), made and kept at the mapped pose by PortalColisionController:
/// ClonedObject is the original, Portal the portal the clone stands at. FPSDragObject and PushBodies act on
/// the original through it.
/// </summary>
[Serializable]
public class ModifiedObjectScript : MonoBehaviour
{
	public bool Clone;
	public Transform ClonedObject;
	public GameObject Portal;
}
