/*
 * Pressing Tab loads scene 2; clicking the object's collider opens a fixed web address.
 */
using UnityEngine;

public class FinishTitle : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Tab)) {
			Application.LoadLevel(2);
		}
	}
	
	void OnMouseDown() {
		Application.OpenURL("http://www.studio.example/");
	}
}
