/*
 * When a nonzero "CurrentLevel" is saved, relabels this button "Continue", renames it to "0" plus
 * that level so a numeric parse of the name gives the level, and centres it horizontally.
 */
using UnityEngine;

public class ContinuePlaying : MonoBehaviour {
	private UILabel Label;
	
	void Awake () {
		Label = GetComponentInChildren<UILabel>();
		int CurrentLevel = PlayerPrefs.GetInt("CurrentLevel",0);
		if(CurrentLevel!=0) {
			Label.text = "Continue";
			name = "0"+CurrentLevel;
			Vector3 LeftPos = transform.localPosition;
			LeftPos.x = 0.0f;
			transform.localPosition = LeftPos;
		}
	}
}
