/*
 * Holds iGUI element references assigned outside the inspector and exposes the most recently
 * awakened instance through getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUICode_00_norvalio_logo : MonoBehaviour {
	[HideInInspector]
	public iGUIImage image1;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIRoot root1;
	private static iGUICode_00_norvalio_logo instance;
	void Awake()
	{
		instance = this;
	}
	public static iGUICode_00_norvalio_logo getInstance()
	{
		return instance;
	}
}
