/*
 * Drives the main menu. Awake stores a static instance and reads the saved current level. Start
 * then lays out the thirteen star images for a few exact screen widths, and loads saved sound,
 * quality, portal quality, mouse sensitivity and unlocked levels into the widgets. The star images
 * double as unlock flags: both the level button and the page-change handler test star N's enabled
 * state for slide-panel page N-1. Settings live in PlayerPrefs under Sound, Quality,
 * PortalQualitySettings and MouseSensitivity, and the button handlers write them back, so the read
 * mapping in Start and the save mappings must stay in step.
 */
using UnityEngine;
using iGUI;

public class iGUICode_Menu : MonoBehaviour {
	[HideInInspector]
	public iGUIImage image11;
	[HideInInspector]
	public iGUIImage image6;
	[HideInInspector]
	public iGUICheckboxGroup checkboxGroup1;
	[HideInInspector]
	public iGUIDropDownList dropDownList4;
	[HideInInspector]
	public iGUIScrollView scrollView1;
	[HideInInspector]
	public iGUIDropDownList dropDownList3;
	[HideInInspector]
	public iGUISwitch switch1;
	[HideInInspector]
	public iGUISlideShow slideShow1;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIButton button5;
	[HideInInspector]
	public iGUIPanel panel2;
	[HideInInspector]
	public iGUIPanel panel1;
	[HideInInspector]
	public iGUISlidePanel slidePanel1;
	[HideInInspector]
	public iGUIContainer container3;
	[HideInInspector]
	public iGUIFloatHorizontalSlider floatHorizontalSlider1;
	[HideInInspector]
	public iGUIDropDownList dropDownList2;
	[HideInInspector]
	public iGUIDropDownList dropDownList1;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUIButton button4;
	[HideInInspector]
	public iGUIImage image1;
	[HideInInspector]
	public iGUIButton button3;
	[HideInInspector]
	public iGUIButton button2;
	[HideInInspector]
	public iGUIButton button1;
	[HideInInspector]
	public iGUIButton buttonlevel1;
	[HideInInspector]
	public iGUIButton buttonlevel2;
	[HideInInspector]
	public iGUIButton buttonlevel3;
	[HideInInspector]
	public iGUIButton buttonlevel4;
	[HideInInspector]
	public iGUIButton buttonlevel5;
	[HideInInspector]
	public iGUIButton buttonlevel6;
	[HideInInspector]
	public iGUIButton buttonlevel7;
	[HideInInspector]
	public iGUIButton buttonlevel8;
	[HideInInspector]
	public iGUIButton buttonlevel9;
	[HideInInspector]
	public iGUIButton buttonlevel10;
	[HideInInspector]
	public iGUIButton buttonlevel11;
	[HideInInspector]
	public iGUIButton buttonlevel12;
	[HideInInspector]
	public iGUIButton buttonlevel13;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIImage star1;
	[HideInInspector]
	public iGUIImage star2;
	[HideInInspector]
	public iGUIImage star3;
	[HideInInspector]
	public iGUIImage star4;
	[HideInInspector]
	public iGUIImage star5;
	[HideInInspector]
	public iGUIImage star6;
	[HideInInspector]
	public iGUIImage star7;
	[HideInInspector]
	public iGUIImage star8;
	[HideInInspector]
	public iGUIImage star9;
	[HideInInspector]
	public iGUIImage star10;
	[HideInInspector]
	public iGUIImage star11;
	[HideInInspector]
	public iGUIImage star12;
	[HideInInspector]
	public iGUIImage star13;
	[HideInInspector]
	public iGUIRoot root1;
	public bool openlevels;
	public bool fulllevels;
	public Rect star800 = new Rect(0.59f, -0.23f, 0.045f, 0.1f);
	/// <summary>
	/// Menu music; Start pauses it when sound was saved as off, and the sound switch plays or
	/// pauses it.
	/// </summary>
	public AudioSource Soun;
	/// <summary>
	/// Saved level progress read in Awake; a nonzero value turns the first button into Continue,
	/// and the value plus 2 is the build index that Continue loads.
	/// </summary>
	public int currentlevel;
	 /// <summary>
	 /// Runs before Start, so currentlevel is ready when Start checks it; a missing CurrentLevel
	 /// key reads as 0.
	 /// </summary>
	 void  Awake (){
		instance = this;
		
		currentlevel = PlayerPrefs.GetInt("CurrentLevel", 0);
	}

