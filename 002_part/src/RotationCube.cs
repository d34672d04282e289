/*
 * Its Start and FixedUpdate are empty, so it does nothing at runtime.
 */
using UnityEngine;

[System.Serializable]
public class RotationCube : MonoBehaviour {
	
	public void Start ()
	{
		
	}
	
	public void FixedUpdate ()
	{
		
	}
}
