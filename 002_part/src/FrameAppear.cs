/*
 * Eases the object's scale from its starting scale to Size over about 0.29 seconds (time gains 3.5
 * per second), then removes the component; Update does nothing until InitAnimation has run.
 */
using UnityEngine;
using System;

[Serializable]
public class FrameAppear : MonoBehaviour {
	public Vector3 Size=new Vector3(515.3145f, 30.73787f, 298.2676f);
	public bool EnableAnimation=true;
	private float time;
	private bool Initialized;
	private Vector3 StartSize;

	public void InitAnimation(bool enabled) {
		transform.localScale=new Vector3(1,30.73787f,0.5f);
		Initialized=true;
		EnableAnimation=enabled;
		if(!EnableAnimation){
			transform.localScale=Size;

			Destroy(transform.GetComponent("FrameAppear"));
		}
	}

	// Use this for initialization
	public void Start () {
		StartSize=transform.localScale;
		
	}
	
	// Update is called once per frame
	public void Update () {
		if(!Initialized) return;

		time=Mathf.Clamp01(time+Time.deltaTime*3.5f);

		
		// TC falls from 1 to 0 as time runs from 0 to 1, so the lerp moves from StartSize to Size.
		float TC=Mathf.Cos(time*Mathf.PI*1)*0.5f+0.5f;
		transform.localScale=Vector3.Lerp(Size,StartSize,TC);
		
		if(time==1) Destroy(transform.GetComponent("FrameAppear"));
	}
}