	 /// <summary>
	 /// Only turns stars on, never off, and does not touch star1, so star1's enabled state comes
	 /// from the image's initial setup.
	 /// </summary>
	 void  Start (){
		
		// Only the label text changes here; button1_Click compares that text to choose between
		// resuming and starting at the first level.
		if(currentlevel != 0)
		{
			button1.label.text = "Continue";
		}
	

		// Star positions are keyed to exact widths (800 or 854, 480, 1024, 1280), and any other
		// width keeps the positions already set on the images. Within each branch, every star
		// shares one y, width and height and varies only in x.
		if(Screen.width ==800 || Screen.width == 854)
		{
			star1.positionAndSize = new Rect(0.59f, -0.25f, 0.045f, 0.1f);
			star2.positionAndSize = new Rect(0.6f, -0.25f, 0.045f, 0.1f);
			star3.positionAndSize = new Rect(0.63f, -0.25f, 0.045f, 0.1f);
			star4.positionAndSize = new Rect(0.61f, -0.25f, 0.045f, 0.1f);
			star5.positionAndSize = new Rect(0.68f, -0.25f, 0.045f, 0.1f);
			star6.positionAndSize = new Rect(0.69f, -0.25f, 0.045f, 0.1f);
			star7.positionAndSize = new Rect(0.63f, -0.25f, 0.045f, 0.1f);
			star8.positionAndSize = new Rect(0.64f, -0.25f, 0.045f, 0.1f);
			star9.positionAndSize = new Rect(0.66f, -0.25f, 0.045f, 0.1f);
			star10.positionAndSize = new Rect(0.63f, -0.25f, 0.045f, 0.1f);
			star11.positionAndSize = new Rect(0.66f, -0.25f, 0.045f, 0.1f);
			star12.positionAndSize = new Rect(0.7f, -0.25f, 0.045f, 0.1f);
			star13.positionAndSize = new Rect(0.63f, -0.25f, 0.045f, 0.1f);

		} else 	if(Screen.width ==480)
		{

			star1.positionAndSize = new Rect(0.65f, -0.53f, 0.2f, 0.12f);
			star2.positionAndSize = new Rect(0.68f, -0.53f, 0.2f, 0.12f);
			star3.positionAndSize = new Rect(0.75f, -0.53f, 0.2f, 0.12f);
			star4.positionAndSize = new Rect(0.71f, -0.53f, 0.2f, 0.12f);
			star5.positionAndSize = new Rect(0.86f, -0.53f, 0.2f, 0.12f);
			star6.positionAndSize = new Rect(0.87f, -0.53f, 0.2f, 0.12f);
			star7.positionAndSize = new Rect(0.75f, -0.53f, 0.2f, 0.12f);
			star8.positionAndSize = new Rect(0.77f, -0.53f, 0.2f, 0.12f);
			star9.positionAndSize = new Rect(0.82f, -0.53f, 0.2f, 0.12f);
			star10.positionAndSize = new Rect(0.75f, -0.53f, 0.2f, 0.12f);
			star11.positionAndSize = new Rect(0.8f, -0.53f, 0.2f, 0.12f);
			star12.positionAndSize = new Rect(0.88f, -0.53f, 0.2f, 0.12f);
			star13.positionAndSize = new Rect(0.74f, -0.53f, 0.2f, 0.12f);
		}
		else if(Screen.width ==1024)
		{
			star1.positionAndSize = new Rect(0.57f, -0.165f, 0.05f, 0.06f);
			star2.positionAndSize = new Rect(0.58f, -0.165f, 0.05f, 0.06f);
			star3.positionAndSize = new Rect(0.61f, -0.165f, 0.05f, 0.06f);
			star4.positionAndSize = new Rect(0.59f, -0.165f, 0.05f, 0.06f);
			star5.positionAndSize = new Rect(0.64f, -0.165f, 0.05f, 0.06f);
			star6.positionAndSize = new Rect(0.645f, -0.165f, 0.05f, 0.06f);
			star7.positionAndSize = new Rect(0.6f, -0.165f, 0.05f, 0.06f);
			star8.positionAndSize = new Rect(0.61f, -0.165f, 0.05f, 0.06f);
			star9.positionAndSize = new Rect(0.625f, -0.165f, 0.05f, 0.06f);
			star10.positionAndSize = new Rect(0.6f, -0.165f, 0.05f, 0.06f);
			star11.positionAndSize = new Rect(0.62f, -0.165f, 0.05f, 0.06f);
			star12.positionAndSize = new Rect(0.65f, -0.165f, 0.05f, 0.06f);
			star13.positionAndSize = new Rect(0.6f, -0.165f, 0.05f, 0.06f);
		} else 	if(Screen.width ==1280)
		{
			star1.positionAndSize = new Rect(0.57f, -0.145f, 0.05f, 0.06f);
			star2.positionAndSize = new Rect(0.57f, -0.145f, 0.05f, 0.06f);
			star3.positionAndSize = new Rect(0.6f, -0.145f, 0.05f, 0.06f);
			star4.positionAndSize = new Rect(0.58f, -0.145f, 0.05f, 0.06f);
			star5.positionAndSize = new Rect(0.62f, -0.145f, 0.05f, 0.06f);
			star6.positionAndSize = new Rect(0.62f, -0.145f, 0.05f, 0.06f);
			star7.positionAndSize = new Rect(0.59f, -0.145f, 0.05f, 0.06f);
			star8.positionAndSize = new Rect(0.6f, -0.145f, 0.05f, 0.06f);
			star9.positionAndSize = new Rect(0.6f, -0.145f, 0.05f, 0.06f);
			star10.positionAndSize = new Rect(0.59f, -0.145f, 0.05f, 0.06f);
			star11.positionAndSize = new Rect(0.6f, -0.145f, 0.05f, 0.06f);
			star12.positionAndSize = new Rect(0.62f, -0.145f, 0.05f, 0.06f);
			star13.positionAndSize = new Rect(0.58f, -0.145f, 0.05f, 0.06f);
		}
			
		
		
		// Sound is stored inverted from the switch: 0 means on and 1 means off. A missing key
		// reads as 0, so sound starts on; any other stored value leaves the switch and the music
		// untouched.
		if(PlayerPrefs.GetInt("Sound") == 0)
		{
			switch1.value = true;	
		}
		else if(PlayerPrefs.GetInt("Sound") == 1)
		{
			Soun.audio.Pause();
			switch1.value = false;	
		}
		// Maps the stored text to a dropdown index: Fast 0, Normal 1, High 2, No 3. Text outside
		// these four leaves the current selection, and the save handlers apply the reverse
		// mapping.
		if(PlayerPrefs.GetString("PortalQualitySettings") == "Fast")
			dropDownList2.selectedIndex = 0;
		else if(PlayerPrefs.GetString("PortalQualitySettings") == "Normal")
			dropDownList2.selectedIndex = 1;
		else if(PlayerPrefs.GetString("PortalQualitySettings") == "High")
			dropDownList2.selectedIndex = 2;
		else if(PlayerPrefs.GetString("PortalQualitySettings") == "No")
			dropDownList2.selectedIndex = 3;
	
		// The saved index is used directly; a missing key gives 0, the first entry.
		dropDownList1.selectedIndex = PlayerPrefs.GetInt("Quality");
		
		floatHorizontalSlider1.value = PlayerPrefs.GetFloat("MouseSensitivity");
		// A stored 0 or a missing key falls back to 1.5, so an exact 0 always comes back as 1.5.
		if(floatHorizontalSlider1.value == 0)
			floatHorizontalSlider1.value = 1.5f;
		
		// Each star marks a level as unlocked: star N reads LevelN_Opened.
		if(PlayerPrefs.GetInt("Level2_Opened") == 1)
			star2.enabled = true;
		if(PlayerPrefs.GetInt("Level3_Opened") == 1)
			star3.enabled = true;
		if(PlayerPrefs.GetInt("Level4_Opened") == 1)
			star4.enabled = true;
		if(PlayerPrefs.GetInt("Level5_Opened") == 1)
			star5.enabled = true;
		if(PlayerPrefs.GetInt("Level6_Opened") == 1)
			star6.enabled = true;
		if(PlayerPrefs.GetInt("Level7_Opened") == 1)
			star7.enabled = true;
		if(PlayerPrefs.GetInt("Level8_Opened") == 1)
			star8.enabled = true;
		if(PlayerPrefs.GetInt("Level9_Opened") == 1)
			star9.enabled = true;
		if(PlayerPrefs.GetInt("Level10_Opened") == 1)
			star10.enabled = true;
		if(PlayerPrefs.GetInt("Level11_Opened") == 1)
			star11.enabled = true;
		if(PlayerPrefs.GetInt("Level12_Opened") == 1)
			star12.enabled = true;
		if(PlayerPrefs.GetInt("Level13_Opened") == 1)
			star13.enabled = true;
		
	}
	
