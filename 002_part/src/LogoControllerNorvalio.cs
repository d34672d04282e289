/*
 * Shows a logo splash: a full-screen texture starts opaque and fades away, a sound plays after
 * wait seconds, and after waitend more seconds the texture fades back before scene index 2 loads
 * waitloadlevel seconds later. Start drives this timeline only by setting fadeDir, which OnGUI
 * reads on every GUI pass to step alpha.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LogoControllerNorvalio : MonoBehaviour
{
	public string levelname;

	public float wait;

	public float waitend;

	public float waitloadlevel;

	public AudioClip sound;

	public Texture2D fadeOutTexture;

	public float fadeSpeed;

	public int drawDepth;

	public bool full;

	private float alpha;

	private int fadeDir;

	public LogoControllerNorvalio()
	{
		wait = 1f;
		waitend = 6f;
		waitloadlevel = 2f;
		fadeSpeed = 0.3f;
		drawDepth = -1000;
		alpha = 1f;
		fadeDir = -1;
	}

	public virtual IEnumerator Start()
	{
		alpha = 1f;
		fadeIn();
		yield return new WaitForSeconds(wait);
		audio.clip = sound;
		audio.Play();
		yield return new WaitForSeconds(waitend);
		fadeOut();
		yield return new WaitForSeconds(waitloadlevel);
		Application.LoadLevel(2);
	}

	public virtual void OnGUI()
	{
		// At fadeSpeed 0.3 a full fade takes about 3.3 s, so the 2 s before loading raises alpha
		// from 0 to only about 0.6.
		alpha += (float)fadeDir * fadeSpeed * Time.deltaTime;
		alpha = Mathf.Clamp01(alpha);
		float a = alpha;
		Color color = GUI.color;
		color.a = a;
		GUI.color = color;
		GUI.depth = drawDepth;
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), fadeOutTexture);
	}

	public virtual void fadeIn()
	{
		fadeDir = -1;
	}

	public virtual void fadeOut()
	{
		fadeDir = 1;
	}

	public virtual void Main()
	{
	}
}
