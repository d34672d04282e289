using UnityEngine;

[System.Serializable]
public class CubeRandomSound : MonoBehaviour {

	public AudioClip[] sounds;//Набор мелодий
	public GameObject explosionPrefab;//Объект где будет проигрывать мелодия
	private int issound;//Включин ли звук

	public void Start ()
	{
		// Stored value 0 means sound is on; any other value mutes collision sounds.
		issound = PlayerPrefs.GetInt("Sound");
	}

	public void OnCollisionEnter (Collision collision)
	{
		//Если звук вкл..
		if(issound == 0)
		{
			//Ставиться обьект звука на месте где произошло столкновение обьектов
			ContactPoint contact = collision.contacts[0];
			Vector3 pos = contact.point;
			// Each collision spawns a new sound object; the prefab needs an AudioSource.
			GameObject Explosion = (GameObject)Instantiate(explosionPrefab, pos, Quaternion.identity);
			//Проигрывает случайную мелодию
			Explosion.audio.clip = sounds[Random.Range(0, sounds.Length)];
			Explosion.audio.Play ();
		}
	}
}
