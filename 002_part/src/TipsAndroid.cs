/*
 * Fades the Gui1 hint up to alpha 0.5 once Guipoint sits at x 0.5, then five seconds later fades
 * it back to 0.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TipsAndroid : MonoBehaviour {

	public GUITexture Gui1;
	public GUITexture Guipoint;
	public float speed = 2f;

	private GameObject player;

	public bool qwe = true;
	public bool qwe2;

	public IEnumerator Start ()
	{
		yield return new WaitForSeconds (1);
		qwe2 = true;
	}

	public void Update ()
	{
		// Checked from one second after start until it first matches, and x must equal 0.5f
		// exactly.
		if(qwe2)
		if(Guipoint.transform.position.x == 0.5f)
		{
			qwe = false;
			StartCoroutine(Qrt());
			qwe2 = false;
		}


		if(!qwe)
		{
			float alpha= Mathf.Clamp(Gui1.color.a + Time.deltaTime / speed,0,0.5f);
			Color c= Gui1.color;
					c.a= alpha;
					Gui1.color=c;
		}
		else
		{
			float alpha= Mathf.Clamp(Gui1.color.a - Time.deltaTime / 2,0,0.5f);
			Color c= Gui1.color;
					c.a= alpha;
					Gui1.color=c;
		}
	}

	public IEnumerator Qrt ()
	{
		yield return new WaitForSeconds (5);
		qwe = true;
	}
}
