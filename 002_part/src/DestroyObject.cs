/*
 * Plays a shrink-and-spin removal once another script tags this object "Deleted", then tells its
 * generator and removes the object. Update sees the tag once, spawns sparks and a light that
 * follow the object, and eases scale and spin over one second. On the final frame it sends
 * CubeDestroyed to ParentGenerator and leaves a short burst of sparks behind.
 */
using System;

[Serializable]
public class DestroyObject : UnityEngine.MonoBehaviour
{	
	
	private bool MarkedAsDeleted;
	private float time;
	
	public UnityEngine.GameObject DestroyingSparks;
	public UnityEngine.GameObject DestroyingMinSparks;	
	public UnityEngine.GameObject DestroyingLight;
	
	private UnityEngine.Vector3 StartSize;
	private UnityEngine.GameObject Sparks;
	private UnityEngine.GameObject dLight;
	
	public UnityEngine.GameObject ParentGenerator;
	public TObjectKind CubeType;
	
	private float speed = 1000;

	private UnityEngine.Vector3 direction = UnityEngine.Vector3.up; 

	public virtual void Start (){
		// Stored before Update starts changing localScale, because the shrink lerps from this
		// size.
		StartSize = base.transform.localScale;
	}	
	
	public virtual void Update (){
		if(!MarkedAsDeleted && base.gameObject.CompareTag("Deleted")){
			Sparks = ((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(DestroyingMinSparks, base.transform.position, UnityEngine.Quaternion.identity) as UnityEngine.GameObject));
			dLight = ((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(DestroyingLight, base.transform.position, UnityEngine.Quaternion.identity) as UnityEngine.GameObject));
			
			UnityEngine.Object.Destroy(Sparks, 0.98f);
			UnityEngine.Object.Destroy(dLight, 1.5f);
			MarkedAsDeleted = true;
			base.rigidbody.drag = 3.3f;
		}
		
		if(MarkedAsDeleted){
			if(Sparks)
				Sparks.transform.position = base.transform.position;
			if(dLight)
				dLight.transform.position = base.transform.position;
			
			if(base.rigidbody.useGravity)
				base.rigidbody.useGravity = false;
			
			// Clamping makes time land on exactly 1 after about a second, and the time == 1 check
			// below relies on that.
			time = UnityEngine.Mathf.Clamp01(time + UnityEngine.Time.deltaTime);
			// f falls from 1 to 0 on a cosine curve: 1 at time 0, 0.5 at time 0.5, 0 at time 1.
			// The spin f2 grows as f falls.
			float f = ((UnityEngine.Mathf.Cos((time * 3.14159274f))) * 0.5f) + 0.5f;
		 
			base.transform.localScale = UnityEngine.Vector3.Lerp((UnityEngine.Vector3.one * 0.1f), StartSize, f);
			float f2 = ((UnityEngine.Time.deltaTime * speed) * (1-f));
			
			if(direction == UnityEngine.Vector3.zero)
				direction.z = 1;
				 
			base.transform.Rotate((direction.x * f2), (direction.y * f2), (direction.z * f2));
			 
			if(time == 1){
				if(ParentGenerator)
					ParentGenerator.SendMessage("CubeDestroyed", CubeType, UnityEngine.SendMessageOptions.DontRequireReceiver);
				
				UnityEngine.Object.Destroy(base.gameObject);
				// Destroy takes effect at the end of the frame, so transform.position can still be
				// read here.
				UnityEngine.Object.Destroy(((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(DestroyingSparks, base.transform.position, UnityEngine.Quaternion.identity) as UnityEngine.GameObject)), 0.57f);
			}
		}
	}

}
