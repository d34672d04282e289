/*
 * Touch look control that works only while FpsWalker.ZoomState is 0. Each moved touch outside the
 * move joystick and jump pad pitches this transform and yaws the player by its delta × sensitivity
 * × deltaTime. A moved touch on the joystick becomes the move finger and ends the loop, and one on
 * the jump pad ends Update.
 */
using UnityEngine;
[System.Serializable]
public class TouchLook : MonoBehaviour
{
	
    public GUITexture moveJoystick;
    public GUITexture jumpTouchPad;
    public float sensitivityX = 5; 
    public float sensitivityY = 5;
    public bool invertX = false;
    public bool invertY = false;
	public GameObject player;
	
	private int moveFingerId = -1;
	
	public virtual void Start() {
        // A missing key gives 0, so sensitivity runs from 10 up; for example, 0.5 gives 30.
        sensitivityX = PlayerPrefs.GetFloat("MouseSensitivity") * 40 + 10;
        sensitivityY = PlayerPrefs.GetFloat("MouseSensitivity") * 40 + 10;
	}
	
	
	public virtual void  Update (){
	
	if(FpsWalker.ZoomState == 0)
	{
	
		if (Input.touchCount > 0 && (Input.touches.Length) > 0) {
			
			for(int k=0;k<Input.touchCount;k++)
			{
				var touch = Input.GetTouch(k);
			
				if (touch.phase == TouchPhase.Moved) {
					if((moveJoystick).HitTest(touch.position)) {
						moveFingerId = touch.fingerId;
						break;
					}
				
					if((jumpTouchPad).HitTest(touch.position)) {
						return;
					}
					
					// Touches other than the recorded move finger steer the view.
					if (moveFingerId != touch.fingerId || moveFingerId == -1)
					{
						
						var curPos = touch.deltaPosition;
						var xAxis = curPos.x * sensitivityX * Time.deltaTime;
						// Not inverted means negated, so dragging right turns left.
						xAxis = invertX ? xAxis : xAxis * -1;
				
						var yAxis = curPos.y * sensitivityY * Time.deltaTime;
						yAxis = invertY ? yAxis : yAxis * -1;
				
						transform.localEulerAngles += new Vector3(yAxis, 0, 0);
				
						player.transform.eulerAngles += new Vector3(0, xAxis, 0);
					}
				}
				else if (moveFingerId == touch.fingerId)
				{
					// Releasing the move finger lets that id steer again.
					if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
						moveFingerId = -1;
				}
				
			}
		}
	 }
	}
	public virtual void Main (){}
}
