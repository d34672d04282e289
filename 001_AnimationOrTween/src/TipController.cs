/*
 * Tutorial hints driven by a state machine on CurrentTip, from 0 to 4. Each state fades its tip up
 * to alpha 0.33 and waits for a matching input. The next state then fades the previous tip out
 * before fading its own tip in. States 2 and 3 also need trigger contacts that set their
 * activation flags. A non-empty array must hold at least four tips.
 */
using UnityEngine;

public class TipController : MonoBehaviour {
	public GUITexture[] tips;
	private int CurrentTip = 0;
	
	private bool FirstTipActivated;
	private bool SecondTipActivated;
	private bool ThirdTipActivated;
	
	private float Accum = 0.0f;
	
	void Update () {
		if(tips.Length==0)
			return;
			
		// Each action also accepts a second key code.
		bool W = Input.GetKey(KeyCode.W) || Input.GetKey((KeyCode)172);
		bool D = Input.GetKey(KeyCode.D) || Input.GetKey((KeyCode)162);
		bool A = Input.GetKey(KeyCode.A) || Input.GetKey((KeyCode)160);
		bool S = Input.GetKey(KeyCode.S) || Input.GetKey((KeyCode)161);
		bool E = Input.GetKey(KeyCode.E) || Input.GetKey((KeyCode)173);
		bool Q = Input.GetKey(KeyCode.Q) || Input.GetKey((KeyCode)171);
		bool R = Input.GetKey(KeyCode.R) || Input.GetKey((KeyCode)174);
		bool MOU = Input.GetAxis("Mouse ScrollWheel") > 0.0f;
		bool MOD = Input.GetAxis("Mouse ScrollWheel") < 0.0f;
		
		// The first tip waits until more than one second has accumulated.
		if(!FirstTipActivated && Accum>1.0f) {
			FirstTipActivated = true;
		}
		else {
			Accum += Time.deltaTime;
		}
		
		if(CurrentTip==0 && FirstTipActivated) {
			if(W||D||A||S) {
				CurrentTip = 1;
			}
			else {
				Color Col = tips[0].color;
				// At 0.5 alpha per second the tip reaches its 0.33 cap in about 0.66 seconds.
				Col.a = Mathf.Clamp(Col.a+Time.deltaTime/2.0f,0.0f,0.33f);
				tips[0].color = Col;
			}
		}
		
		if(CurrentTip==1) {
			if(E) {
				CurrentTip = 2;
			}
			else if(tips[0].color.a==0.0f) {
				Color Col = tips[1].color;
				Col.a = Mathf.Clamp(Col.a+Time.deltaTime/2.0f,0.0f,0.33f);
				tips[1].color = Col;
			}
			else {
				Color Col = tips[0].color;
				Col.a = Mathf.Clamp01(Col.a-Time.deltaTime/2.0f);
				tips[0].color = Col;
			}
		}
		
		if(CurrentTip==2) {
			// Pressing Q before the trigger sets this flag does not advance the state.
			if(SecondTipActivated) {
				if(Q) {
					CurrentTip = 3;
				}
				else if(tips[1].color.a==0.0f) {
					Color Col = tips[2].color;
					Col.a = Mathf.Clamp(Col.a+Time.deltaTime/2.0f,0.0f,0.33f);
					tips[2].color = Col;
				}
			}
			
			// This runs every frame in state 2, so tips[1] keeps fading whether or not the flag is
			// set.
			Color Col1 = tips[1].color;
			Col1.a = Mathf.Clamp01(Col1.a-Time.deltaTime/2.0f);
			tips[1].color = Col1;
		}
		
		if(CurrentTip==3) {
			if(ThirdTipActivated) {
				if(R || MOU || MOD) {
					CurrentTip = 4;
				}
				else if(tips[2].color.a==0.0f) {
					Color Col = tips[3].color;
					Col.a = Mathf.Clamp(Col.a+Time.deltaTime/2.0f,0.0f,0.33f);
					tips[3].color = Col;
				}
			}
			
			Color Col1 = tips[2].color;
			Col1.a = Mathf.Clamp01(Col1.a-Time.deltaTime/2.0f);
			tips[2].color = Col1;
		}
		
		if(CurrentTip==4) {
			Color Col1 = tips[3].color;
			Col1.a = Mathf.Clamp01(Col1.a-Time.deltaTime/2.0f);
			tips[3].color = Col1;
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		// Layer 10 unlocks the Q step; a trigger on any other layer unlocks the R/scroll step.
		if(collider.gameObject.layer == 10) {
			SecondTipActivated = true;
		}
		else {
			ThirdTipActivated = true;
		}
	}
}
