using System;
using UnityEngine;

/// <summary>
/// Look input for FpsWalker (gun sway, and the view on Android): this frame's movement of the
/// mouse axes.
/// </summary>
[Serializable]
public class Joy : MonoBehaviour
{
	public Vector2 position { get { return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")); } }
}
