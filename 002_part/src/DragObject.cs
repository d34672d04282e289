using System;
using UnityEngine;

[Serializable]
public class DragObject : MonoBehaviour
{
	public static bool btnRotate;
	public bool FreeRotation;
	public virtual bool IsHolderAssigned (){ return false; }
}
