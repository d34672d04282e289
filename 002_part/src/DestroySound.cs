using UnityEngine;

[System.Serializable]
public class DestroySound : MonoBehaviour {

	public void Start ()
	{
		
	}
	
	public void Update ()
	{
		//Если обьекту больше не нужно проигрывать мелодии то обьект уничтожиться
		if(!audio.isPlaying) Destroy(gameObject);
	}
}
