// Stand-ins, written from this project's callers only, of third-party pieces the game was built
// with: the iGUI widgets (namespace iGUI), the NGUI widgets, two image effects and the touch
// joystick of the engine's mobile assets. They hold the state the scripts read and write and draw
// nothing; a click reaches a script as the call of its handler, which the example and tests make.
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	public class iGUIElement : MonoBehaviour { public Rect positionAndSize; public bool passive; }
	public class iGUIRoot : iGUIElement { }
	public class iGUIContainer : iGUIElement { }
	public class iGUIPanel : iGUIContainer { }
	public class iGUIScrollView : iGUIContainer { }
	public class iGUISlideShow : iGUIContainer { }
	public class iGUISlidePanel : iGUIContainer { public int activePanel; }
	public class iGUICheckboxGroup : iGUIElement { }
	public class iGUIImage : iGUIElement { }
	public class iGUILabel : iGUIElement { }
	public class iGUIButton : iGUIElement { public GUIContent label = new GUIContent(""); }
	public class iGUISwitch : iGUIElement { public bool value; }
	public class iGUIDropDownList : iGUIElement { public int selectedIndex; }
	public class iGUIFloatHorizontalSlider : iGUIElement { public float value; }
}

public class UILabel : MonoBehaviour { public string text = ""; }
public class UIButtonColor : MonoBehaviour { public Color hover = Color.white, pressed = Color.white; }
public class UISlicedSprite : MonoBehaviour { public Color color = Color.white; }
public class UIPopupList : MonoBehaviour { public List<string> items = new List<string>(); }
public class BloomAndLensFlares : MonoBehaviour { public float lensflareThreshhold = 0.3f, sepBlurSpread = 1.5f; }
public class Vignetting : MonoBehaviour { public float chromaticAberration; }
public class Joystick : MonoBehaviour { public Vector2 position; }
