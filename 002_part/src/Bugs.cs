/*
 * Component with no fields; its only member is an empty Main method.
 */
using UnityEngine;
[System.Serializable]
public class Bugs : MonoBehaviour {
	public virtual void  Main (){}
}
