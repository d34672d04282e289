/*
 * Grows the object from a 0.002 scale to Size over about 0.29 seconds with a cosine ease, lowering
 * the material's _BumpAmt from 128 to 0, then destroys the whole game object.
 */
using UnityEngine;
using System;

[Serializable]
public class HitWave : MonoBehaviour {
	private float Distortion=128;
	public Vector3 Size=new Vector3(0.15f,1,0.3f);
	private float time;
	private Vector3 StartSize;

	// Use this for initialization
	public void Start () {
		transform.localScale=new Vector3(0.002f,1,0.002f);
		StartSize=transform.localScale;

	}
	
	// Update is called once per frame
	public void Update () {
		
		time=Mathf.Clamp01(time+Time.deltaTime*3.5f);
		float TC=Mathf.Cos(time*Mathf.PI*1)*0.5f+0.5f;
		transform.localScale=Vector3.Lerp(Size,StartSize,TC);
		transform.renderer.material.SetFloat("_BumpAmt",Mathf.Lerp(0,Distortion,TC));
		
		if(time==1){
			Destroy(transform.gameObject);
		}
	}
}
