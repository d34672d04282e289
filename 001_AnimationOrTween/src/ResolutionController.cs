/*
 * Fills this object's popup list with "WIDTHxHEIGHT" strings for each supported resolution of at
 * least 800 by 600, the format SwitchQualitySettings parses back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResolutionController : MonoBehaviour {
	void Awake() {
		Resolution[] Resolutions = Screen.resolutions;
        List<string> items = new List<string>();
        foreach (Resolution res in Resolutions)
        {
            if (res.width < 800 || res.height < 600)
                continue;
            items.Add(res.width + "x" + res.height);
        }
        UIPopupList OptionsList = GetComponent<UIPopupList>();
        OptionsList.items = items;
	}
}