	/// <summary>
	/// Holds whichever menu ran Awake most recently; getInstance returns null before any menu has
	/// woken.
	/// </summary>
	private static iGUICode_Menu instance;
	
	public static iGUICode_Menu getInstance()
	{
		return instance;
	}
	
	/// <summary>
	/// Saves the same three settings as button1 and button2, then quits the application.
	/// </summary>
	public void button4_Click (iGUIButton caller){
		PlayerPrefs.SetFloat("MouseSensitivity", floatHorizontalSlider1.value);
		PlayerPrefs.SetInt("Quality", dropDownList1.selectedIndex);
		if(dropDownList2.selectedIndex == 0)
			PlayerPrefs.SetString("PortalQualitySettings", "Fast");
		else if(dropDownList2.selectedIndex == 1)
			PlayerPrefs.SetString("PortalQualitySettings", "Normal");
		else if(dropDownList2.selectedIndex == 2)
			PlayerPrefs.SetString("PortalQualitySettings", "High");
		else if(dropDownList2.selectedIndex == 3)
			PlayerPrefs.SetString("PortalQualitySettings", "No");
		Application.Quit();
		
	}
	
	/// <summary>
	/// Writes the settings before switching scenes.
	/// </summary>
	public void button1_Click (iGUIButton caller){
		PlayerPrefs.SetInt("Quality", dropDownList1.selectedIndex);
		PlayerPrefs.SetFloat("MouseSensitivity", floatHorizontalSlider1.value);
		if(dropDownList2.selectedIndex == 0)
			PlayerPrefs.SetString("PortalQualitySettings", "Fast");
		else if(dropDownList2.selectedIndex == 1)
			PlayerPrefs.SetString("PortalQualitySettings", "Normal");
		else if(dropDownList2.selectedIndex == 2)
			PlayerPrefs.SetString("PortalQualitySettings", "High");
		else if(dropDownList2.selectedIndex == 3)
			PlayerPrefs.SetString("PortalQualitySettings", "No");
		// Continue loads by build index, so a currentlevel of 3 loads scene index 5; otherwise the
		// first level is loaded by name.
		if(button1.label.text == "Continue")
		Application.LoadLevel(currentlevel + 2);
		else
		Application.LoadLevel("01_Escape");
	}

