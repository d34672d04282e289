using System;
using UnityEngine;

[Serializable]
public class PortalShootSound : MonoBehaviour
{
	public AudioClip Portal_InvalidSurface;
	public virtual void Init (AudioClip clip){ }
}
