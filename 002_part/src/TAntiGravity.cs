/*
 * Drives an antigravity device from its TObject state. Start sets up the base audio, finds the
 * "Ray" child beam and the status-light material, so it must run before Update and UpdateObject.
 * UpdateObject colors the light and forwards the enabled flag to the Ray child, where the beam and
 * raycast components both take UpdateObject(bool). Update spins the tube, the rotating part and
 * any teleported tube, and it eases the spin toward a target set by Enable and Active. StateUpdate
 * recomputes Invert from InvertingObjects and re-runs UpdateObject when it changes.
 */
using UnityEngine;
[System.Serializable]
public class TAntiGravity : MonoBehaviour {
    
    public Transform MeshBase;
	
	public Transform Center;
	public GameObject Tube;
	public GameObject TelepotedTube;
	public GameObject RotatePart;
	
	private TObject ObjectScript;

	private Material SharedMat;
	
	public GameObject[] InvertingObjects;
	public bool Invert = false;
	private bool OldInvert;
	
	private GameObject StartingBeam;
	
	/// <summary>
	/// State codes for SwitchColor; cInvert has no branch there, so passing it leaves the color
	/// unchanged.
	/// </summary>
	private int cActive = 0;
	private int cEnabled = 1;
    private int cDisabled = 2;
	private int cInvert = 4;
	
	private Color GreenColor = new Color(0, 0.85f, 0);
	private Color GrayColor = new Color(0.15f, 0.15f, 0.15f);
	private Color YellowColor = Color.yellow;
	
	/// <summary>
	/// on is true while the sound is stopped, so Play and Stop each run once per change; issound 0,
	/// which is also PlayerPrefs' default for a missing key, allows sound.
	/// </summary>
	private bool on = true;
	private int issound = 0; 
	
	public virtual void Start() {
		MeshBase.audio.maxDistance = 5;
        MeshBase.audio.rolloffMode = AudioRolloffMode.Custom;
        MeshBase.audio.volume = 0.2f;
        MeshBase.audio.spread = 130;
		ObjectScript = (TObject)GetComponent(typeof(TObject));
		
		StartingBeam = transform.Find("Ray").gameObject;
		issound = PlayerPrefs.GetInt("Sound");
		for( int i = 0; i < MeshBase.renderer.materials.Length; i++ )
		{
			// Instanced materials carry a " (Instance)" suffix; the last match wins, and with no
			// match SharedMaterial stays null.
			if( MeshBase.renderer.materials[i].name == "antigrav-light (Instance)" )
				SharedMaterial = MeshBase.renderer.materials[i];
		}
		
		UpdateObject();
	}
	
	private Material SharedMaterial;
	
	private float RotationAngle;
	private float RotateSpeed;
	
	public virtual void Update() {
		
	    if( ObjectScript.Enable )
	    {
			if (on && issound == 0)
			{
				MeshBase.audio.Play();	
				on = false;
			}
			
	        if( ObjectScript.Active )
	            RotationAngle = -Time.deltaTime * 40;
	        else
	            RotationAngle = Time.deltaTime * 40;
	    }
	    else
	    {
			if (!on && issound == 0)
			{
				MeshBase.audio.Stop();	
				on = true;
			}
			
	        RotationAngle = 0;
	    }
		
	    RotateSpeed = Mathf.Lerp(RotateSpeed, RotationAngle , Time.deltaTime * 2);
	
	    Tube.transform.Rotate(0, -RotateSpeed, 0);
	    RotatePart.transform.Rotate(0, 0, -RotateSpeed);
	
	    if( TelepotedTube )
	    TelepotedTube.transform.Rotate(0, -RotateSpeed, 0);
	
	}
	
	public virtual void UpdateObject ()
		{
		if(ObjectScript.Enable)
			{
			SwitchColor(cEnabled);
			StartingBeam.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);
			}
		else
			{
			SwitchColor(cDisabled);
			StartingBeam.SendMessage("UpdateObject", false, SendMessageOptions.DontRequireReceiver);
			}
		
		}
	
	public virtual void  SwitchColor (int num){
        int i = num;

        if( i == cActive )
            SharedMaterial.color = YellowColor;
        else if( i == cEnabled )
            SharedMaterial.color = GreenColor;
        else if( i == cDisabled )
            SharedMaterial.color = GrayColor;
	}
	
		/// <summary>
		/// With no inverting objects the inspector value of Invert is kept; otherwise it is true
		/// only when every listed object's TObject is Active.
		/// </summary>
		public virtual bool  GetInvertingState (){
	
		if( InvertingObjects.Length == 0 )
			return Invert;

		for( int i = 0; i < InvertingObjects.Length; i++ )
		{
			var script = (TObject)InvertingObjects[i].GetComponent(typeof(TObject));

			if( !script.Active )
				return false;
		}
	
		return true;
	}

	public virtual void StateUpdate ()
		{
	
		Invert = GetInvertingState();
	
		if( Invert != OldInvert )
		{
			OldInvert = Invert;
			UpdateObject();
		}
	}
	public virtual void Main (){}
}
