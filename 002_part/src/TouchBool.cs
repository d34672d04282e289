/*
 * Makes a GUITexture act as an on-screen button whose kind is chosen by valuetouch: a touch
 * beginning on it sets the matching static flag on FpsWalker, FPSDragObject or DragObject and dims
 * it to alpha 0.1, and the end of that finger clears the flag. Portal buttons start hidden when
 * the Player's FpsWalker disallows that portal.
 */
using UnityEngine;

[System.Serializable]
public class TouchBool : MonoBehaviour {

	public TouchTex valuetouch;
	public bool SlowMotion;
	public Texture2D btnSlowMotionTex1;
	public Texture2D btnSlowMotionTex2;
	/// <summary>
	/// Finger id of the last touch that began on the button; it is -1 before any press, so no touch
	/// end matches.
	/// </summary>
	private int pressedFinger = -1;

	public void Start ()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		FpsWalker fps = (FpsWalker)player.GetComponent("FpsWalker");
		if(valuetouch == TouchTex.btnGreenPortal && !fps.AllowGreenPortal) guiTexture.enabled = false;
			if(valuetouch == TouchTex.btnRedPortal && !fps.AllowRedPortal) guiTexture.enabled = false;
	}

	public void Update()
	{
		// Texture 1 shows only at timeScale exactly 1, and any other scale, including a pause at
		// 0, shows texture 2.
		if(SlowMotion)
		if(Time.timeScale == 1)
		{
			guiTexture.texture = btnSlowMotionTex1;
		}
		else
		{
			guiTexture.texture = btnSlowMotionTex2;
		}

		int fingerCount = Input.touchCount;
            
    		for(int i=0; i<fingerCount; i++)
		{
			Touch touch = Input.GetTouch(i);

			if(touch.phase == TouchPhase.Began)
			if(guiTexture.HitTest(touch.position))
			{
				// A second finger beginning on the button overwrites this id, after which only
				// that finger's end releases the button.
				pressedFinger = touch.fingerId;
				if(valuetouch == TouchTex.btnUse)
				{
				FpsWalker.btnUse = true;
				FPSDragObject.btnUse = true;
				}
				if(valuetouch == TouchTex.btnJump) FpsWalker.btnJump = true;
				if(valuetouch == TouchTex.btnGreenPortal) FpsWalker.btnGreenPortal = true;
				if(valuetouch == TouchTex.btnRedPortal) FpsWalker.btnRedPortal = true;
				if(valuetouch == TouchTex.btnSlowMotion) FpsWalker.btnSlowMotion = true;
				if(valuetouch == TouchTex.btnZoom) FpsWalker.btnZoom = true;

				if(valuetouch == TouchTex.rotationCube) global::DragObject.btnRotate = true;

				const float p = 0.1f;
				Color c = guiTexture.color;
				c.a = p;
				guiTexture.color = c;
			}

			// The end of the touch that pressed this button clears its flag and restores alpha 0.5,
			// even if it ended outside the button.
			if(touch.phase == TouchPhase.Ended && touch.fingerId == pressedFinger)
			{
				if(valuetouch == TouchTex.btnUse)
				{				
				FpsWalker.btnUse = false;
				FPSDragObject.btnUse = false;
				}
				if(valuetouch == TouchTex.btnJump) FpsWalker.btnJump = false;
				if(valuetouch == TouchTex.btnGreenPortal) FpsWalker.btnGreenPortal = false;
				if(valuetouch == TouchTex.btnRedPortal) FpsWalker.btnRedPortal = false;
				if(valuetouch == TouchTex.btnSlowMotion) FpsWalker.btnSlowMotion = false;
				if(valuetouch == TouchTex.btnZoom) FpsWalker.btnZoom = false;

				if(valuetouch == TouchTex.rotationCube) global::DragObject.btnRotate = false;

				const float p = 0.5f;
				Color c = guiTexture.color;
				c.a = p;
				guiTexture.color = c;
			}
		}
	}
}