	/// <summary>
	/// Saves the settings without leaving the menu.
	/// </summary>
	public void button2_Click (iGUIButton caller){
		PlayerPrefs.SetInt("Quality", dropDownList1.selectedIndex);
		PlayerPrefs.SetFloat("MouseSensitivity", floatHorizontalSlider1.value);
		if(dropDownList2.selectedIndex == 0)
			PlayerPrefs.SetString("PortalQualitySettings", "Fast");
		else if(dropDownList2.selectedIndex == 1)
			PlayerPrefs.SetString("PortalQualitySettings", "Normal");
		else if(dropDownList2.selectedIndex == 2)
			PlayerPrefs.SetString("PortalQualitySettings", "High");
		else if(dropDownList2.selectedIndex == 3)
			PlayerPrefs.SetString("PortalQualitySettings", "No");
	}
	
	/// <summary>
	/// One button serves every slide-panel page: page p (0 to 12) loads level p+1's scene, but only
	/// if star p+1 is enabled, and otherwise the click does nothing. At most one condition matches,
	/// since activePanel holds a single value.
	/// </summary>
	public void buttonlevel1_Click (iGUIButton caller){
		if (slidePanel1.activePanel == 0 && star1.enabled == true)
			Application.LoadLevel("01_Escape");
		if (slidePanel1.activePanel == 1 && star2.enabled == true)
			Application.LoadLevel("02_Balcons");
		if (slidePanel1.activePanel == 2 && star3.enabled == true)
			Application.LoadLevel("03_WhoAreYou");
		if (slidePanel1.activePanel == 3 && star4.enabled == true)
			Application.LoadLevel("04_GetMore");
		if (slidePanel1.activePanel == 4 && star5.enabled == true)
			Application.LoadLevel("05_Boring__Not_Really");
		if (slidePanel1.activePanel == 5 && star6.enabled == true)
			Application.LoadLevel("06_JumpTrainingRoom");
		if (slidePanel1.activePanel == 6 && star7.enabled == true)
			Application.LoadLevel("07_fly_baby_fly");
		if (slidePanel1.activePanel == 7 && star8.enabled == true)
			Application.LoadLevel("08_LaserIsSafe");
		if (slidePanel1.activePanel == 8 && star9.enabled == true)
			Application.LoadLevel("09_LearningLasers");
		if (slidePanel1.activePanel == 9 && star10.enabled == true)
			Application.LoadLevel("10_Laser_Flash");
		if (slidePanel1.activePanel == 10 && star11.enabled == true)
			Application.LoadLevel("11_Gravity_madnes");
		if (slidePanel1.activePanel == 11 && star12.enabled == true)
			Application.LoadLevel("12_good_chance_to_die");
		if (slidePanel1.activePanel == 12 && star13.enabled == true)
			Application.LoadLevel("13_InThePool");
	}
	
