/*
 * Launches whatever enters this trigger while the parent's TObject is Active. Layer 10 objects get
 * their FpsWalker's hitController cleared and its velocity replaced. Objects on layer 9 or 11
 * tagged Cube receive a velocity-change force. In both cases the direction blends the parent's
 * right toward its up by the TJumper parameter's x, and the speed is its y.
 */
using UnityEngine;

[System.Serializable]
public class TJumperZoneTrigger : MonoBehaviour 
{
	TObject MainScript;
	FpsWalker FpsWalkerScr;
	TJumper JP;
	public Transform JumperMesh;
	int issound;
	
	public void Start () {
		JumperMesh.audio.maxDistance = 10;	
		JumperMesh.audio.rolloffMode = AudioRolloffMode.Custom;
		JumperMesh.audio.volume = 0.1f;
		JumperMesh.audio.spread = 130f;
		issound = PlayerPrefs.GetInt("Sound");

		MainScript = transform.parent.GetComponent(typeof(TObject)) as TObject;
		JP = transform.parent.GetComponent(typeof(TJumper)) as TJumper;
	}
	
	public void OnTriggerEnter (Collider other) {
		if (!MainScript.Active) return;
		if (other.gameObject.layer == 10){
			if (issound == 0) JumperMesh.audio.Play();
			FpsWalkerScr = other.GetComponent (typeof(FpsWalker)) as FpsWalker;
			FpsWalkerScr.hitController.Clear();
			// The Lerp is not normalised, so x 0.5 gives a direction about 0.71 long, and a y of
			// 10 yields a speed of about 7.1.
			FpsWalkerScr.Velocity = Vector3.Lerp(transform.parent.right, transform.parent.up, JP.UserParams.x) * JP.UserParams.y;			
			if (JumperMesh) JumperMesh.animation.Play("jump");
		}
		
		if ((other.gameObject.layer == 9) || (other.gameObject.layer == 11))
			if (other.gameObject.tag == "Cube"){				
				if (issound == 0) JumperMesh.audio.Play();
				other.rigidbody.AddForce(Vector3.Lerp(transform.parent.right, transform.parent.up, JP.ObjectParams.x) * JP.ObjectParams.y , ForceMode.VelocityChange); 
				if (JumperMesh) JumperMesh.animation.Play("jump");
			}
	}
}
