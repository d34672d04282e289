/*
 * Plays a timed logo intro. A coroutine fades the camera in, plays two sounds, spikes chromatic
 * aberration, fades out and loads the next scene. Meanwhile Update animates lens flare threshold,
 * blur spread and aberration over a four-second window that starts two seconds after Start.
 */
using UnityEngine;
using System.Collections;

public class LogoController : MonoBehaviour {
	public BloomAndLensFlares balf;
	public Vignetting vef;
	public AudioSource Reverse;
	public AudioSource Boom;
	
	private float SceneTime;
	private float FrameTime;
	private float CommonDelay = 2.0f;
	
	void Start () {
		SceneTime = Time.time;
		StartCoroutine("FadeInOut");
	}
	
	/// <summary>
	/// The steps fall at 1, 2.3, 3.9, 7.4 and 9.4 seconds after Start.
	/// </summary>
	IEnumerator FadeInOut() {
		yield return new WaitForSeconds(1.0f);
		Camera.mainCamera.SendMessage("fadeIn");
        yield return new WaitForSeconds(1.3f);
        audio.Play();
        yield return new WaitForSeconds(1.6f);
		vef.chromaticAberration = 120.0f;
		Boom.Play();
        yield return new WaitForSeconds(3.5f);
		Camera.mainCamera.SendMessage("fadeOut");
		yield return new WaitForSeconds(2.0f);
        Application.LoadLevel(Application.loadedLevel+1);
    }
	
	void Update () {
		FrameTime = Time.time-SceneTime-CommonDelay;
		
		if(FrameTime>=0 && FrameTime<=4) {
			// A cosine ease that is 1 at FrameTime 0, falls to 0 at 2 seconds and returns to 1 at
			// 4.
			float Attenuator = (Mathf.Cos(Mathf.Deg2Rad*FrameTime*90.0f)+1.0f)/2.0f;
			balf.lensflareThreshhold = Attenuator;
			balf.sepBlurSpread = 1.1f-Attenuator;
			// The spike to 120 set at 3.9 seconds falls inside this window (FrameTime 1.9), so it
			// eases back toward 0 at a rate of deltaTime*2 per frame.
			vef.chromaticAberration = Mathf.Lerp(vef.chromaticAberration,0.0f,Time.deltaTime*2.0f);
		}
	}
}
