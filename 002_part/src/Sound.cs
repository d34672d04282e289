/*
 * Plays the attached audio once on start when the saved Sound preference is 0.
 */
using UnityEngine;

[System.Serializable]
public class Sound : MonoBehaviour {

	public void Start ()
	{
		//Если звук вкл..
		if(PlayerPrefs.GetInt("Sound") == 0) audio.Play();
	}
}
