/*
 * Each key press activates the next object in waters, wrapping after the last, and deactivates the
 * rest, so the first press shows index 1.
 */
using UnityEngine;

[System.Serializable]
public class ChangeWater : MonoBehaviour {

	public GameObject[] waters;
	
	private int currentIndex;

	public void Update ()
	{
		if(Input.anyKeyDown)
		{
			if(currentIndex < waters.Length-1) currentIndex++;
			else currentIndex = 0;

			foreach(GameObject obj in waters) obj.SetActiveRecursively(false);

			waters[currentIndex].SetActiveRecursively(true);
		}
	}
}
