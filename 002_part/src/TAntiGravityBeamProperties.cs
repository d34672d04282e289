/*
 * Trigger volume of a beam that puts objects on layers 10 and 11 into antigravity. On its first
 * frame it moves 0.1 units down and takes layer 22, and on the next frame it moves back and takes
 * layer 12. The root object of each entering collider, found through Parent.GetParent, is claimed
 * when it has no AntiGravityIT marker or the marker holds no beam. Claiming sends
 * SetAntiGravityParams with the parent object, then SetAntiGravity(true), and records the root.
 * Only the claiming beam releases it on exit, and OnDestroy releases every recorded object.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
[System.Serializable]
public class TAntiGravityBeamProperties : MonoBehaviour {
	private GameObject BaseObject;
	private GameObject MainObject;
	private bool UpAndDown = false;
	private bool Initialized;
	
	/// <summary>
	/// Keyed by instance id, so a root reached through several colliders is stored once.
	/// </summary>
	private System.Collections.Hashtable AffectedObjects;
	public virtual void Start() {
		AffectedObjects = new System.Collections.Hashtable();
		BaseObject = transform.parent.gameObject;
	}
	
	public virtual void  Update (){
		
		// This check comes before the initial nudge, so the move back happens a frame later: frame
		// 1 moves down 0.1 on layer 22, frame 2 moves up 0.1 on layer 12, and the position ends
		// where it began.
		if( UpAndDown )
		{
			UpAndDown = false;
			transform.position = transform.position + transform.up*0.1f;
			gameObject.layer = 12;
		}
	
	    if( !Initialized )
	    {
	        Initialized = true;
			UpAndDown = true;
			transform.position = transform.position - transform.up * 0.1f;
			gameObject.layer = 22;
	    }
	}
	
	//------------ triggers
	
	public virtual void  OnTriggerEnter ( Collider other  ){
		
		if( other.gameObject.layer == 10 || other.gameObject.layer == 11 )
	    {
		
		MainObject = Parent.GetParent(other.gameObject,other.gameObject.tag);
		
		var script = (AntiGravityIT)MainObject.GetComponent(typeof(AntiGravityIT));
		
		
		// An object already held by a beam is skipped. A marker with no beam, left after its beam
		// was destroyed, is taken over by this beam.
		if( !script || !script.AntigravityBeam )
		{
			if( !script )
				script = (AntiGravityIT)MainObject.AddComponent(typeof(AntiGravityIT));
			script.AntigravityBeam = gameObject;
			MainObject.SendMessage("SetAntiGravityParams",BaseObject,SendMessageOptions.DontRequireReceiver);
			MainObject.SendMessage("SetAntiGravity",true,SendMessageOptions.DontRequireReceiver);
			
			
			if( !AffectedObjects.ContainsKey(MainObject.GetInstanceID()) )
				AffectedObjects.Add(MainObject.GetInstanceID(),MainObject);
		}
		}
	}
	
	/// <summary>
	/// Repeats the Enter claim, so an object freed by another beam while still inside is taken
	/// over.
	/// </summary>
	public virtual void  OnTriggerStay ( Collider other  ){
		
		if( other.gameObject.layer == 10 || other.gameObject.layer == 11 )
	    {
		
		MainObject = Parent.GetParent(other.gameObject,other.gameObject.tag);
		
		var script = (AntiGravityIT)MainObject.GetComponent(typeof(AntiGravityIT));
		
		
		if( !script || !script.AntigravityBeam )
		{
			if( !script )
				script = (AntiGravityIT)MainObject.AddComponent(typeof(AntiGravityIT));
			script.AntigravityBeam = gameObject;
			MainObject.SendMessage("SetAntiGravityParams",BaseObject,SendMessageOptions.DontRequireReceiver);
			MainObject.SendMessage("SetAntiGravity",true,SendMessageOptions.DontRequireReceiver);
			
			
			if( !AffectedObjects.ContainsKey(MainObject.GetInstanceID()) )
				AffectedObjects.Add(MainObject.GetInstanceID(),MainObject);
		}
		}
	}
	
	public virtual void  OnTriggerExit ( Collider other  ){
		
		if( other.gameObject.layer == 10 || other.gameObject.layer == 11 )
	    {
		
		MainObject = Parent.GetParent(other.gameObject,other.gameObject.tag);
		
		var script = (AntiGravityIT)MainObject.GetComponent(typeof(AntiGravityIT));
		
		// Objects held by another beam are left alone; removing the marker lets any beam claim the
		// object again.
		if( script && (script.AntigravityBeam == gameObject) )
		{
			MainObject.SendMessage("SetAntiGravity",false,SendMessageOptions.DontRequireReceiver);
			Destroy(script);
			AffectedObjects.Remove(MainObject.GetInstanceID());
		}
		}
	}
	
	public virtual void OnDestroy ()
		{
		
		foreach( DictionaryEntry i in AffectedObjects )
		{
			GameObject go = i.Value as GameObject;
			
			// Objects destroyed meanwhile test false here and are skipped.
			if(!go)
				continue;
			
			go.SendMessage("SetAntiGravity",false,SendMessageOptions.DontRequireReceiver);
			
			AntiGravityIT Script = (AntiGravityIT)go.GetComponent(typeof(AntiGravityIT));
			DestroyImmediate(Script);
		}
		
		AffectedObjects.Clear();
		}
	public virtual void Main (){}
}
