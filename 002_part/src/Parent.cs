using System;
using UnityEngine;

[Serializable]
public class Parent
{
	/// <summary>
	/// The topmost ancestor of obj reached through parents tagged tag; obj itself when its parent's
	/// tag differs.
	/// </summary>
	public static GameObject GetParent (GameObject obj, string tag){
		while(obj.transform.parent && obj.transform.parent.tag == tag)
			obj = obj.transform.parent.gameObject;
		return obj;
	}
}
