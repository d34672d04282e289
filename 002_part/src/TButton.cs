/*
 * Runs a floor button that trigger scripts press by setting CubePressing or PlayerPressing. Update
 * moves the cap toward its up or down position and plays one click per press when sound is on.
 * When the combined state changes, it writes the state into the TObject and recolors the light
 * material.
 */
using System;

[Serializable]
public class TButton : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Local z targets for the cap at rest and when pressed.
	/// </summary>
	private float UpState = 0.03f;
	private float DownState = -0.05f;
	private float Speed = 0.25f;
	public bool CubePressing; //праметр, отвечающий за нажатие куба
	public bool PlayerPressing; //параметр, отвечающий за нажатие игрока
	
	public bool Pressed; //параметр, записывающий общее нажатие (любое из приведенных выше)
	public UnityEngine.Transform Button;
	public UnityEngine.Transform Base;
	
	private TObject ObjectScript;
	private UnityEngine.Material SharedMaterial;
	
	private bool OldPressed;
	
	private int cActive = 0;
	private int cEnabled = 1;
	private int cDisabled = 2;
	
	private UnityEngine.Color GrayColor = new UnityEngine.Color(0.15f, 0.15f, 0.15f);
	private UnityEngine.Color GreenColor = new UnityEngine.Color(0f, 0.85f, 0f);
	private UnityEngine.Color RedColor = UnityEngine.Color.red;
	private UnityEngine.Color StartColor;
	private UnityEngine.Color EndColor;
	
	private bool on = true;
	
	private int issound;
	
	public virtual void Start (){
		// A stored Sound value of 0 turns sounds on. Any other value mutes them.
		issound = UnityEngine.PlayerPrefs.GetInt("Sound");
		Pressed = false;
		OldPressed = false;
		CubePressing = false;
		PlayerPressing = false;
		ObjectScript = (TObject)base.GetComponent(typeof(TObject));
		
		// Needs a material named "button-light (Instance)" on Base, because SwitchColor writes its
		// color.
		for(int x = 0; x<Base.renderer.materials.Length; x++){
			if(Base.renderer.materials[x].name == "button-light (Instance)")
				SharedMaterial = Base.renderer.materials[x];
		}
		
		UpdateObject();
	}
	
	public virtual void Update (){
		UnityEngine.Vector3 temp;
		UnityEngine.Vector3 temp2;
		
		if(!CubePressing && !PlayerPressing){
			Pressed = false;
			temp = Button.transform.localPosition;
			// Easing depends on frame rate: each frame the cap covers deltaTime*10 of the distance
			// that is left.
			temp.z = UnityEngine.Mathf.Lerp(Button.localPosition.z, this.UpState, UnityEngine.Time.deltaTime * 10);
			UnityEngine.Vector3 e;
          	 e = temp;
          	 Button.transform.localPosition = e;
		}
		else{
			Pressed = true;
			
			temp2 = Button.transform.localPosition;
			temp2.z = UnityEngine.Mathf.Lerp(Button.localPosition.z, this.DownState, UnityEngine.Time.deltaTime * 10);
			UnityEngine.Vector3 e_1;
          	 e_1 = temp2;
          	 Button.transform.localPosition = e_1;
		}
		
		
		if(issound == 0)
			if(Pressed){
				// on lets the click play once per press and resets it on release.
				if(on){
					base.audio.Play();
					on = false;
				}
			}else{
				if(!on)
					on = true;
			}
		
		
		// The TObject is updated only when Pressed changes, so StateUpdate does not run every
		// frame.
		if(OldPressed != Pressed){
			OldPressed = Pressed;
			ObjectScript.MechanicsIsActive = Pressed;
			ObjectScript.StateUpdate();
			UpdateObject();
		}
	}
	
	/// <summary>
	/// Green when active, red when enabled but idle, gray when disabled.
	/// </summary>
	public virtual void UpdateObject (){
		if(ObjectScript.Enable){
			if(ObjectScript.Active){
				SwitchColor(cActive);
			}
			else{
				SwitchColor(cEnabled);
			}
		}
		else{
			SwitchColor(cDisabled);
		}
	}
	
	public virtual void SwitchColor (int num){
		switch(num){
			case 0:
				SharedMaterial.color = GreenColor;
				break;
			case 1:
				SharedMaterial.color = RedColor;
				break;
			case 2:
				SharedMaterial.color = GrayColor;
				break;
		}
	}
}
