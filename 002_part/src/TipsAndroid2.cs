/*
 * Shows a hint once when this object comes within dist of the Player: Gui fades in, knopka moves
 * from off-screen x 5 to 0.5, and after three seconds Gui fades out.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TipsAndroid2 : MonoBehaviour {

	public GUITexture Gui;
	public GUITexture knopka;
	public float speed = 5f;
	public float dist = 1f;

	private GameObject player;
	private int qwe = 0;

	private bool qwe2;

	public void Start ()
	{
		player = GameObject.FindGameObjectWithTag("Player");
		const int p = 5;
		Vector3 pos = knopka.transform.position;
		pos.x = p;
		knopka.transform.position = pos;
	}

	public void Update ()
	{
		if(qwe == 0)
		if(Vector3.Distance(transform.position, player.transform.position) < dist)
		{
			qwe = 1;
			
			qwe2 = true;
			StartCoroutine(Qur());
		}

		if(qwe == 1)
		{
			// At speed 5, alpha gains 0.2 per second and caps at 0.5 after 2.5 s, before Qur
			// switches to fading out at 3 s.
			float alpha= Mathf.Clamp(Gui.color.a + Time.deltaTime / speed,0,0.5f);
			Color c= Gui.color;
					c.a= alpha;
					Gui.color=c;

					const float p = 0.5f;
					Vector3 pos = knopka.transform.position;
					pos.x = p;
					knopka.transform.position = pos;
		}
		else if(qwe == 2)
		{
			float alpha= Mathf.Clamp(Gui.color.a - Time.deltaTime / 2,0,0.5f);
			Color c= Gui.color;
					c.a= alpha;
					Gui.color=c;
		}
	}

	public IEnumerator Qur ()
	{
		yield return new WaitForSeconds (3);
		qwe = 2;
	}
}
