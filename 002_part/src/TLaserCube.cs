/*
 * Holds a Child object reference and an AcceptLaser flag that starts true.
 */
using System;

[Serializable]
public class TLaserCube : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject Child;
	public bool AcceptLaser = true;
}
