/*
 * Drives a first-person player on a CharacterController: touch and mouse look, keyboard or
 * on-screen joystick movement, jumping, ground friction, an anti-gravity pull, and a portal gun
 * that shows, hides, zooms, bobs and recoils. Start reads stored settings and links this player to
 * the object tagged PortalController. After a one-second wait it starts ShowGun. Update handles
 * touch look, cursor lock, the weapon hide blend and field of view. FixedUpdate reads input,
 * builds Velocity and moves the controller. OnControllerColliderHit runs during that Move and
 * fills xWalls and hitController, which the next FixedUpdate reads for jumping and contact
 * handling.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Boo.Lang;


[RequireComponent(typeof(CharacterController))]
[Serializable]
public class FpsWalker : MonoBehaviour
{
	/// <summary>
	/// On-screen stick read on Android; each axis has a 0.01 deadzone, and its magnitude scales the
	/// push direction.
	/// </summary>
	public Joystick Move;
	/// <summary>
	/// Look stick read on Android in place of the mouse axes for yaw and pitch.
	/// </summary>
	public Joy Look;
	public Joy GunHV;
	/// <summary>
	/// Touches landing on this texture become the movement finger and are left out of touch look.
	/// </summary>
	public GUITexture moveJoystick;
	public float sensitivityX = 5;
	public float sensitivityY = 5;
	public bool invertX;
	public bool invertY;
	/// <summary>
	/// Per-touch pitch and yaw deltas from Update; both are zeroed when the movement finger lifts.
	/// </summary>
	public float rotationX;
	public float rotationZ;
	/// <summary>
	/// Look multiplier: 10 during slow motion, so touch look keeps its speed while deltaTime
	/// shrinks tenfold.
	/// </summary>
	private float timetwo = 1;
	/// <summary>
	/// Finger id of the current movement touch, or -1 when there is none.
	/// </summary>
	private int moveFingerId = -1;
	public Rect isInMotionStartingArea;
	/// <summary>
	/// Gravity in the 30-times units of Velocity; 600 / 30 is 20 world units per second squared.
	/// </summary>
	private float gravity = 600f;
	/// <summary>
	/// Pull of an anti-gravity field; the constructor sets it to gravity / 15, which is 40.
	/// </summary>
	private float AntiGravityForce;
	private int accRun = 80;
	private int accMove = 80;
	private int accType;
	private int accJump = 160;
	/// <summary>
	/// Divider that turns Velocity into world units at Move; MaximumSpeed 820 gives about 27.3
	/// units per second.
	/// </summary>
	private int scale = 30;
	/// <summary>
	/// Delta time of the previous FixedUpdate. OnControllerColliderHit and the gravity step read it
	/// before this step refreshes it.
	/// </summary>
	private float frameTime;
	private int MaximumSpeed = 820;
	public float horizontalSpeed = 1.5f;
	public float verticalSpeed = 1.5f;
	public AudioClip Gun_power_up;
	public AudioClip Gun_shoot_green;
	public AudioClip Gun_shoot_red;
	public AudioClip Gun_fizzle;
	public float stepTime;
	public AudioClip step_1;
	public AudioClip step_2;
	public AudioClip step_3;
	public AudioClip step_4;
	public AudioClip land;
	public AudioClip jump;
	public AudioClip btn_click;
	/// <summary>
	/// Footstep picks, 1 to 4; lastStep is the clip that was played and never repeats twice in a
	/// row.
	/// </summary>
	private int lastHit;
	private int lastStep;
	private bool Sound = true;


	public CharacterController controller;
	private CollisionFlags flags;

	/// <summary>
	/// Velocity's x and z after tiny values are zeroed; speed checks for footsteps, bob and portal
	/// pushes use it.
	/// </summary>
	public Vector3 PlaneVelocity = Vector3.zero;
	public Vector3 FpsDirection = Vector3.zero;
	public Vector3 AccDirection = Vector3.zero;
	private Vector3 moveDirection = Vector3.zero;
	private float moveAngle = 0;
	/// <summary>
	/// Player velocity in the same 30-times units as gravity and MaximumSpeed.
	/// </summary>
	public Vector3 Velocity = Vector3.zero;
	/// <summary>
	/// Contact age, scaled by time scale, beyond which any hit normal starts to block Velocity.
	/// </summary>
	public float MaxTouchTime = 0.1f;
	private bool grounded;
	private float groundTime;
	/// <summary>
	/// Speed below which LowSpeed is set, so floor contacts on layers 15 and 16 block motion at
	/// once.
	/// </summary>
	private int MinPortalOutgoingSpeed = 300;

	/// <summary>
	/// Quake-style movement constants: friction treats speeds under pm_stopspeed as that value;
	/// ground and air acceleration are 10 and 1.5.
	/// </summary>
	private float pm_stopspeed = 60f;
	private float pm_accelerate = 10f;
	private float pm_airaccelerate = 1.5f;
	private float pm_friction = 6f;

	private bool iced;
	private bool flying;
	private bool slicked;

	private bool AntiGravity;
	private GameObject AntiGravityGO;
	private Vector3 GravityNormal;
	private Vector3 GravityCenter;

	/// <summary>
	/// Contacts from the last controller Move, as ControllerColliderHit items; FPM_Jump reads them
	/// and then clears them.
	/// </summary>
	public UnityScript.Lang.Array xWalls = new UnityScript.Lang.Array();

	public iHitController hitController = new iHitController();
	private int jumped;

	public FpsWalker()
	{
		// Field initializers run before this body, so gravity already holds 600 here.
		AntiGravityForce = gravity / 15;
	}

	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Called by Unity for each contact during controller.Move, so these records belong to the
		// move in progress.
		hitController.addVector(hit.normal, hit.gameObject.layer, frameTime);
		xWalls.Push(hit);
		// Reset on every hit, so iced reflects only the tag of the most recent contact.
		iced = false;
		if (hit.gameObject.tag == "ice") iced = true;
	}

	/// <summary>
	/// Set to -1000 so the first FixedUpdate seeds gunh and gunv from raw look input. After that, h
	/// and v hold real values.
	/// </summary>
	private float h = -1000;
	private float v = -1000;
	private float gunh;
	private float gunv;
	private float gunb;
	private float gunPosH;
	private float gunPosV;
	private float gunPosB;
	private float gunHolderH;
	private float gunHolderV;
	private float gunHolderB;
	private float gunHolderR;


	private float movingTime;
	private float movingSpeed = 0.82f;

	private float gunShootTime;
	private float gunHideTime;

	private bool gunShooting;
	private bool gunHiding;
	private bool gunShowing;

	/// <summary>
	/// Static, so other scripts can read or set them; this class assigns them only on non-Android
	/// platforms.
	/// </summary>
	[NonSerialized]
	public static bool btnUse;
	[NonSerialized]
	public static bool btnJump;
	[NonSerialized]
	public static bool btnRedPortal;
	[NonSerialized]
	public static bool btnGreenPortal;
	[NonSerialized]
	public static bool btnSlowMotion;
	public bool btnForvard;
	public bool btnRight;
	public bool btnLeft;
	public bool btnBack;
	private bool btnFix;
	[NonSerialized]
	public static bool btnZoom;
	private bool btnZoomIn;
	private bool btnZoomOut;
	private bool btnPause;

	private bool btnUsePressed;
	private bool btnZoomPressed;
	private bool btnRedPortalPressed;
	private bool btnGreenPortalPressed;
	private bool btnSlowMotionPressed;
	private bool btnJumpPressed;
	private bool btnEscape;
	private bool btnEscapePressed;


	/// <summary>
	/// When true, Update hides and locks the cursor every frame.
	/// </summary>
	private bool cursorDisabled = true;
	private string temp = string.Empty;
	private bool CmndHideWeapon = true;
	private bool CmndZoomWeapon;
	private bool WeaponZoomed;
	private bool WeaponHidden = true;
	/// <summary>
	/// Weapon blend: 0 fully hidden, 1 fully shown. It moves 3 per second, so a full swing takes a
	/// third of a second.
	/// </summary>
	private float HiddingState;
	[NonSerialized]
	public static float ZoomState;
	private float MouseSensitivityFactor = 1f;
	private bool GunOpened;
	private Vector3 HandShow = Vector3.zero;
	private Quaternion HandShowRotation = Quaternion.identity;
	/// <summary>
	/// Hand pose when hidden; Update blends between this and HandShow by HiddingState.
	/// </summary>
	private Vector3 HandHide = new Vector3(-0.25f, -0.06f, -0.4f);
	private Quaternion HandHideRotation;

	public GameObject Body;
	public GameObject Eyes;
	public GameObject GunCamera;
	public GameObject Hands;
	public GameObject GunModel;
	public GameObject GunCursor;
	public GameObject Gun;
	public GameObject GunHolder;
	public GameObject GunSound;
	private PortalShoot PortalShootScript;
	public Transform GreenArrow;
	public Transform RedArrow;
	public bool AllowGreenPortal = true;
	public bool AllowRedPortal = true;
	public float touchPortalZone;
	/// <summary>
	/// Seconds left, up to 0.1, during which movement input is ignored after a portal push.
	/// </summary>
	public float StopMovingWhileShootingWithPortalInWhichYouArePlaced;
	private float RedShootPower;
	private float GreenShootPower;

	//	Klienta settings
	public float MusicVolume;
	public float MasterVolume;
	public bool Mute;
	public bool InvertAxis;
	public float MouseSensitivity;
	/// <summary>
	/// Field of view range: zoomed is 15. Unzoomed is 70 for the eye camera and 60 for the gun
	/// camera.
	/// </summary>
	private float minFOWValue = 15;
	private float maxFOWValueE = 70;
	private float maxFOWValueG = 60;
	private bool LowSpeed;

	public LayerMask HeadLayerMaskHit = -1;


	public virtual void ZoomIn()
	{
		// Only sets the command; Update moves ZoomState toward it, and only while the weapon is
		// shown.
		CmndZoomWeapon = true;
	}

	public virtual void ZoomOut()
	{
		CmndZoomWeapon = false;
	}

	public virtual void Zoom()
	{
		CmndZoomWeapon = !CmndZoomWeapon;
	}

	public virtual IEnumerator Start()
	{
		// Runs first so HandHideRotation is ready before Update starts blending toward it.
		Main();
		Time.timeScale = 1;
		// 0.02 s gives 50 physics steps per second; the slow-motion toggle restores the same pair.
		Time.fixedDeltaTime = 0.02f;
		//	board init
		sensitivityX = PlayerPrefs.GetFloat("MouseSensitivity", 0.2f) * 40 + 10;
		sensitivityY = PlayerPrefs.GetFloat("MouseSensitivity", 0.2f) * 40 + 10;
		float widths = Screen.width * 0.02f;
		float height = Screen.height * 0.02f;
		// Rectangle inset by 2% margins inside one quarter of the screen; at 800x480 it is (16,
		// 9.6, 368, 220.8).
		isInMotionStartingArea = new Rect(widths, height, Screen.width / 2 - widths * 2, Screen.height / 2 - height * 2);
		int qua = PlayerPrefs.GetInt("Quality", 2);
		// Stored levels 0, 1 and 2 map to Fast, Good and Beautiful; any other value leaves the
		// quality level as it is.
		if (qua == 0) 
		{
			QualitySettings.currentLevel = QualityLevel.Fast;
		}
		else 
		{
			if (qua == 1) 
			{
				QualitySettings.currentLevel = QualityLevel.Good;
			}
			else 
			{
				if (qua == 2) 
				{
					QualitySettings.currentLevel = QualityLevel.Beautiful;
				}
			}
		}

		int antiali = PlayerPrefs.GetInt("AntiAliasing", 0);
		// Stored 1 and 2 give 2x and 4x samples, 0 turns it off, and other values leave it
		// unchanged.
		if (antiali == 1) 
		{
			QualitySettings.antiAliasing = 2;
		}
		else 
		{
			if (antiali == 2) 
			{
				QualitySettings.antiAliasing = 4;
			}
			else 
			{
				if (antiali == 0) 
				{
					QualitySettings.antiAliasing = 0;
				}
			}
		}

		GameObject pct = GameObject.FindWithTag("PortalController");
		// Requires an object tagged PortalController with that component; it gets this player and
		// this script as references.
		PortalColisionController PCScript = (PortalColisionController)(object)pct.GetComponent("PortalColisionController");
		PCScript.Player = gameObject;
		PCScript.PlayerScript = (FpsWalker)(object)gameObject.GetComponent(typeof(FpsWalker));
		PortalShootScript = (PortalShoot)(object)gameObject.GetComponent(typeof(PortalShoot));
		controller = (CharacterController)(object)GetComponent(typeof(CharacterController));
		// Replaces the prefab reference with a live copy, which ShowGun and Update then toggle.
		GunCursor = (GameObject)(object)Instantiate((UnityEngine.Object)GunCursor, new Vector3(0.5f, 0.5f, 0), Quaternion.identity);
		GunCursor.active = false;
		yield return new WaitForSeconds(1);
		// ShowGun runs up to its first wait before this returns, so the gunHideTime set next is in
		// place when it checks after 0.15 s.
		StartCoroutine(ShowGun(true));
		gunHideTime = 1;
		MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
		MasterVolume = PlayerPrefs.GetFloat("MasterVolume", 0.5f);
		// A missing key reads as 0, so Mute and InvertAxis default to false.
		Mute = (((PlayerPrefs.GetInt("Mute") == 1) ? 1 : 0)) != 0;
		InvertAxis = (((PlayerPrefs.GetInt("InvertAxis") == 1) ? 1 : 0)) != 0;
		MouseSensitivity = PlayerPrefs.GetFloat("MouseSensitivity", 1.5f);
		// A stored 0 would make the look formulas that multiply by MouseSensitivity return 0, so
		// it is raised to 0.2.
		if (MouseSensitivity == 0) 
		{
			MouseSensitivity = 0.2f;
		}

		// Player sounds play at 1.6 times and gun sounds at 0.4 times the master volume; mute
		// applies to both.
		GetComponent<AudioSource>().volume = 1.6f * MasterVolume;
		GetComponent<AudioSource>().mute = Mute;
		GunSound.GetComponent<AudioSource>().volume = 0.4f * MasterVolume;
		GunSound.GetComponent<AudioSource>().mute = Mute;
	}

	/// <summary>
	/// Coroutine that sets the hide command and plays the gun's "opening" clip forward to show it
	/// or backward to hide it. GunOpened, which gates firing, is set only on the show path.
	/// </summary>
	public virtual IEnumerator ShowGun(bool state)
	{
		CmndHideWeapon = !state;
		// With both portal colours disallowed, the weapon stays hidden even when asked to show.
		if (!AllowGreenPortal && !AllowRedPortal) 
		{
			CmndHideWeapon = true;
		}

		if (state) 
		{
			yield return new WaitForSeconds(0.15f);
			GunCursor.active = true;
			if (AllowGreenPortal || AllowRedPortal) 
			{
				GunModel.GetComponent<Animation>().Stop();
				GunModel.GetComponent<Animation>()["opening"].speed = 1;
				GunModel.GetComponent<Animation>().Play("opening");
				// Shot power refills only if the gun had been hidden longer than 0.2 s.
				if (!(gunHideTime <= 0.2f)) 
				{
					GreenShootPower = 1;
					RedShootPower = 1;
				}

				yield return new WaitForSeconds(0.6f);
				// GunOpened is true only if "opening" is still playing 0.6 s after it starts;
				// Update then loops "idle" once it ends.
				GunOpened = GunModel.GetComponent<Animation>().IsPlaying("opening");
			}
		}
		else 
		{
			GunOpened = false;
			GunCursor.active = false;
			if (AllowGreenPortal || AllowRedPortal) 
			{
				GunModel.GetComponent<Animation>().Stop();
				// Plays the opening clip backwards at four times speed, starting from its last
				// frame.
				GunModel.GetComponent<Animation>()["opening"].speed = -4;
				GunModel.GetComponent<Animation>()["opening"].time = GunModel.GetComponent<Animation>()["opening"].length;
				GunModel.GetComponent<Animation>().Play("opening");
			}
		}
	}

	public virtual void Update()
	{
		// Touch look: any live touch that is not on the move joystick and is not the movement
		// finger turns the view.
		for (int i = 0; i < Input.touchCount; i++) 
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) 
			{
				if (((GUIElement)moveJoystick).HitTest(touch.position)) 
				{
					moveFingerId = touch.fingerId;
				}
				else 
				{
					if (moveFingerId != touch.fingerId || moveFingerId == -1) 
					{
						Vector2 fingerDelta = touch.deltaPosition;
						rotationZ = fingerDelta.x * sensitivityX * Time.deltaTime * timetwo;
						// Without inversion, deltas are negated, so dragging right turns left and
						// dragging up pitches up.
						rotationZ = !invertX ? rotationZ * -1 : rotationZ;
						rotationX = fingerDelta.y * sensitivityY * Time.deltaTime * timetwo;
						rotationX = !invertY ? rotationX * -1 : rotationX;
						Vector3 eyesAngles;
						if (ZoomState == 0) 
						{
							float pitch = Eyes.transform.localEulerAngles.x + rotationX;
							eyesAngles = Eyes.transform.localEulerAngles;
							eyesAngles.x = pitch;
							Eyes.transform.localEulerAngles = eyesAngles;
							transform.eulerAngles = transform.eulerAngles + new Vector3(0, rotationZ, 0);
						}
						else 
						{
							// While zoomed in at all, touch look runs at one fifth of its speed.
							float zoomedPitch = Eyes.transform.localEulerAngles.x + rotationX / 5;
							eyesAngles = Eyes.transform.localEulerAngles;
							eyesAngles.x = zoomedPitch;
							Eyes.transform.localEulerAngles = eyesAngles;
							transform.eulerAngles = transform.eulerAngles + new Vector3(0, rotationZ / 5, 0);
						}
					}
				}
			}
			else 
			{
				if (moveFingerId == touch.fingerId) 
				{
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) 
					{
						// The movement finger's rotation is zeroed only when that finger ends or
						// is cancelled.
						moveFingerId = -1;
						rotationX = 0;
						rotationZ = 0;
					}
				}
			}
		}

		if (cursorDisabled) 
		{
			Screen.showCursor = false;
			Screen.lockCursor = true;
		}
		else 
		{
			Screen.showCursor = true;
			Screen.lockCursor = false;
		}

		// Hide state machine: HiddingState moves toward the command and stops at 0 or 1. The
		// hidden flag is cleared again if the hands are not yet at the target pose, so the blend
		// resumes.
		if (CmndHideWeapon) 
		{
			if (!WeaponHidden) 
			{
				HiddingState = Mathf.Clamp01(HiddingState - Time.deltaTime * 3 / 1);
				if (HiddingState == 0) 
				{
					WeaponHidden = true;
				}
			}
			else 
			{
				if (Hands.transform.localPosition != HandHide) 
				{
					WeaponHidden = false;
				}
			}
		}
		else 
		{
			if (WeaponHidden) 
			{
				HiddingState = Mathf.Clamp01(HiddingState + Time.deltaTime * 3 / 1);
				if (HiddingState == 1) 
				{
					WeaponHidden = false;
				}
			}
			else 
			{
				if (Hands.transform.localPosition != HandShow) 
				{
					WeaponHidden = true;
				}
			}
		}

		if (WeaponHidden) 
		{
			// Counts seconds spent hidden; ShowGun reads it to decide whether shot power refills.
			gunHideTime = gunHideTime + Time.deltaTime;
		}
		else 
		{
			gunHideTime = 0;
		}

		// The 0.017453292 factor converts degrees to radians. sin(HiddingState * 90 degrees) eases
		// the blend: at 0.5 the hands are about 0.707 of the way shown.
		Hands.transform.localPosition = Vector3.Slerp(HandHide, HandShow, Mathf.Sin(HiddingState * 90 * 0.017453292f));
		Hands.transform.localRotation = Quaternion.Slerp(HandHideRotation, HandShowRotation, Mathf.Sin(HiddingState * 90 * 0.017453292f));
		if (GunOpened && !GunModel.GetComponent<Animation>().isPlaying) 
		{
			GunModel.GetComponent<Animation>().Play("idle");
		}

		// Both shot powers decay by 0.5 per second. At 0 they flicker to a random value below 0.02
		// instead of staying at zero.
		GreenShootPower = Mathf.Clamp01(GreenShootPower - Time.deltaTime / 2);
		RedShootPower = Mathf.Clamp01(RedShootPower - Time.deltaTime / 2);
		if (GreenShootPower == 0) 
		{
			GreenShootPower = UnityEngine.Random.value / 50;
		}

		if (RedShootPower == 0) 
		{
			RedShootPower = UnityEngine.Random.value / 50;
		}

		if (!WeaponHidden) 
		{
			if (CmndZoomWeapon) 
			{
				ZoomState = Mathf.Clamp01(ZoomState + Time.deltaTime * 7);
			}
			else 
			{
				ZoomState = Mathf.Clamp01(ZoomState - Time.deltaTime * 7);
			}
		}
		else 
		{
			// Hiding the weapon also cancels the zoom command and backs ZoomState out.
			CmndZoomWeapon = false;
			ZoomState = Mathf.Clamp01(ZoomState - Time.deltaTime * 7);
		}

		// ZoomState 0 gives 70 and 60 degrees; ZoomState 1 gives 15 for both cameras.
		Eyes.GetComponent<Camera>().fieldOfView = minFOWValue + (float)(maxFOWValueE - minFOWValue) * (1 - ZoomState);
		GunCamera.GetComponent<Camera>().fieldOfView = minFOWValue + (float)(maxFOWValueG - minFOWValue) * (1 - ZoomState);
	}

	public virtual void FixedUpdate()
	{
		// Body tilt and eye height ease back to rest at a rate of 10 per second.
		Body.transform.localRotation = Quaternion.Lerp(Body.transform.localRotation, Quaternion.identity, Time.deltaTime * 10);
		Eyes.transform.localPosition = Vector3.Lerp(Eyes.transform.localPosition, new Vector3(0, 0.5f, 0), Time.deltaTime * 10);
		LowSpeed = Velocity.magnitude < MinPortalOutgoingSpeed;
		if (!AntiGravity) 
		{
			// Gravity is skipped under anti-gravity and while grounded; it uses the previous
			// step's frameTime.
			if (!controller.isGrounded) 
			{
				Velocity.y = Velocity.y - gravity * frameTime;
			}
		}

		IEnumerator hitEnumerator = UnityRuntimeServices.GetEnumerator(hitController.getVectors());
		while (hitEnumerator.MoveNext()) 
		{
			object current = hitEnumerator.Current;
			if (!(current is iHitter)) 
			{
				current = RuntimeServices.Coerce(current, typeof(iHitter));
			}
			iHitter hit = (iHitter)current;
			// A contact blocks motion if it is older than MaxTouchTime. A contact on layer 15 or
			// 16 also blocks if it is older than 0.05 s, the player is in a portal zone, or
			// LowSpeed holds and the surface is within 80 degrees of up. Both thresholds scale
			// with time scale.
			if ((hit.time > MaxTouchTime * Time.timeScale) || (((hit.time > 0.05f * Time.timeScale) || (touchPortalZone > 0) || (LowSpeed && !(Vector3.Angle(hit.normal, new Vector3(0, 1, 0)) >= 80))) && ((hit.layer == 15) || (hit.layer == 16)))) 
			{
				// Floor-like normals within 80 degrees of up are treated as straight up, so slopes
				// do not deflect the player sideways.
				if (!(Vector3.Angle(hit.normal, new Vector3(0, 1, 0)) >= 80)) 
				{
					hit.normal = new Vector3(0, 1, 0);
					UnityScript.Lang.UnityRuntimeServices.Update(hitEnumerator, hit);
					// The landing sound plays only when falling faster than 350, and only while
					// the stored Sound value is 0.
					if (!(Velocity.y >= -350) && Sound) 
					{
						GetComponent<AudioSource>().Stop();
						if (PlayerPrefs.GetInt("Sound") == 0) 
						{
							GetComponent<AudioSource>().clip = land;
							GetComponent<AudioSource>().Play();
						}
					}
				}

				// Removes the velocity component along the normal; a floor at (0,1,0) with
				// Velocity (10,-50,0) leaves (10,0,0).
				Velocity = Velocity - hit.normal * Vector3.Dot(Velocity, hit.normal);
				UnityScript.Lang.UnityRuntimeServices.Update(hitEnumerator, hit);
				// Then adds a small downward push, 10 per step at 0.02 s, to keep the controller
				// pressed onto the contact.
				Velocity.y = Velocity.y - (float)500 * Time.fixedDeltaTime;
			}
		}

		// Upward motion stops if anything on HeadLayerMaskHit lies within 0.15 above a point 0.75
		// over the player's origin.
		if (!(Velocity.y <= 0) && Physics.Raycast(transform.position + Vector3.up * 0.75f, Vector3.up, 0.15f, HeadLayerMaskHit)) 
		{
			Velocity.y = 0;
		}

		if (!(touchPortalZone <= 0)) 
		{
			// Decays 1 per second down to 0; while positive, portal-layer contacts block motion at
			// once.
			touchPortalZone = Mathf.Clamp01(touchPortalZone - Time.deltaTime);
		}

		if (Application.platform == RuntimePlatform.Android) 
		{
			// Joystick axes below 0.01 in magnitude count as zero; x is strafe and y becomes
			// forward (z).
			if (!(Mathf.Abs(Move.position.x) <= 0.01f)) 
			{
				moveDirection.x = Move.position.x;
			}
			else 
			{
				moveDirection.x = 0;
			}

			if (!(Mathf.Abs(Move.position.y) <= 0.01f)) 
			{
				moveDirection.z = Move.position.y;
			}
			else 
			{
				moveDirection.z = 0;
			}

			// Gun bob runs only when grounded and moving faster than 25 in the plane. movingTime
			// advances 0.82 per second and the waves turn 540 degrees per unit of it.
			if ((Move.position != Vector2.zero) && grounded && !(PlaneVelocity.magnitude <= 25)) 
			{
				movingTime = movingTime + Time.deltaTime * movingSpeed;
				float waveslice = -movingTime * 540 * 0.017453292f;
				float xWave = Mathf.Sin(waveslice);
				float xWave2 = Mathf.Abs(Mathf.Cos(waveslice + 90));
				gunHolderH = Mathf.Lerp(gunHolderH, -2 * Move.position.x + xWave, Time.deltaTime * 5);
				gunHolderV = Mathf.Lerp(gunHolderV, xWave2, Time.deltaTime * 5);
				gunHolderB = Mathf.Lerp(gunHolderB, -0.4f * Move.position.y, Time.deltaTime * 5);
			}
			else 
			{
				movingTime = 0;
				gunHolderH = Mathf.Lerp(gunHolderH, 0, Time.deltaTime * 5);
				gunHolderV = Mathf.Lerp(gunHolderV, 0, Time.deltaTime * 5);
			}
		}
		else 
		{
			moveDirection = Vector3.zero;
			// Desktop input: each action reads letter keys, alternates and arrows, and the mouse
			// buttons fire portals. Right button is red and left button is green.
			btnUse = Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.World13);
			btnJump = Input.GetButton("Jump");
			btnSlowMotion = Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.World11);
			btnForvard = Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.World12) || Input.GetKey(KeyCode.UpArrow);
			btnRight = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.World2) || Input.GetKey(KeyCode.RightArrow);
			btnLeft = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.World0) || Input.GetKey(KeyCode.LeftArrow);
			btnBack = Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.World1) || Input.GetKey(KeyCode.DownArrow);
			btnZoom = Input.GetKey(KeyCode.R) || Input.GetKey(KeyCode.World14);
			btnRedPortal = Input.GetMouseButton(1) || Input.GetKey(KeyCode.T) || Input.GetKey(KeyCode.World16);
			btnGreenPortal = Input.GetMouseButton(0) || Input.GetKey(KeyCode.Y) || Input.GetKey(KeyCode.World15);
			btnFix = Input.GetKey(KeyCode.F) || Input.GetKey(KeyCode.World3);
			btnZoom = Input.GetKey(KeyCode.R) || Input.GetKey(KeyCode.World14);
			btnZoomIn = Input.GetAxis("Mouse ScrollWheel") > 0;
			btnZoomOut = Input.GetAxis("Mouse ScrollWheel") < 0;
			btnPause = Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.World22);
			if (btnPause) 
			{
				// Pause reloads the current level.
				Application.LoadLevel(Application.loadedLevelName);
			}

			// Left takes precedence over right, and back over forward; side bob applies only when
			// strafing without forward or back.
			if (btnLeft) 
			{
				moveDirection.x = -1;
				if (!btnBack && !btnForvard) 
				{
					if (grounded && !(PlaneVelocity.magnitude <= 25)) 
					{
						movingTime = movingTime + Time.deltaTime * movingSpeed;
						gunHolderH = Mathf.Lerp(gunHolderH, (3 - Mathf.Sin(-movingTime * 540 * 0.017453292f)) / 2, Time.deltaTime * 5);
						gunHolderV = Mathf.Lerp(gunHolderV, Mathf.Abs(Mathf.Cos(-movingTime * 540 * 0.017453292f + 90)), Time.deltaTime * 5);
					}
				}
			}
			else 
			{
				if (btnRight) 
				{
					moveDirection.x = 1;
					if (!btnBack && !btnForvard) 
					{
						if (grounded && !(PlaneVelocity.magnitude <= 25)) 
						{
							movingTime = movingTime + Time.deltaTime * movingSpeed;
							gunHolderH = Mathf.Lerp(gunHolderH, (-3 + Mathf.Sin(-movingTime * 540 * 0.017453292f)) / 2, Time.deltaTime * 5);
							gunHolderV = Mathf.Lerp(gunHolderV, Mathf.Abs(Mathf.Cos(-movingTime * 540 * 0.017453292f + 90)), Time.deltaTime * 5);
						}
					}
				}
			}

			if (btnBack) 
			{
				moveDirection.z = -1;
				if (grounded && !(PlaneVelocity.magnitude <= 25)) 
				{
					movingTime = movingTime + Time.deltaTime * movingSpeed;
					gunHolderH = Mathf.Lerp(gunHolderH, Mathf.Sin(-movingTime * 540 * 0.017453292f), Time.deltaTime * 8);
					gunHolderV = Mathf.Lerp(gunHolderV, -Mathf.Abs(Mathf.Cos(-movingTime * 540 * 0.017453292f + 90)), Time.deltaTime * 8);
					gunHolderB = Mathf.Lerp(gunHolderB, 0.4f, Time.deltaTime * 5);
				}
			}
			else 
			{
				if (btnForvard) 
				{
					moveDirection.z = 1;
					if (moveDirection.x == 0) 
					{
						accType = accRun;
					}

					if (grounded && !(PlaneVelocity.magnitude <= 25)) 
					{
						movingTime = movingTime + Time.deltaTime * movingSpeed;
						gunHolderH = Mathf.Lerp(gunHolderH, Mathf.Sin(movingTime * 540 * 0.017453292f), Time.deltaTime * 8);
						gunHolderV = Mathf.Lerp(gunHolderV, Mathf.Abs(Mathf.Cos(-movingTime * 540 * 0.017453292f + 90)), Time.deltaTime * 8);
						gunHolderB = Mathf.Lerp(gunHolderB, -0.4f, Time.deltaTime * 5);
					}
				}
			}

			// No key held: bob time resets and the holder eases back to centre.
			if (moveDirection.magnitude == 0) 
			{
				movingTime = 0;
				gunHolderH = Mathf.Lerp(gunHolderH, 0, Time.deltaTime * 5);
				gunHolderV = Mathf.Lerp(gunHolderV, 0, Time.deltaTime * 5);
			}
		}

		// Acceleration scale passed to FPM_Accelerate, multiplied by the unit AccDirection.
		accType = accMove;
		// Zoom is edge-triggered: holding the key toggles once until it is released.
		if (btnZoom) 
		{
			if (!btnZoomPressed) 
			{
				btnZoomPressed = true;
				Zoom();
			}
		}
		else 
		{
			btnZoomPressed = false;
		}

		if (btnZoomIn) 
		{
			ZoomIn();
		}

		if (btnZoomOut) 
		{
			ZoomOut();
		}

		// Firing is edge-triggered and needs the gun open, no shot in progress, the colour allowed
		// and Use not held. MakePortal(1) is red and 2 is green.
		if (btnRedPortal && !btnUse) 
		{
			if (!btnRedPortalPressed && !gunShooting && GunOpened && AllowRedPortal) 
			{
				if (PlayerPrefs.GetInt("Sound") == 0) 
				{
					GunSound.GetComponent<AudioSource>().clip = Gun_shoot_red;
					GunSound.GetComponent<AudioSource>().Play();
				}

				GunModel.GetComponent<Animation>().CrossFade("firered");
				PortalShootScript.MakePortal(1);
				gunShooting = true;
				gunShootTime = 0;
				RedShootPower = 1;
				btnRedPortalPressed = true;
			}
		}
		else 
		{
			btnRedPortalPressed = false;
		}

		if (btnGreenPortal && !btnUse) 
		{
			if (!btnGreenPortalPressed && !gunShooting && GunOpened && AllowGreenPortal) 
			{
				if (PlayerPrefs.GetInt("Sound") == 0) 
				{
					GunSound.GetComponent<AudioSource>().clip = Gun_shoot_green;
					GunSound.GetComponent<AudioSource>().Play();
				}

				GunModel.GetComponent<Animation>().CrossFade("firegreen");
				PortalShootScript.MakePortal(2);
				gunShooting = true;
				gunShootTime = 0;
				GreenShootPower = 1;
				btnGreenPortalPressed = true;
			}
		}
		else 
		{
			btnGreenPortalPressed = false;
		}

		if (btnSlowMotion) 
		{
			if (!btnSlowMotionPressed) 
			{
				// Toggles slow motion: time scale 0.1 with fixedDeltaTime 0.002 keeps 50 physics
				// steps per real second.
				if (Time.timeScale != 1) 
				{
					Time.timeScale = 1;
					Time.fixedDeltaTime = 0.02f;
					timetwo = 1;
				}
				else 
				{
					Time.timeScale = 0.1f;
					timetwo = 10;
					Time.fixedDeltaTime = 0.002f;
				}

				btnSlowMotionPressed = true;
			}
		}
		else 
		{
			btnSlowMotionPressed = false;
		}

		if (btnEscape) 
		{
			if (!btnEscapePressed) 
			{
				Application.LoadLevel(2);
			}
		}
		else 
		{
			btnEscapePressed = false;
		}

		// Recoil lasts 0.5 s. The half sine over the first 0.1 s peaks at 0.05 s, pushing the
		// holder back and tilting it toward -20 degrees.
		if (gunShooting) 
		{
			if (!(gunShootTime >= 0.5f)) 
			{
				gunShootTime = gunShootTime + Time.deltaTime;
				gunHolderB = Mathf.Lerp(gunHolderB, -Mathf.Sin(Mathf.Clamp(gunShootTime, 0, 0.1f) * 10 * 180 * 0.017453292f), Time.deltaTime * 5);
				gunHolderR = Mathf.Lerp(gunHolderR, 20 * -Mathf.Sin(Mathf.Clamp(gunShootTime, 0, 0.1f) * 10 * 180 * 0.017453292f), Time.deltaTime * 5);
			}
			else 
			{
				gunShooting = false;
				gunShootTime = 0;
			}
		}
		else 
		{
			gunHolderB = Mathf.Lerp(gunHolderB, 0, Time.deltaTime * 5);
			gunHolderR = Mathf.Lerp(gunHolderR, 0, Time.deltaTime * 5);
		}

		// Holder offsets are scaled down to world units: H / 25, V / 50, B / 5, with R used as the
		// x angle.
		Vector3 holderPosition = GunHolder.transform.localPosition;
		holderPosition.x = gunHolderH / 25;
		GunHolder.transform.localPosition = holderPosition;
		holderPosition = GunHolder.transform.localPosition;
		holderPosition.y = gunHolderV / 50;
		GunHolder.transform.localPosition = holderPosition;
		holderPosition = GunHolder.transform.localPosition;
		holderPosition.z = gunHolderB / 5;
		GunHolder.transform.localPosition = holderPosition;
		Vector3 holderAngles = GunHolder.transform.localEulerAngles;
		holderAngles.x = gunHolderR;
		GunHolder.transform.localEulerAngles = holderAngles;
		// After a portal push, movement input is zeroed until the 0.1 s timer runs out; otherwise
		// the direction is normalised, so diagonals are not faster.
		if (!(StopMovingWhileShootingWithPortalInWhichYouArePlaced <= 0)) 
		{
			StopMovingWhileShootingWithPortalInWhichYouArePlaced = Mathf.Clamp01(StopMovingWhileShootingWithPortalInWhichYouArePlaced - Time.deltaTime);
			moveDirection = Vector3.zero;
		}
		else 
		{
			moveDirection.Normalize();
		}

		// Seeds gunh and gunv from raw look input only while h or v still holds the -1000 marker.
		if ((h == -1000) || (v == -1000)) 
		{
			if (Application.platform == RuntimePlatform.Android) 
			{
				gunh = MouseSensitivity * 2 * horizontalSpeed * Look.position.x * (0.1f + 0.4f * (1 - ZoomState));
				gunv = MouseSensitivity * 2 * verticalSpeed * Look.position.y * (0.1f + 0.4f * (1 - ZoomState));
			}
			else 
			{
				gunh = MouseSensitivity * 2 * horizontalSpeed * Input.GetAxis("Mouse X") * (0.1f + 0.4f * (1 - ZoomState));
				gunv = MouseSensitivity * 2 * verticalSpeed * Input.GetAxis("Mouse Y") * (0.1f + 0.4f * (1 - ZoomState));
			}

			if (InvertAxis) 
			{
				gunv = gunv * -1;
			}
		}

		if (Application.platform == RuntimePlatform.Android) 
		{
			// Yaw and pitch per step. The last factor is 0.5 unzoomed and 0.1 fully zoomed.
			// Sensitivity 1.5, speed 1.5 and mouse X 1 give h = 3.5 * 1.5 * 1 * 0.5 = 2.625
			// degrees.
			h = (MouseSensitivity + 2) * 2 * horizontalSpeed / 2 * Look.position.x * (0.1f + 0.4f * (1 - ZoomState));
			v = (MouseSensitivity + 2) * 2 * verticalSpeed / 2 * Look.position.y * (0.1f + 0.4f * (1 - ZoomState));
		}
		else 
		{
			h = (MouseSensitivity + 2) * 2 * horizontalSpeed / 2 * Input.GetAxis("Mouse X") * (0.1f + 0.4f * (1 - ZoomState));
			v = (MouseSensitivity + 2) * 2 * verticalSpeed / 2 * Input.GetAxis("Mouse Y") * (0.1f + 0.4f * (1 - ZoomState));
		}

		if (InvertAxis) 
		{
			v = v * -1;
		}

		// Fully zoomed, pitch input is multiplied by 5 while the eye angle sits between 88 and 272
		// degrees.
		if (ZoomState == 1) 
		{
			if (!(Eyes.transform.localEulerAngles.x <= 180)) 
			{
				if (!(Eyes.transform.localEulerAngles.x >= 272)) 
				{
					v = v * 5;
				}
			}
			else 
			{
				if (!(Eyes.transform.localEulerAngles.x <= 88)) 
				{
					v = v * 5;
				}
			}
		}

		// Gun sway eases toward the GunHV input; gunb tracks the larger of the two sway
		// magnitudes.
		gunh = Mathf.Lerp(gunh, (MouseSensitivity + 3) * 2 * horizontalSpeed / 2 * GunHV.position.x * (0.1f + 0.4f * (1 - ZoomState)), Time.deltaTime * 5);
		gunv = Mathf.Lerp(gunv, (MouseSensitivity + 3) * 2 * verticalSpeed / 2 * GunHV.position.y * (0.1f + 0.4f * (1 - ZoomState)), Time.deltaTime * 5);
		gunb = Mathf.Lerp(gunb, Mathf.Max(Mathf.Abs(gunh), Mathf.Abs(gunv)), Time.deltaTime * 5);
		// New pitch, kept in 0 to 90 or 270 to 360, so the view stops at straight down or up; 85
		// minus -10 gives 95, which clamps to 90.
		float tanV = Eyes.transform.localEulerAngles.x - v;
		if (tanV >= 0) 
		{
			if (!(tanV <= 180)) 
			{
				tanV = Mathf.Clamp(tanV, (float)270, (float)360);
			}
			else 
			{
				tanV = Mathf.Clamp(tanV, (float)0, (float)90);
			}
		}

		Vector3 eyesforward = new Vector3(Eyes.transform.forward.x, 0, Eyes.transform.forward.z);
		Vector3 noy = new Vector3(transform.forward.x, 0, transform.forward.z);
		Vector3 eyesdir = eyesforward;
		// Any yaw difference between eyes and body makes the eyes slerp toward the body's flat
		// forward.
		if (Vector3.Angle(eyesforward, noy) != 0) 
		{
			eyesdir = noy;
		}

		Eyes.transform.rotation = Quaternion.Slerp(Eyes.transform.rotation, Quaternion.LookRotation(eyesdir), Time.deltaTime * 10);
		Vector3 eyesEuler = Eyes.transform.localEulerAngles;
		eyesEuler.x = tanV;
		Eyes.transform.localEulerAngles = eyesEuler;
		gunPosH = gunh;
		gunPosV = gunv;
		gunPosB = gunb;
		// Sway is clamped: H to ±13, V to ±5 and B to 10. B then loses a deadzone of 5, so gunb 8
		// gives 3 and then 0.3 after dividing.
		if (!(Mathf.Abs(gunPosH) <= 13)) 
		{
			gunPosH = 13 * Mathf.Sign(gunPosH);
		}

		if (!(Mathf.Abs(gunPosV) <= 5)) 
		{
			gunPosV = 5 * Mathf.Sign(gunPosV);
		}

		if (!(gunPosB <= 10)) 
		{
			gunPosB = 10 * Mathf.Sign(gunPosB);
		}

		if (!(gunPosB <= 5)) 
		{
			gunPosB = gunPosB - 5;
		}
		else 
		{
			gunPosB = 0;
		}

		gunPosH = gunPosH / 20;
		gunPosV = gunPosV / 10;
		gunPosB = gunPosB / 10;
		// Offsets under 0.001 snap to zero.
		if (!(Mathf.Abs(gunPosH) >= 0.001f)) 
		{
			gunPosH = 0;
		}

		if (!(Mathf.Abs(gunPosV) >= 0.001f)) 
		{
			gunPosV = 0;
		}

		if (!(gunPosB >= 0.001f)) 
		{
			gunPosB = 0;
		}

		// Sway moves the gun left, down and back from its rest depth of -0.075.
		Vector3 gunPosition = Gun.transform.localPosition;
		gunPosition.x = -0.25f * gunPosH;
		Gun.transform.localPosition = gunPosition;
		gunPosition = Gun.transform.localPosition;
		gunPosition.y = -0.11f * gunPosV - 0.4f * gunPosB;
		Gun.transform.localPosition = gunPosition;
		gunPosition = Gun.transform.localPosition;
		gunPosition.z = -1 * gunPosB - 0.075f;
		Gun.transform.localPosition = gunPosition;
		// Mouse or stick yaw turns the whole player, and FpsDirection follows the new heading.
		transform.Rotate(0, h, 0);
		FpsDirection.x = Mathf.Sin(transform.eulerAngles.y * 0.017453292f);
		FpsDirection.z = Mathf.Cos(transform.eulerAngles.y * 0.017453292f);
		// Horizontal speeds of 1 or less are zeroed so the player comes to rest.
		if (!(Mathf.Abs(Velocity.x) > 1)) 
		{
			Velocity.x = 0;
		}

		PlaneVelocity.x = Velocity.x;
		if (!(Mathf.Abs(Velocity.z) > 1)) 
		{
			Velocity.z = 0;
		}

		PlaneVelocity.z = Velocity.z;
		// Input angle clockwise from forward, in 0 to 360: right is 90, left is 270, and back-left
		// is 225.
		if (moveDirection.magnitude != 0) 
		{
			if (!(Vector3.Angle(Vector3.right, moveDirection) > 90)) 
			{
				moveAngle = Vector3.Angle(Vector3.forward, moveDirection);
			}
			else 
			{
				moveAngle = 360 - Vector3.Angle(Vector3.forward, moveDirection);
			}
		}
		else 
		{
			moveAngle = 0;
		}

		// Keeps the input angle plus yaw below 360 before they are turned into a world direction.
		if (!(moveAngle + transform.eulerAngles.y < 360)) 
		{
			moveAngle = moveAngle - 360;
		}

		if (Application.platform == RuntimePlatform.Android) 
		{
			// World push direction; on Android it is scaled by stick deflection clamped to 1, so a
			// half-pushed stick accelerates at half rate.
			AccDirection.x = Mathf.Sin((moveAngle + transform.eulerAngles.y) * 0.017453292f) * Mathf.Clamp01(Move.position.magnitude);
			AccDirection.z = Mathf.Cos((moveAngle + transform.eulerAngles.y) * 0.017453292f) * Mathf.Clamp01(Move.position.magnitude);
		}
		else 
		{
			AccDirection.x = Mathf.Sin((moveAngle + transform.eulerAngles.y) * 0.017453292f);
			AccDirection.z = Mathf.Cos((moveAngle + transform.eulerAngles.y) * 0.017453292f);
		}

		if (moveDirection.magnitude == 0) 
		{
			AccDirection = Vector3.zero;
		}

		frameTime = Time.deltaTime;
		// Jump is edge-triggered and is tried only when the last Move ended grounded.
		if (btnJump) 
		{
			if (!btnJumpPressed) 
			{
				if (grounded) 
				{
					FPM_Jump();
				}

				btnJumpPressed = true;
			}
		}
		else 
		{
			btnJumpPressed = false;
		}

		FPM_Friction();
		stepTime = stepTime + Time.deltaTime;
		// A slick surface always uses air acceleration. Otherwise the ground rate applies when
		// grounded, with footsteps only off ice, and the air rate applies when the previous step
		// was airborne.
		if (!slicked) 
		{
			if (grounded && !iced) 
			{
				FPM_Accelerate(AccDirection * accType, pm_accelerate);
				// Footsteps need input, ground speed over 25 and more than 0.4 s since the last
				// step.
				if (!(AccDirection.magnitude <= 0) && grounded && !(PlaneVelocity.magnitude <= 25) && Sound && !(stepTime <= 0.4f)) 
				{
					stepTime = 0;
					// Random value 1 to 4; a repeat of the last clip advances by one, and 4 wraps
					// to 1.
					lastHit = Mathf.RoundToInt(UnityEngine.Random.value * 3 + 1);
					if (lastHit != lastStep) 
					{
						lastStep = lastHit;
					}
					else 
					{
						if (lastHit == 4) 
						{
							lastStep = 1;
						}
						else 
						{
							lastStep = lastStep + 1;
						}
					}

					GetComponent<AudioSource>().Stop();
					if (PlayerPrefs.GetInt("Sound") == 0) 
					{
						if (lastStep == 1) 
						{
							GetComponent<AudioSource>().clip = step_1;
						}
						else 
						{
							if (lastStep == 2) 
							{
								GetComponent<AudioSource>().clip = step_2;
							}
							else 
							{
								if (lastStep == 3) 
								{
									GetComponent<AudioSource>().clip = step_3;
								}
								else 
								{
									GetComponent<AudioSource>().clip = step_4;
								}
							}
						}

						GetComponent<AudioSource>().Play();
					}
				}
			}
			else 
			{
				if (grounded && iced) 
				{
					FPM_Accelerate(AccDirection * accType, pm_accelerate);
				}
				else 
				{
					if (flying) 
					{
						FPM_Accelerate(AccDirection * accType, pm_airaccelerate);
					}
				}
			}
		}
		else 
		{
			FPM_Accelerate(AccDirection * accType, pm_airaccelerate);
		}

		if (AntiGravity) 
		{
			// insideNormal is the part of toCenter perpendicular to the field's up axis: it points
			// from the player to the axis and its length is the distance.
			Vector3 toCenter = GravityCenter - transform.position;
			Vector3 centerNormal = Vector3.Cross(GravityNormal, toCenter);
			Vector3 insideNormal = Vector3.Cross(centerNormal, GravityNormal);
			Vector3 dir = Vector3.zero;
			Vector3 localdir = Vector3.zero;
			if (AccDirection != Vector3.zero) 
			{
				Vector3 AccDir = AccDirection;
				// localdir is the input direction with its component along the axis removed. If it
				// points away from the axis, insideNormal is subtracted to pull inward.
				Vector3 localnormal = Vector3.Cross(GravityNormal, AccDir);
				localdir = Vector3.Cross(localnormal, GravityNormal);
				if (!(Vector3.Dot(localdir, insideNormal) <= 0)) 
				{
					dir = localdir;
				}
				else 
				{
					dir = localdir - insideNormal;
				}
			}
			else 
			{
				dir = insideNormal;
			}

			// Target velocity: 40 along the axis plus 52 along the chosen direction, or along the
			// input once within 0.1 of the axis. Velocity lerps toward it at 15 per second.
			Vector3 newVel = GravityNormal * AntiGravityForce;
			if (!(Vector3.Dot(insideNormal, toCenter) <= 0.01f)) 
			{
				newVel = newVel + dir.normalized * AntiGravityForce * 1.3f;
			}
			else 
			{
				newVel = newVel + localdir.normalized * AntiGravityForce * 1.3f;
			}

			Velocity = Vector3.Lerp(Velocity, newVel, Time.deltaTime * 15);
		}

		// Speed is capped at 820 in any direction, keeping the heading.
		if (!(Velocity.magnitude <= MaximumSpeed)) 
		{
			Velocity = Velocity.normalized * (float)MaximumSpeed;
		}

		// xWalls keeps only this move's contacts for the next jump.
		xWalls.Clear();
		flags = controller.Move(Velocity * frameTime / (float)scale);
		// grounded comes only from this Move's collision flags, so the next step's friction, jump
		// and acceleration all see it.
		grounded = (flags & CollisionFlags.Below) != 0;
		// Landing resets the ground timer. After 0.3 s on the ground, jumped clears and another
		// jump is allowed.
		if (grounded && flying) 
		{
			groundTime = 0;
		}

		if (grounded) 
		{
			groundTime = groundTime + frameTime;
		}

		if (!(groundTime <= 0.3f)) 
		{
			jumped = 0;
		}

		flying = !grounded;
		hitController.check();
	}


	/**
	 * FPM_Accelerate
	 */
	public virtual void FPM_Accelerate(Vector3 wishSpeed, float accel)
	{
		// Adds accel * frameTime of wishSpeed while the velocity along its direction is below its
		// magnitude. With wishSpeed 80, accel 10 and a step of 0.02, each step adds 16.
		if (wishSpeed.magnitude == 0) return;
		// Only the velocity component along the wish direction counts, so sideways speed never
		// blocks acceleration.
		float currentSpeed = Vector3.Dot(Velocity, wishSpeed.normalized);
		if (!(currentSpeed >= wishSpeed.magnitude)) Velocity += wishSpeed * frameTime * accel;
	}


	/**
	 * FPM_Friction
	 */
	public virtual void FPM_Friction()
	{
		Vector3 oldvel;
		float speed;
		float newspeed;
		float control;
		float drop;
		oldvel = Vector3.zero;

		oldvel = Velocity;
		// Vertical speed is left out of the friction speed while grounded.
		if (grounded) oldvel[1] = 0;
		speed = oldvel.magnitude;
		// Below 1, horizontal motion simply stops.
		if (speed < 1) 
		{
			Velocity[0] = 0;
			Velocity[2] = 0;
		}
		else 
		{
			drop = 0;
			float friction = pm_friction;
			// Friction bites only after 0.1 s on normal ground. At speed 30, control is 60 and
			// drop is 60 * 6 * 0.02 = 7.2, so x and z are scaled by 22.8 / 30 = 0.76.
			if (grounded && !iced && !slicked && !(groundTime <= 0.1f)) 
			{
				if (!(speed >= pm_stopspeed)) control = pm_stopspeed; else control = speed;
				drop += control * friction * frameTime;
			}

			newspeed = speed - drop;
			if (newspeed < 0) newspeed = 0;
			newspeed /= speed;
			// Only x and z are scaled; vertical speed is left to gravity and contacts.
			Velocity[0] = Velocity[0] * newspeed;
			Velocity[2] = Velocity[2] * newspeed;
		}
	}


	/**
	 * FPM_Jump
	 */
	public virtual void FPM_Jump()
	{
		Vector3 dir;
		dir = Vector3.zero;
		float min = 1000;
		float angle;
		angle = 0;
		// One jump per landing; jumped clears after 0.3 s on the ground.
		if (jumped == 0) 
		{
			IEnumerator wallEnumerator = UnityRuntimeServices.GetEnumerator(xWalls);
			while (wallEnumerator.MoveNext()) 
			{
				object current = wallEnumerator.Current;
				if (!(current is ControllerColliderHit)) current = RuntimeServices.Coerce(current, typeof(ControllerColliderHit));
				ControllerColliderHit wall = (ControllerColliderHit)current;
				if ((object)wall == null || !(bool)wall.collider) 
				{
				}
				else 
				{
					angle = Vector3.Angle(Vector3.up, wall.normal);
					UnityScript.Lang.UnityRuntimeServices.Update(wallEnumerator, wall);
					// min keeps the smallest contact angle from up that is within 70 degrees and
					// not tagged "slick".
					if (!(min <= angle) && !(angle > 70) && wall.gameObject.tag != "slick") min = angle;
				}
			}

			// A jump happens only if some qualifying contact was found. dir starts at zero, so the
			// bonus is (0, 160, 0): horizontal speed is kept and vertical speed becomes 160.
			if (!(min < 0) && !(min >= 1000)) 
			{
				dir *= 0.75f;
				dir.y = 1;
				Vector3 bonus = dir * accJump;
				Velocity[0] = Velocity[0] + bonus[0];
				Velocity[2] = Velocity[2] + bonus[2];
				Velocity[1] = bonus[1];
				jumped = 1;
				// The jump sound plays only below a speed of 500 and while the stored Sound value
				// is 0.
				if (!(min > 89) && Sound && !(Velocity.magnitude >= 500)) 
				{
					GetComponent<AudioSource>().Stop();
					if (PlayerPrefs.GetInt("Sound") == 0) 
					{
						GetComponent<AudioSource>().clip = jump;
						GetComponent<AudioSource>().Play();
					}
				}
			}
		}

		// Contacts are dropped even when no jump was made.
		xWalls.Clear();
	}


	public virtual void Shake(Vector3 vec)
	{
		// Applies only when nearly still: speed under 15 is replaced with vec * 15.
		if (!(Velocity.magnitude >= 15)) Velocity = vec * (float)15;
	}

	public virtual void SetStopMovingWhileShootingWithPortalInWhichYouArePlaced(Vector3 vec)
	{
		// Works only for plane speeds between 5 and 100. It sets Velocity to vec * 50, nudges the
		// player 0.2 along vec and ignores input for 0.1 s.
		if (!(PlaneVelocity.magnitude <= 5) && !(PlaneVelocity.magnitude >= 100)) 
		{
			Velocity = vec * (float)50;
			transform.position = transform.position + vec * 0.2f;
			StopMovingWhileShootingWithPortalInWhichYouArePlaced = 0.1f;
		}
	}

	public virtual void SetAntiGravity(bool Active)
	{
		AntiGravity = Active;
	}

	public virtual void SetAntiGravityParams(GameObject AGGO)
	{
		// Axis and centre are taken only while anti-gravity is off, so they stay fixed for as long
		// as it is active.
		if (!AntiGravity) 
		{
			AntiGravityGO = AGGO;
			GravityNormal = AGGO.transform.up;
			GravityCenter = AGGO.transform.position;
		}
	}

	public virtual void Main()
	{
		// Sets the hidden-hand rotation, the other end of the blend in Update; Start runs it first.
		HandHideRotation.eulerAngles = new Vector3(350, 300, 15);
	}
}
