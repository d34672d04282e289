/*
 * Loads the scene with build index NextLevel as soon as any touch begins on the screen.
 */
using UnityEngine;

[System.Serializable]
public class PassLogo : MonoBehaviour {

	public int NextLevel = 1;
	
	public void Start ()
	{
		
	}
	
	public void Update ()
	{
		int fingerCount = Input.touchCount;
            
    		for(int i=0; i<fingerCount; i++)
		{
			if(Input.GetTouch(i).phase == TouchPhase.Began)
			Application.LoadLevel(NextLevel);
		}
	}
}
