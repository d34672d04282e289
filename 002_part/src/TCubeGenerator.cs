/*
 * Spawns cubes from Resources prefabs and queues any request that arrives while a spawn is
 * running. GenerateNewCube creates the cube, links its DestroyObject back to this generator, and
 * starts OpenGenerator. OpenGenerator plays the open and close animation, clears busy, and serves
 * a queued request. A destroyed cube reports through CubeDestroyed, which can respawn it
 * automatically. OnActive spawns one on request.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TCubeGenerator : UnityEngine.MonoBehaviour
{			
	public UnityEngine.Transform Base;
	public bool GenerateAutomaticallyOnStart = false;
	public bool GenerateAutomaticallyOnDestroy = false;
	public bool DestroyOnGenerateNew = false;
	
	public TObjectKind GenerateObjectKind;
	
	private TObject ObjectScript;
	private UnityEngine.Material SharedMaterial;
			
	private int cActive = 0;
	private int cEnabled = 1;
	private int cDisabled = 2;
	
	private UnityEngine.Color YellowColor = new UnityEngine.Color(0f, 0.85f, 0f);
	private UnityEngine.Color GreenColor = new UnityEngine.Color(0f, 0.85f, 0f);
	private UnityEngine.Color RedColor = UnityEngine.Color.red;
	
	private bool busy;
	
	/// <summary>
	/// Requests waiting their turn. Pop takes the one added last, so they are served last in, first
	/// out.
	/// </summary>
	private UnityScript.Lang.Array OrderArray;
	
	private UnityEngine.GameObject GeneratedCube;
	/// <summary>
	/// The name is kept so the cube can be found again with GameObject.Find if the reference
	/// becomes null.
	/// </summary>
	private string GeneratedCubeName = string.Empty;
	
	private int issound;
	
	public virtual void Start (){
		base.audio.maxDistance = 10;
        base.audio.rolloffMode = UnityEngine.AudioRolloffMode.Custom;
        base.audio.volume = 0.1f;
	   base.audio.spread = 130;
		
		
		issound = UnityEngine.PlayerPrefs.GetInt("Sound");
		ObjectScript = (TObject)base.GetComponent(typeof(TObject));
		OrderArray = new UnityScript.Lang.Array();

		// Needs a material named "generator-light (Instance)" on Base, because SwitchColor writes
		// its color.
		for(int x = 0; x<Base.renderer.materials.Length; x++){
			if(Base.renderer.materials[x].name == "generator-light (Instance)")
				SharedMaterial = Base.renderer.materials[x];
		}
		
		UpdateObject();
		
		if(GenerateAutomaticallyOnStart)
			GenerateNewCube(GenerateObjectKind);
	}
	
	public virtual void AddToOrder (TObjectKind CubeType){
		OrderArray.Push(CubeType);
	}
	
	public virtual void GenerateNewCube (TObjectKind CubeType){
		// A request made during a spawn is queued and replayed later from OnGenerate.
		if(busy){
			AddToOrder(CubeType);
			return;
		}
		
		// Tags the previous cube "Deleted" so its DestroyObject plays the removal. The tag is the
		// signal, and nothing calls Destroy directly.
		if(DestroyOnGenerateNew){
			if(GeneratedCubeName != string.Empty){
				if(!GeneratedCube)
					GeneratedCube = (UnityEngine.GameObject)UnityEngine.GameObject.Find(GeneratedCubeName);					
				
				if(GeneratedCube && GeneratedCube.tag != "Deleted")
					GeneratedCube.tag = "Deleted";
			}
			else{
				GeneratedCube = null;
				GeneratedCubeName = string.Empty;
			}
		}
		
		// Stays true until OpenGenerator finishes, about 2.5 seconds later.
		busy = true;

		
		if(CubeType == TObjectKind.TCube){
			GeneratedCube = (UnityEngine.GameObject)(UnityEngine.Object.Instantiate((UnityEngine.GameObject)UnityEngine.Resources.Load("FirstOrderGenerated/pfbCompanionCube", typeof(UnityEngine.GameObject))
				, base.transform.position, base.transform.rotation) as UnityEngine.GameObject);
			// Adding the instance ID gives each spawned cube its own name for the Find above.
			GeneratedCube.name = (GeneratedCube.name+("_"+GeneratedCube.GetInstanceID()));
			GeneratedCubeName = GeneratedCube.name;
		}
		else if(CubeType == TObjectKind.TLaserCube){
			GeneratedCube = (UnityEngine.GameObject)(UnityEngine.Object.Instantiate((UnityEngine.GameObject)UnityEngine.Resources.Load("FirstOrderGenerated/pfbLaserCube", typeof(UnityEngine.GameObject))
				, base.transform.position, base.transform.rotation) as UnityEngine.GameObject);
			GeneratedCube.name = (GeneratedCube.name+("_"+GeneratedCube.GetInstanceID()));
			GeneratedCubeName = GeneratedCube.name;
		}
		
		else if(CubeType == TObjectKind.TAngryBird){
			GeneratedCube = (UnityEngine.GameObject)(UnityEngine.Object.Instantiate((UnityEngine.GameObject)UnityEngine.Resources.Load("FirstOrderGenerated/pfbAngryBird", typeof(UnityEngine.GameObject))
				, base.transform.position, base.transform.rotation) as UnityEngine.GameObject);
			GeneratedCube.name = (GeneratedCube.name+("_"+GeneratedCube.GetInstanceID()));
			GeneratedCubeName = GeneratedCube.name;
		}
		
		
		else{
			// For an unknown kind, busy is cleared so later requests are not blocked.
			UnityEngine.MonoBehaviour.print("This object could not be generated");
			busy = false;
			return;
		}
		
		
		if(GeneratedCube){
			// Lets the cube's DestroyObject send CubeDestroyed back here when its removal ends.
			DestroyObject ThisDestroyObject = (DestroyObject)GeneratedCube.GetComponent("DestroyObject");
			if(ThisDestroyObject)
				ThisDestroyObject.ParentGenerator = base.gameObject;
		}
		
		StartCoroutine(OpenGenerator());
	}
	
	public virtual System.Collections.IEnumerator OpenGenerator (){
		if(issound == 0)
			base.audio.Play();
		// Timeline: sound, wait 1 s, opening animation and an upward Shake, wait 1 s, closing,
		// wait 0.5 s, then busy is cleared.
		yield return new UnityEngine.WaitForSeconds(1);
		
	
		base.animation.Play("opening");
		GeneratedCube.SendMessage("Shake", UnityEngine.Vector3.up, UnityEngine.SendMessageOptions.DontRequireReceiver);
	
		yield return new UnityEngine.WaitForSeconds(1);
		base.animation.Play("closing");
		yield return new UnityEngine.WaitForSeconds(0.5f);
 
		busy = false;
		// Serves one queued request. That spawn starts a new coroutine, which in turn works
		// through the rest.
		OnGenerate();
	}
	
	public virtual void OnGenerate (){
		if(OrderArray.length > 0)
			GenerateNewCube((TObjectKind)OrderArray.Pop());		
	}
	
	public virtual void CubeDestroyed (TObjectKind CubeType){
		if(GenerateAutomaticallyOnDestroy)
			GenerateNewCube(CubeType);			
	}
		
	public virtual void OnActive (){
		GenerateNewCube(GenerateObjectKind);
	}
	
	/// <summary>
	/// Uses the active color also when the generator is enabled without mechanic activation, and
	/// red when it is disabled.
	/// </summary>
	public virtual void UpdateObject (){
		if(ObjectScript.Enable){
			if(ObjectScript.Active){
				SwitchColor(cActive);
			}
			else if(!ObjectScript.UseMechanicActivation){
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
				SharedMaterial.color = YellowColor;
				break;
			case 1:
				SharedMaterial.color = GreenColor;
				break;
			case 2:
				SharedMaterial.color = RedColor;
				break;
		}
	}
}
