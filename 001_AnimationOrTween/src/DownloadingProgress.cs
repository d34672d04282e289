/*
 * Loading screen that shows stream progress as a percentage and loads the next scene once scenes
 * 1, 2 and 3 are all fully streamed.
 */
using UnityEngine;

public class DownloadingProgress : MonoBehaviour{
	public float percentageLoaded;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Application.GetStreamProgressForLevel(1)==1.0f && Application.GetStreamProgressForLevel(2)==1.0f && Application.GetStreamProgressForLevel(3)==1.0f) {
			Application.LoadLevel(Application.loadedLevel+1);
		}
		else {
		// Weights scene 3 at 90% and scene 2 at 10%, e.g. 0.5 and 1.0 give 0.55, shown as "55 %".
		percentageLoaded = Application.GetStreamProgressForLevel(3)*0.9f+Application.GetStreamProgressForLevel(2)*0.1f;
		guiText.text = Mathf.Round(percentageLoaded*100)+" %";
		}
	}
}
