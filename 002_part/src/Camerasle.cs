/*
 * Each frame sets this object's x to 1 while time is paused (timeScale 0) and to 0 otherwise.
 */
using UnityEngine;

[System.Serializable]
public class Camerasle : MonoBehaviour {

	public void Update ()
	{
		if(Time.timeScale == 0)
		{
			const int p = 1;
			Vector3 pos = transform.position;
			pos.x = p;
			transform.position = pos;
		}
		else
		{
			const int p = 0;
			Vector3 pos = transform.position;
			pos.x = p;
			transform.position = pos;
		}
	}
}
