/*
 * Reads the saved music volume, master volume and mute flag from PlayerPrefs once at Start. It
 * then applies them to every AudioSource under the object named "Music", and does nothing if that
 * object is missing.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
	public bool Mute;
	public float DefaultVelocity = 0.2f;
	public float MusicVolume = 0.5f;
	public float MasterVolume = 0.5f;
	private GameObject MusicObj;
	
	void Start () {
		MusicObj = GameObject.Find("Music");
		SetupSoundVolume();
	}
	
	void SetupSoundVolume() {
		MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
		MasterVolume = PlayerPrefs.GetFloat("MasterVolume", 0.5f);
		// A missing "Mute" key reads as 0, so sound starts unmuted.
		Mute = PlayerPrefs.GetInt("Mute")==1?true:false;
		AffectPlayingMusic();
	}
	
	void AffectPlayingMusic() {
		if(MusicObj) {
			foreach(AudioSource Source in MusicObj.GetComponentsInChildren<AudioSource>()) {
				// With the defaults this gives 0.2*4*0.5*0.5 = 0.2.
				Source.volume = DefaultVelocity*4.0f*MusicVolume*MasterVolume;
				Source.mute = Mute;
			}
		}
	}
}
