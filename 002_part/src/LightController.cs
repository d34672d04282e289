/*
 * Dims the lens flare by camera distance during the first second, then fades the light and the
 * flare out together.
 */
using System;

[Serializable]
public class LightController : UnityEngine.MonoBehaviour{
	
	private UnityEngine.LensFlare LF;
	private UnityEngine.Light L;
	private float time;
	
	private UnityEngine.Camera cam;
	
	private float bc = 0;
	
	private float minDistance = 6f;
	private float maxDistance = 15f;
	
	private float brightness;
		
	public virtual void Start (){
		L = base.light;
		
		LF = (UnityEngine.LensFlare)base.GetComponent(typeof(UnityEngine.LensFlare));
		
		cam = UnityEngine.Camera.main;
		
		brightness = LF.brightness;
	}
	
	public virtual void Update (){
		time = time + UnityEngine.Time.deltaTime;
		
		if(time < 1){
			if(!LF || !cam)
				return;
				
			
			float f = UnityEngine.Vector3.Distance(base.transform.position, cam.transform.position);
			
			if(f <= minDistance){
				bc = 1;
			}
			else if(f >= maxDistance){
				bc = 0;
			}
			else{
				// Linear falloff between the two distances. At 10.5 units, bc = (15 - 10.5) / 9 =
				// 0.5.
				bc = (maxDistance - f) / (maxDistance - minDistance);
			}
			
			LF.brightness = brightness * bc;
		}
		
		else{
			// Falls from 1 at time 1 to 0 at time 1.5. bc keeps the last value it had in the first
			// second.
			L.intensity = (1-(time - 1) * 2);
			LF.brightness = (1-(time - 1) * 2) * brightness * bc;
		}
	}
}
