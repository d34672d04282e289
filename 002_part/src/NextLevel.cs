/*
 * Start optionally clears all PlayerPrefs, then after 0.1 s finds the object named Player,
 * broadcasts fadeIn and stores CurrentLevel. The first trigger entry broadcasts fadeOut, waits 1
 * s, marks the level opened and loads the next scene index, or scene 2 when qwe is set.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NextLevel : MonoBehaviour
{
	private bool EnterOnce;

	public GameObject Player;

	public bool qwe;

	public bool deletekey;

	public virtual IEnumerator Start()
	{
		if (deletekey)
		{
			PlayerPrefs.DeleteAll();
		}
		yield return new WaitForSeconds(0.1f);
		Player = GameObject.Find("Player");
		if ((bool)Player)
		{
			Player.BroadcastMessage("fadeIn");
		}
		PlayerPrefs.SetInt("CurrentLevel", Application.loadedLevel - 2);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (!EnterOnce)
		{
			EnterOnce = true;
			StartCoroutine(LoadNewLevel());
		}
	}

	public virtual IEnumerator LoadNewLevel()
	{
		if ((bool)Player)
		{
			Player.BroadcastMessage("fadeOut", SendMessageOptions.DontRequireReceiver);
		}
		yield return new WaitForSeconds(1f);
		// Offsets differ from Start: in scene 3 CurrentLevel is 1 and the key here is
		// Level2_Opened.
		string levelKey = "Level" + (Application.loadedLevel - 1) + "_Opened";
		print(levelKey);
		PlayerPrefs.SetInt(levelKey, 1);
		if (!qwe)
		{
			Application.LoadLevel(Application.loadedLevel + 1);
		}
		else
		{
			Application.LoadLevel(2);
		}
	}

	public virtual void Main()
	{
	}
}
