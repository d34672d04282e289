using System;
using UnityEngine;

[Serializable]
public class PortalShootSound : MonoBehaviour
{
	public AudioClip Portal_InvalidSurface;
	
	/// <summary>
	/// Plays the clip on this object's AudioSource; the Sound pref 0 means sound is on.
	/// </summary>
	public virtual void Init (AudioClip clip){
		if(PlayerPrefs.GetInt("Sound") == 0){
			audio.clip = clip;
			audio.Play();
		}
	}
}
