using System;
using UnityEngine;

[Serializable]
public class Parent
{
	public static GameObject GetParent (GameObject obj, string tag){ return obj; }
}
