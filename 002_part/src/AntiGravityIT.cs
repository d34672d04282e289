/*
 * Marker that holds the beam object currently lifting this object; Main is empty.
 */
using UnityEngine;
[System.Serializable]
public class AntiGravityIT : MonoBehaviour {
	public GameObject AntigravityBeam;
	public virtual void Main (){}
}
