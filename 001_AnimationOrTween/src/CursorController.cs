/*
 * Hides the system cursor and draws a texture at the pointer on every GUI pass.
 */
using UnityEngine;

public class CursorController : MonoBehaviour {
	
	public Texture2D originalCursor;
	
	public int cursorSizeX=32, cursorSizeY=32;
	
	void Start () {
		 Screen.showCursor = false; // Default cursor is hide
		 Screen.lockCursor = false;
	}
	
	void OnGUI() {
   		// The half-size terms cancel, so the texture's top-left corner sits at the pointer; y is
   		// flipped because mouse y counts from the bottom, e.g. y 100 on a 600-high screen draws at
   		// 500.
   		GUI.DrawTexture (
			new Rect(Input.mousePosition.x - cursorSizeX/2 + cursorSizeX/2, Screen.height - Input.mousePosition.y - cursorSizeY/2 + cursorSizeY/2, cursorSizeX, cursorSizeY),
			originalCursor
		);
	}
}