	public void container3_MouseOver (iGUIContainer caller){
		
	}
	
	public void slideShow1_Complete (iGUISlideShow caller){
		
	}	
	
	public void image2_MouseOver (iGUIImage caller){
		
	}
	
	/// <summary>
	/// Writes the inverted Sound flag that Start reads back: switch on stores 0 and plays, switch
	/// off stores 1 and pauses.
	/// </summary>
	public void switch1_ValueChange (iGUISwitch caller){
	if(switch1.value == true)
	{
		PlayerPrefs.SetInt("Sound", 0);
		Soun.audio.Play();
	} else if(switch1.value == false)
	{
		Soun.audio.Pause();
		PlayerPrefs.SetInt("Sound", 1);
	}
	
	
	}
	
	/// <summary>
	/// Keeps the shared level button's passive state in line with the unlock star of the page just
	/// shown, so a locked page shows a passive button.
	/// </summary>
	public void slidePanel1_PanelChange (iGUISlidePanel caller){
	// Page 0 only clears passive, and only when star1 is on; if star1 is off, the button keeps
	// whatever state the previous page left.
	if(slidePanel1.activePanel == 0 && star1.enabled == true)
	{
		buttonlevel1.passive = false;
	}
		// Pages 1 to 12 follow one pattern: page p reads star p+1, making the button active when
		// the star is enabled and passive otherwise. For example, page 4 with star5 off makes the
		// button passive.
		if(slidePanel1.activePanel == 1)
		{
		if(star2.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 2)
		{
		if(star3.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 3)
		{
		if(star4.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 4)
		{
		if(star5.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 5)
		{
		if(star6.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 6)
		{
		if(star7.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 7)
		{
		if(star8.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 8)
		{
		if(star9.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 9)
		{
		if(star10.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 10)
		{
		if(star11.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 11)
		{
		if(star12.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
		if(slidePanel1.activePanel == 12)
		{
		if(star13.enabled == true)
		{
			buttonlevel1.passive = false;
		} else 
		{
			buttonlevel1.passive = true;
		}
		}
	}
	
	
}
